/*
 * Menu command that asks the user, through a dialog, whether edges should follow ground level or
 * invert level. It then runs a ReverseEdgesAction over the container's edge collection through the
 * action manager and reports completion in a message box. Subclasses supply the network container
 * through ProjectData.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.Networks.Actions;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Dialogs;
using System;

namespace DALSARIO.Networks.Commands
{
    public abstract class EdgeRedirectionCommand<P, N, E> : ProjectCommand<P> where P : class, IProjectInstance where N : class, INode
        where E : class, IEdge<N>
    {
        protected readonly IActionManager _actionManager;
        private readonly MessageBoxService _msgSrv;
        private readonly IDialogService _diagSrv;

        protected abstract INetworkContainer<E, N> ProjectData { get; }

        public EdgeRedirectionCommand(ProjectState state, IActionManager actionManager, MessageBoxService msgSrv, IDialogService diagSrv)
            : base(state)
        {
            _actionManager = actionManager;
            _msgSrv = msgSrv;
            _diagSrv = diagSrv;
        }

        public override object ToolTip {
            get => "Change the direction of the Edge to follow Ground Level/Invert Level";
        }

        public override void Execute(object parameter)
        {
            var edgeDialog = new EdgeReorientDialogVM();
            bool? dialogResult = _diagSrv.ShowDialog(edgeDialog);

            // A null dialog result counts as false, so nothing runs and no message is shown.
            if (dialogResult.GetValueOrDefault())
            {
                // The lambda reads the dialog's choice on every call. With FollowGL it returns the
                // From node's ground level when start is true and the To node's otherwise. With
                // the other choice it returns the edge's start or end invert level.
                Func<E, bool, double> calculation = (edge, start) => (edgeDialog.EdgeReorientation == EdgeReorientationEnum.FollowGL)? 
                    (start? edge.From.GroundLevel : edge.To.GroundLevel) :(start? edge.StartInvertLevel : edge.EndInvertLevel);

                // The action receives the lambda instead of fixed values, so it can ask for the
                // level of any edge end it visits.
                var action = new ReverseEdgesAction<E, N>(ProjectData.NetworkMonitor, ProjectData.NetworkEdges, calculation);

                _actionManager.ExecuteAction(action);

                _msgSrv.Show("Edge reorientation done", "");
            }
        }
    }
}
