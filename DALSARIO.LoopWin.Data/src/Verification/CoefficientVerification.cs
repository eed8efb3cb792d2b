/*
 * Flags a pipe whose friction coefficient for the active headloss formula is zero or negative, and
 * reports one error pointing at that pipe. HasInvalidCoefficient chooses the Darcy-Weisbach or
 * Hazen-Williams check from the analysis parameters' HeadlossFormula. The change handler rebuilds
 * the output list each time a notification for that flag arrives.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.LoopWin.Data.Verification
{
    using Analysis = DALSARIO.LoopWin.Data.Parameters.Analysis;

    public class CoefficientVerification : VerificationBase
    {
        private IEntityDisplayFactory<Pipe> displayFac;

        private Pipe Pipe { get; }
        private Analysis Param { get; }

        public CoefficientVerification(Pipe pipe,Analysis param, IEntityDisplayFactory<Pipe> displayFac)
        {
            this.displayFac = displayFac;
            Pipe = pipe;
            Param = param;
            RaisePropertyChanged(nameof(Pipe));
            RaisePropertyChanged(nameof(Param));
        }

        /// <summary>
        /// Zero counts as invalid, as do negatives: HWC = 0 gives true, and HWC = 0.1 gives false.
        /// </summary>
        [Delegator(nameof(Pipe), nameof(Pipe.PipeType), nameof(PipeType.HWC))]
        private bool InvalidHWC => Pipe.PipeType.HWC <= 0;

        [Delegator(nameof(Pipe), nameof(Pipe.PipeType), nameof(PipeType.DWC))]
        private bool InvalidDWC => Pipe.PipeType.DWC <= 0;


        /// <summary>
        /// Only DarcyWeisbach selects the DWC check. Every other formula value falls back to the
        /// HWC check.
        /// </summary>
        [Delegator(nameof(InvalidHWC))]
        [Delegator(nameof(InvalidDWC))]
        [Delegator(nameof(Param), nameof(Param.HeadlossFormula))]
        private bool HasInvalidCoefficient => Param.HeadlossFormula == HeadlossFormula.DarcyWeisbach ? InvalidDWC : InvalidHWC;

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if(args.PropertyName == nameof(HasInvalidCoefficient))
            {
                // Outputs are cleared first so the list holds at most one error, and it becomes
                // empty once the coefficient is valid again.
                this.ClearOutputs();
                if (HasInvalidCoefficient)
                {
                    
                    // The label uses the same formula test as HasInvalidCoefficient, so the
                    // message names the coefficient that was actually checked.
                    var type = Param.HeadlossFormula == HeadlossFormula.DarcyWeisbach ? "Darcy-Weisbach" : "Hazen-Williams";
                    this.AddOutput(new VerificationOutput("Invalid " +type+" coefficient: must be greater than 0.", VerificationOutput.Level.Error,
                                   displayFac.Create(Pipe), "set the " +type+" coefficient to be greater than 0"));
                }
            }
        }

    }
}
