/*
 * Keeps a horizontal curve in line with a set of curve standard values, and also provides a radius
 * calculator that always returns a minimum radius of 1. Property-change notifications from the
 * standards and from the constrained subject are dispatched by property name to one of several
 * enforcement steps. These steps raise the radius to the minimum, apply the proposed
 * superelevation, raise spiral runoff lengths and overwrite spiral runout lengths. Each step is a
 * static method taking the subject and values, and a private instance wrapper calls it with the
 * pair stored at construction.
 */
using System.ComponentModel;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Road.Data.Entities.Horizontal;

namespace DALSARIO.Road.Data.RoadStandards
{
    /// <summary>
    /// Keeps its own typed references to the same standards and subject it hands to the base class,
    /// so the instance wrappers can pass them to the static helpers.
    /// </summary>
    public class CurveStandardsEnforcer : RoadStandardsEnforcer
    {
        readonly CurveStandardValues _standards;
        readonly ICurveStandardsConstrained _subject;

        public CurveStandardsEnforcer(CurveStandardValues standards, ICurveStandardsConstrained subject)
            : base(standards, subject)
        {
            _standards = standards;
            _subject = subject;
        }

        protected override void HandleStandardsUpdate(PropertyChangedEventArgs e)
        {
            // Property names not listed here are ignored, so a change to any other standard value
            // is not enforced.
            switch (e.PropertyName)
            {
                case nameof(CurveStandardValues.MaxDesignSpeed):
                    UpdateDesignSpeed();
                    break;
                case nameof(CurveStandardValues.MinRadius):
                    EnforceMinRadius();
                    break;
                case nameof(CurveStandardValues.ProposedSuperElevationRate):
                // Rate and type are both inputs to the single superelevation update, so a change
                // to either one recomputes both together.
                case nameof(CurveStandardValues.ProposedSuperElevationType):
                    UpdateSuperelevation();
                    break;
                case nameof(CurveStandardValues.MinLengthRunoffSpiralCurve):
                    UpdateSpiralsRunoff();
                    break;
                case nameof(CurveStandardValues.SuggestedRunoutLength):
                    UpdateSpiralRunout();
                    break;
            }
        }

        protected override void HandleSubjectUpdate(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A change to the subject's design speed triggers nothing.
                case nameof(ICurveStandardsConstrained.DesignSpeed):
                    break;
                // If setting Radius in the enforcement step raises another Radius notification,
                // the second pass finds the radius equal to the minimum and stops.
                case nameof(ICurveStandardsConstrained.Radius):
                    EnforceMinRadius();
                    break;
                // The inward crossfall sets the threshold for switching NC to RC, so changing it
                // can change the superelevation type that is applied.
                case nameof(ICurveStandardsConstrained.CrossfallIn):
                    UpdateSuperelevation();
                    break;
            }
        }

        void OnSpiralRunoutChanged(object sender, PropertyChangedEventArgs e)
        {
            // Spiral updates are applied only while the enforcer is active.
            if (IsActive)
                UpdateSpiralRunout();
        }

        void OnSpiralRunoffChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsActive)
                UpdateSpiralsRunoff();
        }

        public static void UpdateSuperelevation(ICurveStandardsConstrained _sub, CurveStandardValues val )
        {
            // With no inward crossfall there is no threshold to compare against, so no proposed
            // superelevation is applied at all.
            if (_sub.CrossfallIn is null)
                return;
            var rate = val.ProposedSuperElevationRate;
            var type = val.ProposedSuperElevationType;

            // A proposed crossfall that is less than the negated inward crossfall on the turning
            // side is turned into a reverse crossfall before it is applied.
            if (type == SuperelevationValueType.NC)
            {
                // For example, on a left-turning curve with CrossfallIn.Left of 2.5, a rate of -3
                // is below -2.5 and becomes RC, while a rate of -2 stays NC.
                if ((_sub.IsLeftTurning && rate < -_sub.CrossfallIn.Left) ||
                    (!_sub.IsLeftTurning && rate < -_sub.CrossfallIn.Right))
                {
                    type = SuperelevationValueType.RC;
                }
            }

            // The rate is passed unchanged, and only the type may differ from the proposed one.
            _sub.UpdateProposedSuperelevation(rate, type);
        }

        void UpdateSuperelevation()
        {
            UpdateSuperelevation(_subject, _standards);
        }

        static void EnforceMinRadius(ICurveStandardsConstrained sub, CurveStandardValues val)
        {
            // Radius is only raised up to the minimum and never lowered.
            if (sub.Radius < val.MinRadius)
            {
                sub.Radius = val.MinRadius;
            }
        }

        public static void UpdateSpiralRunoffLength(ICurveStandardsConstrained sub, CurveStandardValues val2 )
        {
            // A local function applies the same check to the entry spiral and the exit spiral, and
            // a null spiral is skipped.
            void Update(HorizontalSpiral spiral, CurveStandardValues val)
            {
                // Only spiral-type curves are raised to the minimum runoff length. Lengths already
                // longer are kept.
                if (spiral != null &&
                    spiral.HorizontalCurveType == HorizontalCurveType.Spiral &&
                    spiral.SpiralRunoffLength < val.MinLengthRunoffSpiralCurve
                    )
                {
                    spiral.SpiralRunoffLength = val.MinLengthRunoffSpiralCurve;
                }
            }

            Update(sub.SpiralIn, val2);
            Update(sub.SpiralOut, val2);
        }

        public static void UpdateSpiralRunoutLength(ICurveStandardsConstrained sub, CurveStandardValues val2)
        {
            void Update(HorizontalSpiral spiral, CurveStandardValues val)
            {
                // The runout length is overwritten unconditionally on each existing spiral, unlike runoff,
                // which only enforces a minimum.
                if (spiral is null)
                    return;
                spiral.UserDefineRunoutLength = val.SuggestedRunoutLength;
            }

            Update(sub.SpiralIn, val2);
            Update(sub.SpiralOut, val2);

        }

        void EnforceMinRadius()
        {
            EnforceMinRadius(_subject, _standards);
        }

        void UpdateSpiralsRunoff()
        {
            UpdateSpiralRunoffLength(_subject, _standards);
        }

        void UpdateSpiralRunout()
        {
            UpdateSpiralRunoutLength(_subject, _standards);
        }
    }

    /// <summary>
    /// This calculator returns a minimum radius of 1 for every speed and location.
    /// </summary>
    public class VoidRadiusCalc : ICurveRoadRadius
    {
        /// <summary>
        /// Both arguments are ignored.
        /// </summary>
        public int GetMinRadius(int speed, TypeOfLocation e)
        {
            return 1;
        }
    }
}
