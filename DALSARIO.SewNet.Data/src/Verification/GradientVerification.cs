/*
 * Checks one sewer against its design parameters and reports two errors. The first is a fixed
 * gradient outside the allowed inverse-gradient range. The second is a pipe whose start invert
 * level, end invert level and gradient are all fixed. Each check is a computed property whose
 * Delegator attributes list the Sewer and Param properties it reads. OnMyPropertyChanged matches
 * the changed property's name and passes that check's result, with its message, to UpdateOutput.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.Parameters;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// Gradient range and design freedom checking for a sewer
    /// </summary>
    public class GradientVerification : VerificationBase
    {
        private Sewer Sewer { get; }
        private Design Param { get; }

        public GradientVerification(Sewer sewer, Design param)
        {
            Sewer = sewer;
            Param = param;

            // Raised only after both properties are assigned, so anything reacting to these names
            // reads the new objects.
            RaisePropertyChanged(nameof(Sewer));
            RaisePropertyChanged(nameof(Param));
        }

        /// <summary>
        /// Only a fixed gradient is checked. The allowed band runs from MaxInverseGradient up to
        /// MinInverseGradient, so with 100 and 500 an inverse gradient of 50 or 600 is out of range
        /// and 300 is not.
        /// </summary>
        [Delegator(nameof(Sewer), nameof(Sewer.IterateGradient))]
        [Delegator(nameof(Sewer), nameof(Sewer.InverseGradient))]
        [Delegator(nameof(Param), nameof(Param.MinInverseGradient))]
        [Delegator(nameof(Param), nameof(Param.MaxInverseGradient))]
        private bool IsOutOfRange => !Sewer.IterateGradient && (Sewer.InverseGradient < Param.MaxInverseGradient || Sewer.InverseGradient > Param.MinInverseGradient);

        [Delegator(nameof(Sewer), nameof(Sewer.IterateGradient))]
        [Delegator(nameof(Sewer), nameof(Sewer.IterateStartIL))]
        [Delegator(nameof(Sewer), nameof(Sewer.IterateEndIL))]
        private bool IsValid
        {
            get
            {
                // At least one of start IL, end IL or gradient must be free for the design to have
                // room to solve.
                if (Sewer.IterateStartIL || Sewer.IterateEndIL || Sewer.IterateGradient) return true;
                return false;
            }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // The two checks are independent; each reacts only to its own property's change.
            if (args.PropertyName == nameof(IsOutOfRange))
                UpdateOutput(IsOutOfRange, new VerificationOutput("Gradient is out of range."
                    ,VerificationOutput.Level.Error, suggestion: $"make sure tha the gradient is within the range of parameter ({Param.MaxInverseGradient} and {Param.MinInverseGradient})"));

            if (args.PropertyName == nameof(IsValid))
                UpdateOutput(!IsValid, new VerificationOutput("Not enough freedom of design for Sewer "+Sewer.Mark
                    , VerificationOutput.Level.Error, suggestion: "Allow iterate for either Start IL, End IL or Gradient"));
        }
    }
}
