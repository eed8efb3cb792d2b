/*
 * Reports an error for a drain whose gradient and both invert levels are fixed but disagree with
 * each other.
 */
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.DraNet.Data.Verification.Drain
{
    public class FixedValuesVerification : VerificationBase
    {
        private Data.Drain Drain { get; }

        public FixedValuesVerification(Data.Drain drain)
        {
            Drain = drain;
            RaisePropertyChanged(nameof(Drain));
        }


        /// <summary>
        /// True only when none of the three values may iterate and the drop implied by Length /
        /// InverseGradient exceeds StartInvertLevel minus EndInvertLevel. For example, length 50
        /// and inverse gradient 100 imply 0.5, which is flagged against levels 10.0 and 9.7
        /// (difference 0.3). An implied drop smaller than the difference is not flagged.
        /// </summary>
        [Delegator(nameof(Drain), nameof(Data.Drain.IterateGradient))]
        [Delegator(nameof(Drain), nameof(Data.Drain.InverseGradient))]
        [Delegator(nameof(Drain), nameof(Data.Drain.Length))]
        [Delegator(nameof(Drain), nameof(Data.Drain.IterateStartIL))]
        [Delegator(nameof(Drain), nameof(Data.Drain.StartInvertLevel))]
        [Delegator(nameof(Drain), nameof(Data.Drain.IterateEndIL))]
        [Delegator(nameof(Drain), nameof(Data.Drain.EndInvertLevel))]
        private bool IsIncorrect =>
            !Drain.IterateGradient && !Drain.IterateEndIL && !Drain.IterateStartIL &&
            Drain.Length / Drain.InverseGradient > (Drain.StartInvertLevel - Drain.EndInvertLevel);

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsIncorrect))
            {
                // Outputs are cleared before re-evaluating, so a resolved conflict leaves no error
                // behind.
                ClearOutputs();
                if (IsIncorrect)
                    AddOutput(new VerificationOutput(
                            $"Fixed gradient conflicts with fixed invert levels of its start- and end-node.",
                            VerificationOutput.Level.Error,
                            suggestion: "Unfix either the gradient or the invert level"
                        ), true
                    );
            }
        }
    }
}
