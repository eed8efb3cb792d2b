/*
 * Checks one sewer for a conflict between a fixed gradient and fixed invert levels, and rebuilds
 * its error output each time a change notification for this check arrives.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.SewNet.Data.Entities;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// Fixed attributes's values may not conflict with each other
    /// </summary>
    public class FixedValuesVerification : VerificationBase
    {
        private Sewer Pipe { get; }
        public FixedValuesVerification(Sewer sewer)
        {
            Pipe = sewer;
            RaisePropertyChanged(nameof(Pipe));
        }

        /// <summary>
        /// With nothing iterated, the drop needed by length over inverse gradient must not exceed
        /// the start-minus-end invert drop; for example 100 m at 1 in 200 needs 0.5, so levels 10.0
        /// and 9.8 (drop 0.2) are flagged.
        /// </summary>
        [Delegator(nameof(Pipe), nameof(Pipe.IterateGradient))]
        [Delegator(nameof(Pipe),nameof(Pipe.InverseGradient))]
        [Delegator(nameof(Pipe),nameof(Pipe.Length))]
        [Delegator(nameof(Pipe),nameof(Pipe.StartInvertLevel))]
        [Delegator(nameof(Pipe),nameof(Pipe.IterateStartIL))]
        [Delegator(nameof(Pipe),nameof(Pipe.EndInvertLevel))]
        [Delegator(nameof(Pipe),nameof(Pipe.IterateEndIL))]
        private bool IsIncorrect => !Pipe.IterateGradient && ! Pipe.IterateEndIL && ! Pipe.IterateStartIL && Pipe.LengthM/Pipe.InverseGradient > Pipe.StartInvertLevel -Pipe.EndInvertLevel;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // Ignores unrelated property changes so outputs are only cleared when this check
            // reruns.
            if(args.PropertyName != nameof(IsIncorrect)) return;
            // Earlier outputs are removed first, so a resolved conflict leaves no stale error
            // behind.
            ClearOutputs();

            if (IsIncorrect)
                AddOutput(
                    new VerificationOutput("Fixed gradient conflicts with fixed invert levels of its start- and end-node."
                        , VerificationOutput.Level.Error, suggestion: "unfix either one to make this error go away")
                    , true);
        }
    }
}
