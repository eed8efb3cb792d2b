/*
 * Edge variant of the renumber command. Verification, progress monitoring and error reporting come
 * from RenumberCommand. This override only builds an EdgeRenumberAction over the subclass's
 * network container and runs it through the shared action manager.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Networks.Actions;
using DALSARIO.Networks.Data;
using DALSARIO.Utilities.Logs;
using System;

namespace DALSARIO.Networks.Commands
{
    public abstract class EdgeRenumberCommand<P, N, E> : RenumberCommand<P, N, E> where P : class, IProjectInstance
        where N : class, INode where E : class, IEdge<N>
    {
        protected abstract INetworkContainer<E, N> ProjectData { get; }

        public EdgeRenumberCommand(ProjectState state, Func<IProgress> progressStatusFactory, 
            MessageBoxService msgSrv, ILogger logger, IActionManager actionManager) : base(state, progressStatusFactory, msgSrv, logger, actionManager) { }

        public override void Execute(CalculationContext context)
        {
            var renumberAction = new EdgeRenumberAction<E, N>(ProjectData);
            _actionManager.ExecuteAction(renumberAction);
        }
    }
}
