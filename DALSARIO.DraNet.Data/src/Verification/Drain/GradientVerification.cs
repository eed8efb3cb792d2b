/*
 * Checks one drain's gradient in two independent ways. The first asks whether the design has any
 * freedom at all, and the second asks whether a fixed gradient lies within the limits of its drain
 * type. Each condition is re-evaluated when its own change notification arrives, and each one
 * toggles its own error output.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.MiTS.Common.Data.Verification;
using System;
using System.ComponentModel;

namespace DALSARIO.DraNet.Data.Verification.Drain
{
    public class GradientVerification : VerificationBase
    {
        private Data.Drain Drain { get; }

        public GradientVerification(Data.Drain drain)
        {
            Drain = drain;
            RaisePropertyChanged(nameof(Drain));
        }

        [Delegator(nameof(Drain), nameof(Data.Drain.IterateGradient))]
        [Delegator(nameof(Drain), nameof(Data.Drain.IterateStartIL))]
        [Delegator(nameof(Drain), nameof(Data.Drain.IterateEndIL))]
        [Delegator(nameof(Drain), nameof(Data.Drain.Constraint), nameof(Data.Drain.Constraint.CascadingConstraint), nameof(Data.Drain.Constraint.CascadingConstraint.CascadingDrainOption))]
        private bool IsValid
        {
            // The design has enough freedom if any of the three iterate flags is set or the
            // cascading option is anything but DontApply. It is invalid only when all four say no.
            get
            {
                if (Drain.IterateStartIL || Drain.IterateEndIL || Drain.IterateGradient)
                    return true;
                if (Drain.Constraint.CascadingConstraint.CascadingDrainOption != CascadingDrainEnum.DontApply)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Compared as inverse gradients rounded to three decimals, so it passes when MaxGradient ≤
        /// value ≤ MinGradient. With limits 20 and 500, 19.9996 rounds to 20.000 and passes, while
        /// 19.99 fails. An iterated gradient is never flagged.
        /// </summary>
        [Delegator(nameof(Drain), nameof(Data.Drain.IterateGradient))]
        [Delegator(nameof(Drain), nameof(Data.Drain.InverseGradient))]
        [Delegator(nameof(Drain), nameof(Data.Drain.DrainType), nameof(DrainType.MaxGradient))]
        [Delegator(nameof(Drain), nameof(Data.Drain.DrainType), nameof(DrainType.MinGradient))]
        private bool IsOutOfRange =>
            !Drain.IterateGradient && ((Math.Round(Drain.InverseGradient, 3) < Drain.DrainType.MaxGradient) || (Math.Round(Drain.InverseGradient, 3) > Drain.DrainType.MinGradient));

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(IsOutOfRange))
            {
                // The suggestion text takes the drain type's limits at the moment of the
                // notification.
                UpdateOutput(
                    IsOutOfRange,
                    new VerificationOutput(
                          $"Gradient is out of range.",
                          VerificationOutput.Level.Error,
                      suggestion: $"Set the gradient value to be between {Drain.DrainType.MaxGradient} and {Drain.DrainType.MinGradient}, as defined in the parameter"
                  )
                );
            }

            if (args.PropertyName == nameof(IsValid))
            {
                // Negated because IsValid is true in the acceptable case.
                UpdateOutput(
                    !IsValid,
                    new VerificationOutput(
                          $"Not enough freedom of design for Drain {Drain.Mark}",
                          VerificationOutput.Level.Error,
                      suggestion: $"Allow iterate for either Start IL, End IL or Gradient"
                  )
                );
            }
        }
    }
}
