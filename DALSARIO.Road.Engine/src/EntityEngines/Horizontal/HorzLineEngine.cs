using System;
using DALSARIO.Geometry;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Superelevation;

namespace DALSARIO.Road.Engine.EntityEngines.Horizontal
{
    /// <summary>
    /// Engine over one horizontal straight. Its <see cref="LineEngineBase{P,L,C,LE,CE}.Length"/> runs from
    /// intersection point to intersection point; the straight itself starts after the tangent of
    /// the curve in and ends before the tangent of the curve out.
    /// </summary>
    public class HorzLineEngine
        : LineEngineBase<HorizontalPoint, HorizontalLine, HorizontalCurve, HorzLineEngine, HorzCurveEngine>, IOffsetGeometrySource
    {
        public HorzLineEngine(HorizontalLine data, EngineMapping<HorizontalLine, HorizontalCurve, HorzLineEngine, HorzCurveEngine> mapping)
            : base(data, mapping)
        {
        }

        [Delegator(nameof(Line))]
        public override double Length => FromPoint == null || ToPoint == null ? 0 : Line.Length;

        /// <summary>
        /// A road starts at chainage 0.
        /// </summary>
        public override double BaseChainage => 0;

        /// <summary>
        /// Bearing from the from point to the to point, clockwise from north, in [0, 2π).
        /// </summary>
        [Delegator(nameof(Line))]
        public double Bearing => FromPoint == null || ToPoint == null ? 0 : HorzCurveEngine.GetBearing(FromPoint.Position, ToPoint.Position);

        [Delegator(nameof(Data), nameof(HorizontalLine.Crossfall))]
        public CrossfallDefinition Crossfall => Data?.Crossfall;

        public override PointD PointAt(double chainage) => PointAt(chainage, 0);

        /// <summary>
        /// The point at the chainage, moved square to the line by the offset (positive to the right).
        /// </summary>
        public PointD PointAt(double chainage, double offset)
        {
            var line = Line;
            double tangentIn = CurveIn != null && !double.IsNaN(CurveIn.TangentLengthOut) ? CurveIn.TangentLengthOut : 0;
            var along = tangentIn + chainage - LengthBefore;
            if (line.Length == 0) return line.StartPoint;
            return line.PerpendicularPoint(offset, along / line.Length);
        }
    }
}
