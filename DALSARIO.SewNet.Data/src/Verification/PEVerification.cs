/*
 * Reports an Error for one sewer while its PE is below zero; the Delegator attribute ties
 * IsInvalidPE to the sewer's PE, and OnMyPropertyChanged passes the result to UpdateOutput.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.PE;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// The PE of a sewer may not be negative
    /// </summary>
    public class PEVerification : VerificationBase
    {
        private Sewer Sewer { get; }

        public PEVerification(Sewer sewer)
        {
            Sewer = sewer;
            RaisePropertyChanged(nameof(Sewer));
        }

        /// <summary>
        /// A PE of exactly zero is valid; only values below zero, such as -0.5, raise the error.
        /// </summary>
        [Delegator(nameof(Sewer), nameof(Sewer.PE))]
        private bool IsInvalidPE => Sewer.PE < 0;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsInvalidPE))
                UpdateOutput(IsInvalidPE, new VerificationOutput("PE may not be negative.", VerificationOutput.Level.Error
                    , suggestion: "Change PE value to positive value"));
        }

    }
}
