/*
 * Reports an error for one sewer when it is a force main without a storage well and its start
 * invert level is not iterated, meaning the level is fixed. The check is re-evaluated whenever the
 * sewer's type, force-main properties or iterate flag change.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.SewNet.Data.Entities;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// Force main sewer may not have fixed invert level at start node.
    /// </summary>
    public class ForceMainVerification : VerificationBase
    {
        private Sewer Sewer { get; }

        public ForceMainVerification(Sewer sewer)
        {
            Sewer = sewer;
            RaisePropertyChanged(nameof(Sewer));
        }

        [Delegator(nameof(Sewer), nameof(Sewer.SewerType))]
        [Delegator(nameof(Sewer), nameof(Sewer.ForceMainPropreties))]
        [Delegator(nameof(Sewer), nameof(Sewer.IterateStartIL))]
        private bool IsInvalid
        { 
            get
            {
                // All three conditions must hold; a storage well or an iterated start level each
                // makes the sewer valid.
                return Sewer.SewerType == SewNetEngine.Sewer.SewerTypes.ForceMain && !Sewer.ForceMainPropreties.UseStorageWell && !Sewer.IterateStartIL;
            }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // UpdateOutput receives the current result each time, so the error is shown or removed
            // as IsInvalid flips.
            if (args.PropertyName == nameof(IsInvalid))
            {
                UpdateOutput(IsInvalid, new VerificationOutput(
                    "Force main sewer without storage well may not have fixed invert level at start node."
                    , VerificationOutput.Level.Error, suggestion: "unfix the invert level at start node"));
            }
        }
    }
}
