/*
 * Flags a drain whose PrevFlowRatio leaves the range 0 to 1. When that ratio changes, it passes an
 * error output without an entity display to UpdateOutput.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.DraNet.Data.Verification.Drain
{
    public class DrainOutflowRatioVerification : VerificationBase
    {
        private DraNet.Data.Drain Drain { get; }
        
        public DrainOutflowRatioVerification(DraNet.Data.Drain drain)
        {
            Drain = drain;
            // Raised after assignment so that IsOutOfRange is evaluated for the initial drain.
            RaisePropertyChanged(nameof(Drain));
        }

        #region ObservableProperties

        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.PrevFlowRatio))]
        private bool IsOutOfRange => Drain.PrevFlowRatio > 1|| Drain.PrevFlowRatio < 0;

        #endregion

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            
            if (args.PropertyName == nameof(IsOutOfRange))
            {
                UpdateOutput(IsOutOfRange, new VerificationOutput("Outflow Ratio is out of range.", VerificationOutput.Level.Error, null,
                    "Set outflow ratio to be between 0 and 1"));
            }
        }
    }
}
