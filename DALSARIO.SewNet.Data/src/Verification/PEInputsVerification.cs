/*
 * Gives an Info notice when a sewer's PE differs from the total of its PE inputs, unless the sewer
 * is marked manual. The check is re-evaluated when the sewer's PE changes.
 */
using System;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.PE;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// The PE of a sewer must match the sum of its PE inputs
    /// </summary>
    public class PEInputsVerification : VerificationBase
    {
        private Sewer Sewer { get; }

        public PEInputsVerification(Sewer sewer)
        {
            Sewer = sewer;
            RaisePropertyChanged(nameof(Sewer));
        }

        [Delegator(nameof(Sewer), nameof(Sewer.PE))]
        private bool IsUnmatchingPE => IsUnmatching(Sewer);

        private bool IsUnmatching(Sewer sewer)
        {
            var peFromTextBox = sewer.PE;
            double peFromInputs = 0;
            foreach (var input in sewer.PEInputs)
            {
                // An input without a type yields NaN. That NaN spreads into the sum and never
                // compares equal, so the sewer counts as unmatching unless it is manual.
                var pePerUnit = input.Type?.PEPerUnit ?? Double.NaN;
                var pe = input.NrOfUnits * pePerUnit;
                peFromInputs += pe;
            }

            // Both values are rounded to two decimals before comparing; for example, inputs 3 ×
            // 2.5 = 7.5 match a PE of 7.504.
            if (Math.Round(peFromInputs, 2, MidpointRounding.AwayFromZero) ==
                Math.Round(peFromTextBox, 2, MidpointRounding.AwayFromZero) || sewer.IsManual) 
                return false; // if the same then valid
            return true;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsUnmatchingPE))
                UpdateOutput(IsUnmatchingPE, new VerificationOutput("The PE and its inputs are unmatching", VerificationOutput.Level.Info
                    , suggestion: "Please fix by setting input to manual in the PE calculator"));
        }

    }
}
