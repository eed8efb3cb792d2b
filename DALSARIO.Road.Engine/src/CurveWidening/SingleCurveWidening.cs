/*
 * Computes the widening profile of one horizontal curve as chainage/width points.
 * SingleCurveWidening joins an entry and an exit SingleTransitionWidening, and each gives two
 * points: the ramp start and the ramp end. The entry ramp rises from 0 to the full widening and
 * the exit ramp falls back to 0. Ramp length comes from the crossfall-to-superelevation change
 * through HorzCurveEngine.ComputeTransitionLength. Where the side has a spiral, the ramp instead
 * spans the spiral's runoff length. Lists are cached by GetCached and rebuilt when a dependency
 * named in a Delegator attribute changes.
 */
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.Road.Data.Entities.CurveWidening;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Parameters.Design;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;

namespace DALSARIO.Road.Engine.CurveWidening
{
    public class SingleCurveWidening : CachingObservableObject
    {
        public SingleCurveWidening(RoadStringEngine road, HorzCurveEngine curve, CurveWideningsData data, HorizontalAlignmentParams param)
        {
            // The definition's DoApply decides whether this curve contributes any points at all.
            WideningDefinition = curve.Data.Widening;
            WideningIn = new SingleTransitionWidening(road, curve, false, data, param);
            WideningOut = new SingleTransitionWidening(road, curve, true, data, param);
        }

        private WideningDefinition WideningDefinition { get; }
        private SingleTransitionWidening WideningIn { get; }
        private SingleTransitionWidening WideningOut { get; }
        
        [Delegator(nameof(WideningDefinition), nameof(WideningDefinition.DoApply))]
        [Delegator(nameof(WideningIn), nameof(WideningIn.Widening))]
        [Delegator(nameof(WideningOut), nameof(WideningOut.Widening))]
        public List<WideningData> Widening => GetCached(() =>
        {
            // When not applied the list is empty. Otherwise it holds four points: entry start,
            // entry end, exit start and exit end.
            if (!WideningDefinition.DoApply) return new List<WideningData>();
            var lst = new List<WideningData>();
            lst.AddRange(WideningIn.Widening);
            lst.AddRange(WideningOut.Widening);
            return lst;
        });
    }

    public class SingleTransitionWidening : CachingObservableObject
    {
        /// <summary>
        /// Selects the exit side. Chainage base, line, spiral and the direction of the width ramp
        /// all follow it.
        /// </summary>
        private readonly bool _outTransition;

        public SingleTransitionWidening(RoadStringEngine road, HorzCurveEngine curve, bool isOut, CurveWideningsData data, HorizontalAlignmentParams param)
        {
            _outTransition = isOut;
            Road = road;
            Curve = curve;
            // The line is the tangent on this side of the curve. Its crossfall is the starting
            // point of the superelevation change.
            Line = isOut ? curve.LineOut : curve.LineIn;
            Spiral = isOut ? curve.SpiralOut : curve.SpiralIn;
            WideningDefinition = new WideningDefinitionEngine(curve.Data.Widening, road.Road, curve.Data, data);
            Params = param;
        }

        private RoadStringEngine Road { get; }
        private HorzLineEngine Line { get; }
        private HorzCurveEngine Curve { get; }
        private HorzSpiralEngine Spiral { get; }
        private WideningDefinitionEngine WideningDefinition { get; }
        private HorizontalAlignmentParams Params { get; }

        [Delegator(nameof(Params), nameof(Params.RunoffOnTangent))]
        double RunoffLengthFactor => 1 - Params.RunoffOnTangent / 100;

        [Delegator(nameof(Curve), nameof(Curve.Superelevation), nameof(Curve.Superelevation.LeftSuperE))]
        double LeftSuperE => Curve.Superelevation.LeftSuperE;

        [Delegator(nameof(Curve), nameof(Curve.Superelevation), nameof(Curve.Superelevation.RightSuperE))]
        double RightSuperE => Curve.Superelevation.RightSuperE;

        [Delegator(nameof(RightSuperE))]
        [Delegator(nameof(LeftSuperE))]
        double MaxSuperE => System.Math.Max(LeftSuperE, RightSuperE);

        /// <summary>
        /// This is the change from the tangent's crossfall to the curve's superelevation on the
        /// left. The right side below is the same.
        /// </summary>
        [Delegator(nameof(Line), nameof(Line.Crossfall), nameof(Line.Crossfall.Left))]
        [Delegator(nameof(LeftSuperE))]
        double LeftSuperEDiff => Line.Crossfall.Left - LeftSuperE;

        [Delegator(nameof(Line), nameof(Line.Crossfall), nameof(Line.Crossfall.Right))]
        [Delegator(nameof(RightSuperE))]
        double RightSuperEDiff => Line.Crossfall.Right - RightSuperE;

        [Delegator(nameof(Curve), nameof(Curve.SpiralIn), nameof(Curve.SpiralIn.RunoffLength))]

        bool HasSpiralIn => Curve.SpiralIn.CurveType == HorizontalCurveType.Spiral;
        [Delegator(nameof(Curve), nameof(Curve.SpiralOut), nameof(Curve.SpiralOut.RunoffLength))]
        bool HasSpiralOut => Curve.SpiralOut.CurveType == HorizontalCurveType.Spiral;
        /// <summary>
        /// True if either end of the curve has a spiral, so both transitions of a curve carry the
        /// same flag.
        /// </summary>
        [Delegator(nameof(HasSpiralIn))]
        [Delegator(nameof(HasSpiralOut))]
        bool HasSpiral => HasSpiralIn || HasSpiralOut;
        

        [Delegator(nameof(LeftSuperEDiff))]
        [Delegator(nameof(RightSuperEDiff))]
        [Delegator(nameof(Curve), nameof(Curve.AdjustmentFactor))]
        [Delegator(nameof(Curve), nameof(Curve.MaxRelativeGradient))]
        [Delegator(nameof(Road), nameof(Road.Road), nameof(Road.Road.GeneralizedWidth))]
        double TransitionLength
        {
            // Takes the longer of the left and right transition lengths, so the steeper change
            // governs.
            get
            {
                var l = ComputeTransitionLength(LeftSuperEDiff);
                var r = ComputeTransitionLength(RightSuperEDiff);
                return System.Math.Max(l, r);
            }
        }

        [Delegator(nameof(RunoffLengthFactor))]
        [Delegator(nameof(MaxSuperE))]
        [Delegator(nameof(Curve), nameof(Curve.AdjustmentFactor))]
        [Delegator(nameof(Curve), nameof(Curve.MaxRelativeGradient))]
        [Delegator(nameof(Road), nameof(Road.Road), nameof(Road.Road.GeneralizedWidth))]
        double TransitionLengthOnCurve
        {
            get
            {
                // Unlike TransitionLength, this uses the larger superelevation itself rather than
                // a difference. Example: a computed 50 with factor 0.4 gives 20 on the curve.
                var l = ComputeTransitionLength(MaxSuperE);
                return l * RunoffLengthFactor;
            }
        }

        /// <summary>
        /// The rest of the transition lies on the tangent. Example: TransitionLength 50 minus 20 on
        /// the curve leaves 30.
        /// </summary>
        double TransitionLengthOffCurve => TransitionLength - TransitionLengthOnCurve;
        

        private double ComputeTransitionLength(double supereDiff)
        {
            return HorzCurveEngine.ComputeTransitionLength(supereDiff, Curve.AdjustmentFactor, Curve.MaxRelativeGradient, Road.Road.GeneralizedWidth);
        }
        
        /// <summary>
        /// This is the reference chainage for the ramp: the curve's LengthBefore for entry,
        /// LengthAfter for exit.
        /// </summary>
        private double ChainageBase => _outTransition ? Curve.LengthAfter : Curve.LengthBefore;

        [Delegator(nameof(ChainageBase))]
        [Delegator(nameof(TransitionLength))]
        [Delegator(nameof(TransitionLengthOnCurve))]
        double FirstChainage
        {
            get
            {
                // With a spiral, entry spans base to base plus runoff, and exit spans base minus
                // runoff to base. Without one, entry spans base minus off-curve to base plus
                // on-curve, and exit the mirror. Example: base 100, off 30, on 20 gives entry 70
                // to 120.
                if (Spiral.CurveType == HorizontalCurveType.Spiral)
                    return ChainageBase - (_outTransition ? Spiral.RunoffLength : 0);
                return _outTransition ? ChainageBase - TransitionLengthOnCurve : ChainageBase - TransitionLengthOffCurve;
            }
        }

        [Delegator(nameof(ChainageBase))]
        [Delegator(nameof(TransitionLength))]
        [Delegator(nameof(TransitionLengthOnCurve))]
        double LastChainage
        {
            get
            {
                if (Spiral.CurveType == HorizontalCurveType.Spiral)
                    return ChainageBase + (_outTransition ? 0 : Spiral.RunoffLength);
                return _outTransition ? ChainageBase + TransitionLengthOffCurve : ChainageBase + TransitionLengthOnCurve;
            }
        }

        [Delegator(nameof(WideningDefinition), nameof(WideningDefinition.ActualWidening))]
        double FirstWidth => _outTransition ? WideningDefinition.ActualWidening : 0;
        
        [Delegator(nameof(WideningDefinition), nameof(WideningDefinition.ActualWidening))]
        double LastWidth => _outTransition ? 0 : WideningDefinition.ActualWidening;

        [Delegator(nameof(FirstChainage))]
        [Delegator(nameof(FirstWidth))]
        [Delegator(nameof(LastChainage))]
        [Delegator(nameof(LastWidth))]
        [Delegator(nameof(Curve), nameof(Curve.IsLeftTurning))]
        [Delegator(nameof(Road), nameof(Road.Length))]
        [Delegator(nameof(HasSpiral))]
        public List<WideningData> Widening => GetCached(() =>
        {
            // Both points carry the curve's turn direction and HasSpiral. WideningEngine later
            // uses them to split the widening between carriageways.
            var first = new WideningData(FirstChainage, FirstWidth,Curve.IsLeftTurning, HasSpiral);
            var last = new WideningData(LastChainage, LastWidth, Curve.IsLeftTurning, HasSpiral);
            return new List<WideningData>(new []{first, last});
        });
    }
}
