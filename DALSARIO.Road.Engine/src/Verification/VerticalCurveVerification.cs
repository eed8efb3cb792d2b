/*
 * Adds a minimum K-value check for one vertical curve to the shared curve verification.
 * ViolatesMinK is derived from the curve's K and MinK. Changes are ignored while the main road is
 * updating. When IsDataUpdating changes, the check is raised again so the error is re-evaluated
 * once updating has settled.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Vertical;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.Road.Engine.Verification
{
    public class VerticalCurveVerification : CurveVerification<VerticalCurveEngine, VerticalPoint, VerticalLineEngine>
    {
        public VerticalCurveVerification(RoadStringEngine mainRoad, VerticalCurveEngine c, VerificationOutput.Level beyondEndLevel,
            IEntityDisplayFactory<IEnumerable<VerticalCurveEngine>> curvesDisplayFactory, IEntityDisplayFactory<VerticalCurveEngine> curveDisplayFactory)
            : base(mainRoad, c, beyondEndLevel, curvesDisplayFactory, curveDisplayFactory)
        {
           
        }

        /// <summary>
        /// A curve with K 20 and MinK 25 gives true and an error; equal values pass.
        /// </summary>
        [Delegator(nameof(Curve), nameof(Curve.Data), nameof(Curve.Data.Length), nameof(Curve.Data.Length.K))]
        [Delegator(nameof(Curve), nameof(Curve.Data), nameof(Curve.Data.MinK))] 
        private bool ViolatesMinK => Curve.Data.Length.K < Curve.Data.MinK;

        private void NotifyEveryone()
        {
            RaisePropertyChanged(nameof(ViolatesMinK));
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Nothing is checked while the main road is updating, and this includes the
            // IsDataUpdating notice itself.
            if (MainRoad.IsUpdating) return;
            if (args.PropertyName == "IsDataUpdating" && !MainRoad.IsUpdating && Curve != null)
            {
                NotifyEveryone();
            }

            if (args.PropertyName == nameof(ViolatesMinK))
            {
                // The display factory comes from the base class and is given just this one curve.
                var output = new VerificationOutput("K-value of curve [" + Curve.Mark + "] is lower than its minimum K-value.",
                    VerificationOutput.Level.Error,
                    _curvesDisplayFactory.Create(new[] { Curve }), "Make sure the K-value is higher than min. value");
                UpdateOutput(ViolatesMinK, output);
            }
        }
    }
}
