/*
 * Runs a project analysis on a started task under a progress monitor. First it checks the
 * verification messages the subclass supplies: errors abort, and warnings ask the user whether to
 * stop. Then it creates the subclass's analysis run, verifies it and analyses it. RunAnalysis
 * wraps both abstract methods in a MonitoredAnalysis and hands it to a fresh progress object from
 * the factory. It reports any failure in a message box, with a separate caption for
 * VerificationFailure.
 */
using System;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using System.Linq;
using System.Threading.Tasks;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    /// <summary>
    /// Evaluation VM base class for verifying input and running analysis in DALSARIO.MiTS VM.
    /// </summary>
    public abstract class AnalysisVMBase : IAnalysisVM
    {
        private readonly MessageBoxService _msgBox;
        /// <summary>
        /// A factory rather than one instance, so each RunAnalysis call gets its own progress
        /// object.
        /// </summary>
        private readonly Func<IProgress> _progress;
        private readonly IDialogService _diagSrv;

        /// <summary>
        /// Called inside the monitored work, only after the input checks pass, not when RunAnalysis
        /// is called.
        /// </summary>
        protected abstract IAnalysisRun InitiateAnalysis(IProjectInstance prj);
        
        /// <summary>
        /// Called once per run, on the started task. MonitoredAnalysis enumerates the result up to
        /// four times, so it should yield the same items each time.
        /// </summary>
        protected abstract IEnumerable<IVerificationOutput> GetVerifications(IProjectInstance prj);

        protected AnalysisVMBase(MessageBoxService svc, IDialogService diagSrv, Func<IProgress> progress)
        {
            _msgBox = svc;
            _diagSrv = diagSrv;
            _progress = progress;
        }

        public void RunAnalysis(IProjectInstance prj)
        {
            // RunAnalysis returns at once and does not wait for this task or for the analysis.
            Task.Factory.StartNew(() =>
                {
                    IProgress progressVM = _progress();
                    progressVM.Monitor(new MonitoredAnalysis(() => InitiateAnalysis(prj), _diagSrv, GetVerifications(prj)))
                        .ContinueWith(t =>
                        {
                            // OnlyOnFaulted guarantees t.Exception is set. Its first inner
                            // exception picks the caption: VerificationFailure is shown as a
                            // verification failure, and anything else as unexpected.
                            Exception ex = t.Exception.InnerException;

                            if (ex is VerificationFailure)
                            {
                                _msgBox.Show(ex.Message, "Verification Failure");
                            }
                            else
                            {
                                _msgBox.Show(ex.Message, "Unexpected error");
                            }
                        }, TaskContinuationOptions.OnlyOnFaulted);
                }
            );
        }

        #region Nested Types:Monitored Analysis and Errors

        private class MonitoredAnalysis : IProgressMonitored
        {
            private readonly Func<IAnalysisRun> _analysisConstructor;
            private readonly IEnumerable<IVerificationOutput> _verification;
            private readonly IDialogService _diagSrv;

            public MonitoredAnalysis(Func<IAnalysisRun> analysisConstructor, IDialogService diagSrv,
                IEnumerable<IVerificationOutput> verification)
            {
                _analysisConstructor = analysisConstructor;
                _verification = verification;
                _diagSrv = diagSrv;
            }

            /// <summary>
            /// The input checks run before the analysis object is constructed, so a rejected run
            /// never creates it.
            /// </summary>
            public void Execute(CalculationContext context)
            {
                context.Description = "Verifying input . . .";

                // Any error-level message aborts before the user is asked anything. All error
                // messages are joined one per line with a "- " prefix, so errors A and B give "-
                // A\n- B".
                if (_verification.Any(o => o.Type == VerificationOutput.Level.Error))
                {
                    throw new VerificationFailure(string.Join("\n",
                        _verification.Where(o => o.Type == VerificationOutput.Level.Error).Select(o => "- " + o.Message)));
                }

                if (_verification.Any(o => o.Type == VerificationOutput.Level.Warning))
                {
                    // Warning lines use the same "- " format and become the dialog body and, if
                    // the user cancels, the exception message.
                    string failureWarning = string.Join("\n",
                        _verification.Where(o => o.Type == VerificationOutput.Level.Warning)
                            .Select(o => "- " + o.Message));

                    string failAnyway = "There are several warning(s): \n";
                    failAnyway += "\n";
                    failAnyway += failureWarning;
                    failAnyway += "\n\n Do you want to cancel running? ";
                        
                    ConfirmationDialogVM warning =  ConfirmationDialogVM.CreateYesNoDialog();

                    warning.Content = failAnyway;
                    var yesNoRes = _diagSrv.ShowDialog(warning);
                    // The question asks whether to cancel, so Yes (true) or a dismissed dialog
                    // (null) stops the run; only No continues.
                    if (yesNoRes == null || yesNoRes== true)
                    {
                        throw new VerificationFailure(failureWarning);

                    }
                }


                IAnalysisRun analysis = _analysisConstructor();

                // A second check, done by the analysis itself. A failed result aborts with its
                // status description before Analyse runs.
                IVerificationResult verification = analysis.Verify(context);

                if (!verification.IsSuccess)
                {
                    throw new VerificationFailure(verification.StatusDescription);
                }

                context.Description = "Analysing . . .";

                analysis.Analyse(context);
            }
        }

        #endregion
    }
    
    /// <summary>
    /// Marks expected input-check failures so RunAnalysis can report them apart from unexpected
    /// errors.
    /// </summary>
    public class VerificationFailure : Exception
    {
        public VerificationFailure(string message) : base(message)
        {
        }
    }
}
