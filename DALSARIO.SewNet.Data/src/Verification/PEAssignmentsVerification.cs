/*
 * Warns when a non-empty sewer collection has no sewer with PE above zero. The result is
 * re-evaluated whenever the collection or any sewer's PE changes.
 */
using System.ComponentModel;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.SewNet.Data.Entities;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// Must be at least 1 sewer with PE greater than 0.
    /// </summary>
    public class PEAssignmentsVerification : VerificationBase
    {
        private ObservableCollectionEx<Sewer> Sewers { get; }

        public PEAssignmentsVerification(ObservableCollectionEx<Sewer> sewers)
        {
            Sewers = sewers;
            RaisePropertyChanged(nameof(Sewers));
        }

        [Delegator(nameof(Sewers), "**items**", nameof(Sewer.PE))]
        private bool AtLeastOneValidPE
        {
            get
            {
                // An empty network counts as valid, so no warning appears before any sewer exists.
                if (Sewers.Count == 0) return true;
                // For example, PE values 0 and 0 give false and a warning, while 0 and 3 give
                // true.
                return Sewers.Any(c => c.PE > 0);
            }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(AtLeastOneValidPE))
            {
                // Outputs are cleared first, so at most this one warning is present after each
                // evaluation.
                ClearOutputs();
                var output = new VerificationOutput("Must have at least one sewer with some PE values", VerificationOutput.Level.Warning
                    , suggestion: "Create at least a sewer with some PE values");
                UpdateOutput(!AtLeastOneValidPE, output);
            }

        }
    }
}
