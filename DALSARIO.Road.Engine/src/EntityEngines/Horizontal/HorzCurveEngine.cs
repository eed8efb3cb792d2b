using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.CurveWidening;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Data.Parameters.Design;

namespace DALSARIO.Road.Engine.EntityEngines.Horizontal
{
    /// <summary>
    /// Engine over one horizontal curve: an entry spiral, a circular arc and an exit spiral, set
    /// out from the tangent points on the lines in and out. Chainage 0 of the curve is the start of
    /// the entry spiral (or of the arc when there is none).
    /// </summary>
    public class HorzCurveEngine
        : CurveEngineBase<HorizontalPoint, HorizontalLine, HorizontalCurve, HorzLineEngine, HorzCurveEngine>, IOffsetGeometrySource
    {
        public HorzCurveEngine(RoadString parent, HorizontalCurve data, AdjustmentFactors adjustmentFactors,
            MaxRelativeGradients maxRelativeGradients,
            EngineMapping<HorizontalLine, HorizontalCurve, HorzLineEngine, HorzCurveEngine> mapping,
            Func<HorizontalSpiral, HorzCurveEngine, HorzSpiralEngine> spiralFactory)
            : base(data, mapping)
        {
            Parent = parent;
            RaisePropertyChanged(nameof(Parent));
            AdjustmentFactors = adjustmentFactors;
            RaisePropertyChanged(nameof(AdjustmentFactors));
            MaxRelativeGradients = maxRelativeGradients;
            RaisePropertyChanged(nameof(MaxRelativeGradients));
            SpiralIn = spiralFactory(data.SpiralIn, this);
            RaisePropertyChanged(nameof(SpiralIn));
            SpiralOut = spiralFactory(data.SpiralOut, this);
            RaisePropertyChanged(nameof(SpiralOut));
        }

        private RoadString Parent { get; }

        private AdjustmentFactors AdjustmentFactors { get; }

        private MaxRelativeGradients MaxRelativeGradients { get; }

        public HorzSpiralEngine SpiralIn { get; }

        public HorzSpiralEngine SpiralOut { get; }

        [Delegator(nameof(Data), nameof(HorizontalCurve.Radius))]
        public double Radius => Data.Radius;

        [Delegator(nameof(Data), nameof(HorizontalCurve.IsLeftTurning))]
        public bool IsLeftTurning => Data.IsLeftTurning;

        [Delegator(nameof(Data), nameof(HorizontalCurve.Superelevation))]
        public SuperelevationDefinition Superelevation => Data.Superelevation;

        [Delegator(nameof(Data), nameof(HorizontalCurve.Widening))]
        public WideningDefinition WideningData => Data.Widening;

        [Delegator(nameof(Parent), nameof(RoadString.GeneralizedWidth))]
        public double GeneralizedWidth => Parent.GeneralizedWidth;

        /// <summary>
        /// The factor for the road's number of lanes, or the two-lane factor when the table has no
        /// entry for it.
        /// </summary>
        [Delegator(nameof(Parent), nameof(RoadString.NrOfLanes))]
        [Delegator(nameof(AdjustmentFactors), nameof(AdjustmentFactors.Data))]
        public double AdjustmentFactor => AdjustmentFactors.ContainsKey(Parent.NrOfLanes) ? AdjustmentFactors[Parent.NrOfLanes] : AdjustmentFactors[2];

        [Delegator(nameof(Data), nameof(HorizontalCurve.DesignSpeed))]
        [Delegator(nameof(MaxRelativeGradients), nameof(MaxRelativeGradients.Data))]
        public double MaxRelativeGradient => MaxRelativeGradients.GetValue(Data.DesignSpeed);

        /// <summary>
        /// Arc angle per 100 units of arc, in radians; 0 for a zero radius.
        /// </summary>
        [Delegator(nameof(Radius))]
        public double DegreeOfCurvature => Radius == 0 ? 0 : 100 / Radius;

        /// <summary>
        /// The turn between the line in and the line out, in [0, π].
        /// </summary>
        [Delegator(nameof(LineIn), nameof(HorzLineEngine.Bearing))]
        [Delegator(nameof(LineOut), nameof(HorzLineEngine.Bearing))]
        public double DeviationAngle
        {
            get
            {
                if (LineIn == null || LineOut == null) return 0;
                var d = LineOut.Bearing - LineIn.Bearing;
                while (d > Math.PI) d -= 2 * Math.PI;
                while (d < -Math.PI) d += 2 * Math.PI;
                return Math.Abs(d);
            }
        }

        /// <summary>
        /// The angle left for the circular arc once both spirals have taken theirs; negative when
        /// the spirals need more than the turn.
        /// </summary>
        [Delegator(nameof(DeviationAngle))]
        [Delegator(nameof(SpiralIn), nameof(HorzSpiralEngine.Curvature))]
        [Delegator(nameof(SpiralOut), nameof(HorzSpiralEngine.Curvature))]
        public double ArcAngle => DeviationAngle - SpiralIn.Curvature - SpiralOut.Curvature;

        [Delegator(nameof(ArcAngle))]
        [Delegator(nameof(Radius))]
        public double ArcLength => ArcAngle * Radius;

        [Delegator(nameof(ArcLength))]
        [Delegator(nameof(SpiralIn), nameof(HorzSpiralEngine.RunoffLength))]
        [Delegator(nameof(SpiralOut), nameof(HorzSpiralEngine.RunoffLength))]
        public override double Length => SpiralIn.RunoffLength + ArcLength + SpiralOut.RunoffLength;

        [Delegator(nameof(SpiralIn), nameof(HorzSpiralEngine.TangentLength))]
        public override double TangentLengthIn => SpiralIn.TangentLength;

        [Delegator(nameof(SpiralOut), nameof(HorzSpiralEngine.TangentLength))]
        public override double TangentLengthOut => SpiralOut.TangentLength;

        /// <summary>
        /// Runoff length for a change of superelevation: width × change in percent × lane
        /// adjustment ÷ maximum relative gradient.
        /// </summary>
        public static double ComputeTransitionLength(double supereDiff, double adjustmentFactor, double maxRelativeGradient, double width)
        {
            return width * Math.Abs(supereDiff * 100) * adjustmentFactor / maxRelativeGradient;
        }

        public double ComputeTransitionLength(double supereDiff)
        {
            return ComputeTransitionLength(supereDiff, AdjustmentFactor, MaxRelativeGradient, GeneralizedWidth);
        }

        /// <summary>
        /// Chainages along the curve: every interval and the end, or only the spiral and arc
        /// boundaries when segments are not wanted or the curve is shorter than the interval.
        /// </summary>
        public List<double> GetGeometryChainages(double interval, int rounding = 3, bool includeCurveSegments = true)
        {
            var local = new List<double> { 0 };
            var length = Length;
            if (includeCurveSegments && interval > 0 && length > interval)
            {
                for (var pos = interval; pos < length; pos += interval) local.Add(pos);
                local.Add(length);
            }
            else
            {
                if (SpiralIn.RunoffLength > 0) local.Add(SpiralIn.RunoffLength);
                local.Add(SpiralIn.RunoffLength + ArcLength);
                if (SpiralOut.RunoffLength > 0) local.Add(length);
            }
            return local.ConvertAll(c => Math.Round(LengthBefore + c, rounding));
        }

        public override PointD PointAt(double chainage) => PointAt(chainage, 0);

        /// <summary>
        /// The point at the chainage, moved square to the curve by the offset (positive to the
        /// right); on the arc the offset changes the radius.
        /// </summary>
        public PointD PointAt(double chainage, double offset)
        {
            var pi = CurvePoint.Position;
            if (LineIn == null || LineOut == null) return pi;
            var lineIn = new LineD(Data.LineIn.FromPoint.Position, pi);
            if (Radius <= 0) return lineIn.PerpendicularPoint(offset, 1);

            var pos = chainage - LengthBefore;
            var spiralIn = SpiralIn.RunoffLength;
            var endOfArc = spiralIn + ArcLength;
            if (spiralIn > 0 && Math.Round(pos, 4) < Math.Round(spiralIn, 4))
                return SpiralIn.SpiralPoint(lineIn.Reverse(), pos, offset, Radius, !IsLeftTurning);
            if (SpiralOut.RunoffLength > 0 && Math.Round(pos, 4) >= Math.Round(endOfArc, 4))
                return SpiralOut.SpiralPoint(new LineD(pi, Data.LineOut.ToPoint.Position),
                    SpiralOut.RunoffLength - (pos - endOfArc), -offset, Radius, IsLeftTurning);

            // The arc starts where the entry spiral ends, turned by the spiral angle.
            var turn = IsLeftTurning ? 1 : -1;
            var start = spiralIn > 0
                ? SpiralIn.SpiralPoint(lineIn.Reverse(), spiralIn, 0, Radius, !IsLeftTurning)
                : lineIn.Reverse().Interpolate_Abs(TangentLengthIn);
            var tangent = Rotate(lineIn.UnitVector(), turn * SpiralIn.Curvature);
            var center = start + new PointD(-tangent.Y, tangent.X) * (turn * Radius);
            var radial = Rotate(start - center, turn * (pos - spiralIn) / Radius);
            return center + radial * ((Radius + turn * offset) / Radius);
        }

        private static PointD Rotate(PointD v, double angle)
        {
            return new PointD(v.X * Math.Cos(angle) - v.Y * Math.Sin(angle), v.X * Math.Sin(angle) + v.Y * Math.Cos(angle));
        }

        /// <summary>
        /// Bearing from one point to another, clockwise from north, in [0, 2π).
        /// </summary>
        public static double GetBearing(PointD from, PointD to)
        {
            var bearing = Math.Atan2(to.X - from.X, to.Y - from.Y);
            return bearing < 0 ? bearing + 2 * Math.PI : bearing;
        }
    }
}
