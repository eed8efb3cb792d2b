/*
 * Raises an error when drains exist but no catchment is attached to any drain. The property
 * AtLeastOneValidCatchment is derived from both collections, and OnMyPropertyChanged rebuilds the
 * output each time that property's change is announced.
 */
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.DraNet.Data.Verification
{
    /// <summary>
    /// Verification for catchment assignment
    /// </summary>
    [ObservableObject.Mixin(nameof(NodeVerification))]
    [ObservableObject.Mixin(nameof(CatchmentOverlapVerification))]
    [ObservableObject.Mixin]
    public class CatchmentAssignmentsVerification : VerificationBase
    {
        private ObservableCollectionEx<Catchment> Catchments { get; }
        private ObservableCollectionEx<DALSARIO.DraNet.Data.Drain> Drains { get; }
        
        public CatchmentAssignmentsVerification(ObservableCollectionEx<DALSARIO.DraNet.Data.Drain> drains, ObservableCollectionEx<Catchment> catchments)
        {
            Drains = drains;
            Catchments = catchments;
            // Announced after assignment so that the Delegator paths that start at Drains and
            // Catchments have their sources.
            RaisePropertyChanged(nameof(Drains));
            RaisePropertyChanged(nameof(Catchments));
        }

        /// <summary>
        /// The Delegator attributes tie this property to the drain collection and to each
        /// catchment's Drain, so a change in either raises this property's name.
        /// </summary>
        [Delegator(nameof(Drains), Delegator.Many)]
        [Delegator(nameof(Catchments), Delegator.Many, nameof(Catchment.Drain))]
        private bool AtLeastOneValidCatchment
        {
            get
            {
                // With no drains there is nothing to assign to, so the check passes. For example,
                // two drains with three catchments whose Drain is null all give false.
                if (!Drains.Any())
                    return true;
                return Catchments.Any(c => c.Drain != null);
            }
        }


        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(AtLeastOneValidCatchment))
            {
                // Outputs are cleared before the error is updated, so this verification holds at
                // most this single error.
                ClearOutputs();
                var outp = new VerificationOutput("Must have at least one catchment with valid drain assignment",
                    VerificationOutput.Level.Error, suggestion: "Create at least a catchment with a drain properly attached to it");
                UpdateOutput(!AtLeastOneValidCatchment, outp);
            }
        }
    }
}
