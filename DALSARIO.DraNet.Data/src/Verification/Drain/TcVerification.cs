/*
 * Produces a warning for a single drain whose time of concentration is under 5 minutes. The
 * constructor stores the drain and raises its change notification, and the Delegator attribute
 * ties TcLessMin to Drain.ConcentrationTime.Value. Each TcLessMin notification clears the old
 * outputs and hands the current flag to UpdateOutput.
 */
using DALSARIO.MiTS.Common.Data.Verification;
using System.ComponentModel;

namespace DALSARIO.DraNet.Data.Verification.Drain
{
    /// <summary>
    /// Warns when the drain's time of concentration is below 5 minutes, the lower bound for the
    /// rainfall intensity equation.
    /// </summary>
    public class TcVerification : VerificationBase
    {
        private Data.Drain Drain { get; }

        public TcVerification(Data.Drain drain)
        {
            Drain = drain;
            // Announces the newly set Drain so that properties delegated on it, such as TcLessMin,
            // get evaluated.
            RaisePropertyChanged(nameof(Drain));
        }

        [Delegator(nameof(Drain), nameof(Data.Drain.ConcentrationTime), nameof(Data.Drain.ConcentrationTime.Value))]
        private bool TcLessMin => Drain.ConcentrationTime.Value < 5;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(TcLessMin))
            {
                ClearOutputs();
                // The message is built on every TcLessMin change, even when the flag is false; N2
                // shows a value of 3.456 as 3.46.
                UpdateOutput(
                    TcLessMin,
                    new VerificationOutput(
                        $"Tc is only {Drain.ConcentrationTime.Value:N2} min, Rainfall Intensity equation requires Tc to be more than 5 min to be valid",
                        VerificationOutput.Level.Warning,
                        suggestion: "Change the Tc manually for the drain, or go to Parameter->Drain->Design->Min. Time of Concentration, set it to 5 min to ensure that the min Tc is 5 min"
                    )
                );
            }
        }
    }
}
