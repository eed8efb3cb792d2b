/*
 * Base for renumbering commands. Execute(object) first runs a verification check built from the
 * subclass's verifiers under a progress monitor. Only when that check completes with no errors
 * does the command hand itself to a fresh progress monitor, whose work is the abstract
 * Execute(CalculationContext) that subclasses fill with a renumber action. Verification errors are
 * gathered into one message box. A failure in the second stage is logged and its first inner
 * message is shown. NodeRenumberCommand is the node counterpart of EdgeRenumberCommand.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Verification;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Networks.Actions;
using DALSARIO.Networks.Data;
using DALSARIO.Utilities.Logs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALSARIO.Networks.Commands
{
    public abstract class RenumberCommand<P, N, E> : ProjectCommand<P>, IProgressMonitored where P : class, IProjectInstance
        where N : INode where E : class, IEdge<N>
    {
        protected readonly IActionManager _actionManager;
        private readonly MessageBoxService _msgSrv;
        private readonly Func<IProgress> _progressStatusFactory;
        private readonly ILogger _logger;
        protected abstract IEnumerable<IVerification> Verifiers { get; }

        public abstract void Execute(CalculationContext context);

        public RenumberCommand(ProjectState state, Func<IProgress> progressStatusFactory, MessageBoxService msgSrv, ILogger logger, IActionManager actionManager) : base(state)
        {
            _actionManager = actionManager;
            _msgSrv = msgSrv;
            _progressStatusFactory = progressStatusFactory;
            _logger = logger;
        }

        public override void Execute(object parameter)
        {
            var check = new VerificationCheck(Verifiers);
            // The continuation runs only when the check task ran to completion. If the check
            // faults or is cancelled, no renumbering starts and no message appears.
            _progressStatusFactory().Monitor(check).ContinueWith(t => {
                if (check.VerificationErrors.Any()) {
                    // Each error adds one "- message" line. For example, two errors give the
                    // header followed by two bulleted lines.
                    string message = "These errors need to be resolved before node renumbering:\n";
                    foreach (var v in check.VerificationErrors) {
                        message += "- ";
                        message += v.Message + Environment.NewLine;
                    }
                    _msgSrv.Show(message, "Unable to renumber nodes");
                    return;
                }
                // The factory is called again, so the renumbering stage gets its own progress
                // object instead of reusing the one that monitored the check.
                _progressStatusFactory().Monitor(this).OnFailed(e => {
                    _logger.Error("Renumbering.Commands", e);
                    // The cast expects the failure as an AggregateException. Only the first inner
                    // exception's message reaches the user, while the whole exception goes to the
                    // log.
                    _msgSrv.Show(((AggregateException)e).InnerExceptions.First().Message, "Unexpected error");
                });
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }
    }

    public abstract class NodeRenumberCommand<P, N, E> : RenumberCommand<P, N, E> where P : class, IProjectInstance
        where N : class, INode where E : class, IEdge<N>
    {
        protected abstract INetworkContainer<E, N> ProjectData { get; }

        public NodeRenumberCommand(ProjectState state, Func<IProgress> progressStatusFactory, 
            MessageBoxService msgSrv, ILogger logger, IActionManager actionManager) : base(state, progressStatusFactory, msgSrv, logger, actionManager) { }

        /// <summary>
        /// Unlike the base, this class requires N to be a class. The action is built fresh from
        /// ProjectData on each run.
        /// </summary>
        public override void Execute(CalculationContext context)
        {
            var renumberAction = new NodeRenumberAction<E, N>(ProjectData);
            _actionManager.ExecuteAction(renumberAction);
        }
    }
}
