/*
 * Checks a pump's settings. A constant-power pump with power of 0 or less is an error, and a
 * curve-type pump with an empty curve is an error. The Delegator attributes recompute both flags
 * when the pump's Type, Power or Curve changes. OnMyPropertyChanged passes each flag, together
 * with its output, to UpdateOutput.
 */
using System.ComponentModel;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.Entities.Pipes;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class PumpVerification : VerificationBase
    {
        private readonly IEntityDisplay _display;
        public PumpVerification(Pipe pipe, IEntityDisplay display)
        {
            _display = display;
            Pipe = pipe;
            // Raising Pipe and Pump here makes the dependent flags evaluate for the initial state.
            RaisePropertyChanged(nameof(Pipe));
            RaisePropertyChanged(nameof(Pump));
        }

        /// <summary>
        /// The direct cast throws if the category is not a Pump. PipeCategoryVerification only
        /// creates this check when Category is a Pump.
        /// </summary>
        private Pump Pump => (Pump)Pipe?.Category;

        private Pipe Pipe { get; }

        [Delegator(nameof(Pump), nameof(Pump.Type))]
        [Delegator(nameof(Pump), nameof(Pump.Power))]
        private bool IsMissingPower => Pump.Type == PumpType.ConstantPower && Pump.Power <= 0;

        [Delegator(nameof(Pump), nameof(Pump.Type))]
        [Delegator(nameof(Pump), nameof(Pump.Curve))]
        private bool IsEmptyCurve => Pump.Type == PumpType.Curve && !Pump.Curve.Any();

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(IsMissingPower))
                UpdateOutput(IsMissingPower,
                    new VerificationOutput("Power provided by constant power pump must be greater than 0.",
                        VerificationOutput.Level.Error, _display, ""));
            if (args.PropertyName == nameof(IsEmptyCurve))
                UpdateOutput(IsEmptyCurve,
                    new VerificationOutput("Pump curve is empty.", VerificationOutput.Level.Error, _display,
                        "go to spread input, click on the pump curve option to define pump curve"));
        }
    }
}
