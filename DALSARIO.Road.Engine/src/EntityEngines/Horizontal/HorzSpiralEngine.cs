/*
 * Computes spiral transition geometry for a horizontal curve: the runoff length, the spiral's end
 * offsets from its tangent, and the derived K, P, ST, OC, LC, LT and tangent length values. Each
 * value is a computed property whose Delegator attributes name the properties it is derived from.
 * TangentLength is (Radius + P) · |tan(|Δ/2|)| + K, where Δ is the bearing change from the curve's
 * incoming line to its outgoing line, and it is 0 when either line is missing. Without a curve,
 * most values are 0. SpiralPoint uses these values to place points on the spiral or offset from
 * it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Parameters.Design;
using DALSARIO.Road.Data.RoadStandards;

namespace DALSARIO.Road.Engine.EntityEngines.Horizontal
{
    /// <summary>
    /// This is an immutable class
    /// </summary>
    [DebuggerDisplay("Spiral Length={SpiralLength}")]
    public class HorzSpiralEngine : CachingObservableObject
    {
        #region properties and ctor
        /// <summary>
        /// Source of the user-entered runoff and runout lengths and of the curve type.
        /// </summary>
        private HorizontalSpiral Spiral { get; }

        /// <summary>
        /// It may be null if this is an EndSpiral
        /// </summary>
        private HorzCurveEngine Curve { get; }

        /// <summary>
        /// null if <see cref="Curve"/> is null
        /// </summary>
        private CurveStandardValues Standards { get; }

        private HorizontalAlignmentParams Parameters { get; }

        /// <summary>
        /// curve may be null, and Standards is then null too; each assignment is followed by a
        /// change notification for that property.
        /// </summary>
        public HorzSpiralEngine(HorizontalSpiral spiral, HorzCurveEngine curve, HorizontalAlignmentParams param)
        {
            Spiral = spiral;
            RaisePropertyChanged(nameof(Spiral));
            Curve = curve;
            RaisePropertyChanged(nameof(Curve));
            Standards = curve?.Data.CurveStandardValues;
            RaisePropertyChanged(nameof(Standards));
            Parameters = param;
            RaisePropertyChanged(nameof(Parameters));
        }
        #endregion

        #region Runoff Geometric

        /// <summary>
        /// AASHTO Policy - Preliminary Spiral Parameters.K  
        /// </summary>
        [Delegator(nameof(Xs)), Delegator(nameof(Curvature)), Delegator(nameof(Curve), nameof(Curve.Radius))]
        public double K => Curve == null ? 0 : Xs - (Curve.Radius * Math.Sin(Curvature));

        /// <summary>
        /// AASHTO Policy - Preliminary Spiral Parameters.P  
        /// </summary>
        [Delegator(nameof(Ys)), Delegator(nameof(Curvature)), Delegator(nameof(Curve), nameof(Curve.Radius))]
        public double P => Curve == null ? 0 : Ys - (Curve.Radius * (1 - Math.Cos(Curvature)));

        /// <summary>
        /// AASHTO Policy - Preliminary Spiral Parameters.ST  
        /// </summary>
        [Delegator(nameof(Ys)), Delegator(nameof(Curvature))]
        public double ST => Ys / Math.Sin(Curvature);

        /// <summary>
        /// AASHTO Policy - Preliminary Spiral Parameters.OC  
        /// </summary>
        [Delegator(nameof(Xs)), Delegator(nameof(Ys))]
        public double OC => Math.Atan(Ys / Xs);

        /// <summary>
        /// AASHTO Policy - Preliminary Spiral Parameters.LC  
        /// </summary>
        [Delegator(nameof(Xs)), Delegator(nameof(Ys))]
        public double LC => Math.Sqrt(Math.Pow(Xs, 2) + Math.Pow(Ys, 2));

        /// <summary>
        /// AASHTO Policy - Preliminary Spiral Parameters.LT  
        /// </summary>
        [Delegator(nameof(Xs)), Delegator(nameof(Ys)), Delegator(nameof(Curvature))]
        public double LT => Xs - (Ys / Math.Tan(Curvature));


        /// <summary>
        /// X offset along the local tangent.
        /// </summary>
        [Delegator(nameof(RunoffLength)), Delegator(nameof(Curve), nameof(Curve.Radius))]
        public double Xs => Curve == null ? 0 : CalcSpiralX(RunoffLength, RunoffLength, Curve.Radius);

        /// <summary>
        /// Y offset from the local tangent.
        /// </summary>
        [Delegator(nameof(RunoffLength)), Delegator(nameof(Curve), nameof(Curve.Radius))]
        public double Ys => Curve == null ? 0 : CalcSpiralY(RunoffLength, RunoffLength, Curve.Radius);

        /// <summary>
        /// Series for the distance along the tangent at arc length len on a spiral of length
        /// spiralLen that ends at radius. Returns 0 when spiralLen or radius is 0, which avoids
        /// dividing by zero. For len = spiralLen = 60 and radius 300: 60 − 0.06 + about 0.00003 ≈
        /// 59.94.
        /// </summary>
        private static double CalcSpiralX(double len, double spiralLen, double radius)
        {
            if (spiralLen == 0 || radius == 0) return 0;

            //ref: p121, eq(7.7), Introduction to Transition Spiral Curves - A Technology College Text, by Randy A Nyberg
            return len - (Math.Pow(len, 5) / (40 * Math.Pow(spiralLen, 2) * Math.Pow(radius, 2))) + (Math.Pow(len, 9) / (3456 * Math.Pow(spiralLen, 4) * Math.Pow(radius, 4)));
        }

        /// <summary>
        /// Companion series for the offset from the tangent, with the same zero guard. For len =
        /// spiralLen = 60 and radius 300: 2.0 − 0.0014 + a negligible term ≈ 1.9986.
        /// </summary>
        private static double CalcSpiralY(double len, double spiralLen, double radius)
        {
            if (spiralLen == 0 || radius == 0) return 0;
            //ref: p121, eq(7.8), Introduction to Transition Spiral Curves - A Technology College Text, by Randy A Nyberg
            return (Math.Pow(len, 3) / (6 * spiralLen * radius)) - (Math.Pow(len, 7) / (336 * Math.Pow(spiralLen, 3) * Math.Pow(radius, 3))) + (Math.Pow(len, 11) / (42240 * Math.Pow(spiralLen, 5) * Math.Pow(radius, 5)));
        }

        /// <summary>
        /// The spiral angle is RunoffLength times DegreeOfCurvature over 200, so a runoff of 60 and
        /// a degree of curvature of 0.2 give 0.06. It is 0 without a curve or for a circular curve;
        /// ST and LT then divide by its sine and tangent, and OC divides Ys by Xs when both are 0,
        /// so none of the three is finite.
        /// </summary>
        [Delegator(nameof(RunoffLength)), Delegator(nameof(Curve), nameof(Curve.DegreeOfCurvature))]
        public double Curvature => Curve == null ? 0 : RunoffLength * Curve.DegreeOfCurvature / (2 * 100);


        /// <summary>
        /// Used as is by UserDefinedUnaltered and multiplied by the curve's AdjustmentFactor under
        /// Fixed.
        /// </summary>
        [Delegator(nameof(Spiral), nameof(Spiral.SpiralRunoffLength))]
        public double UserDefinedRunoffLength => Spiral.SpiralRunoffLength;

        /// <summary>
        /// Passed through unchanged; no other member of this class reads it.
        /// </summary>
        [Delegator(nameof(Spiral), nameof(Spiral.UserDefineRunoutLength))]
        public double UserDefinedRunoutLength => Spiral.UserDefineRunoutLength;

        /// <summary>
        /// A Circular curve has no spiral, so RunoffLength is 0 for it whatever the calculation
        /// mode.
        /// </summary>
        public HorizontalCurveType CurveType => Spiral.HorizontalCurveType;

        /// <summary>
        /// RunoffLength switches on this: Fixed gives the user length times AdjustmentFactor,
        /// MaxRelativeGradient gives ComputedRunoffLength, UserDefinedUnaltered gives the user
        /// length, and any other value throws NotSupportedException. A missing or circular curve
        /// yields 0 before the switch is reached.
        /// </summary>
        [Delegator(nameof(Parameters), nameof(Parameters.SpiralRunoffCalculation))]
        public SpiralRunoffCalculation SpiralRunoffCalculationType => this.Parameters.SpiralRunoffCalculation;

        /// <summary>
        /// If there's no curve, returns 0
        /// </summary>
        [Delegator(nameof(SpiralRunoffCalculationType)), Delegator(nameof(UserDefinedRunoffLength)), Delegator(nameof(Curve), nameof(Curve.AdjustmentFactor)), Delegator(nameof(ComputedRunoffLength))]
        public double RunoffLength => Curve == null ? 0 : CurveType == HorizontalCurveType.Circular ? 0 :
                    SpiralRunoffCalculationType switch
                    {
                        SpiralRunoffCalculation.Fixed => UserDefinedRunoffLength * Curve.AdjustmentFactor,
                        SpiralRunoffCalculation.MaxRelativeGradient => ComputedRunoffLength,
                        SpiralRunoffCalculation.UserDefinedUnaltered => UserDefinedRunoffLength,
                        _ => throw new NotSupportedException($"Unknown spiral runoff calculation type: {SpiralRunoffCalculationType}"),
                    };

        /// <summary>
        /// Takes the right-side superelevation for a left-turning curve and the left side
        /// otherwise, and passes it to HorzCurveEngine.ComputeTransitionLength along with the
        /// curve's adjustment factor, maximum relative gradient and generalized width.
        /// </summary>
        [Delegator(nameof(Curve), nameof(Curve.IsLeftTurning))]
        [Delegator(nameof(Curve), nameof(Curve.Superelevation), nameof(Curve.Superelevation.RightSuperE))]
        [Delegator(nameof(Curve), nameof(Curve.Superelevation), nameof(Curve.Superelevation.LeftSuperE))]
        [Delegator(nameof(Curve), nameof(Curve.AdjustmentFactor))]
        [Delegator(nameof(Curve), nameof(Curve.MaxRelativeGradient))]
        [Delegator(nameof(Curve), nameof(Curve.GeneralizedWidth))]
        public double ComputedRunoffLength => Curve == null ? 0 :
            HorzCurveEngine.ComputeTransitionLength(
                Curve.IsLeftTurning ? Curve.Superelevation.RightSuperE : Curve.Superelevation.LeftSuperE,
                Curve.AdjustmentFactor, Curve.MaxRelativeGradient, Curve.GeneralizedWidth);

        /// <summary>
        /// Spiral & Curve calculations based on latest AASHTO.  
        /// </summary>
        [Delegator(nameof(Curve), nameof(Curve.Radius)), Delegator(nameof(P)), Delegator(nameof(Curve), nameof(Curve.LineOut), nameof(Curve.LineOut.Bearing)), Delegator(nameof(Curve), nameof(Curve.LineIn), nameof(Curve.LineIn.Bearing)), Delegator(nameof(K))]
        public double TangentLength => Curve?.LineOut == null || Curve.LineIn == null ? 0 : (Curve.Radius + P) * Math.Abs(Math.Tan(Math.Abs((Curve.LineOut.Bearing - Curve.LineIn.Bearing) / 2))) + K;
        #endregion

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
        }

        /// <summary>
        /// Returns the point at the given arc length along the spiral; a nonzero offset moves it
        /// sideways from a tangent estimated around that point.
        /// </summary>
        public PointD SpiralPoint(LineD line, double length, double offset, double radius, bool rightHandSide)
        {
            var point = PointOnSpiral(line, length, radius, rightHandSide);
            if (offset == 0) return point;

            // The chord between points delta before and after approximates the tangent: at length
            // 30 it runs from 29.9 to 30.1, and the offset is applied at its midpoint (0.5).
            var delta = 0.1;
            var before = PointOnSpiral(line, length - delta, radius, rightHandSide);
            var after = PointOnSpiral(line, length + delta, radius, rightHandSide);
            var tangent = new LineD(before, after);
            return tangent.PerpendicularPoint(offset, 0.5);
        }

        /// <summary>
        /// The spiral's origin is the point TangentLength along the line from its start, and the
        /// reversed line runs from that origin back toward the start.
        /// </summary>
        private PointD PointOnSpiral(LineD line, double length, double radius, bool rightHandSide)
        {
            var tangentVector = line.UnitVector().Multiply(TangentLength);
            var tangentLine = new LineD(line.StartPoint, line.StartPoint + tangentVector).Reverse();
            // The spiral length is the current RunoffLength, while the radius comes from the
            // caller rather than from Curve.
            var x = this.CalcSpiralX(length, radius);
            var y = this.CalcSpiralY(length, radius);
            // Right-hand spirals use +y and left-hand ones −y across the reversed tangent line.
            var side = rightHandSide ? 1 : -1;
            return tangentLine.PerpendicularPoint_Abs(y * side, x);
        }

        /// <summary>
        /// These overloads fix spiralLen to RunoffLength, which is recomputed on every call.
        /// </summary>
        private double CalcSpiralX(double len, double radius)
        {
            return CalcSpiralX(len, RunoffLength, radius);
        }

        private double CalcSpiralY(double len, double radius)
        {
            return CalcSpiralY(len, RunoffLength, radius);
        }
    }
}
