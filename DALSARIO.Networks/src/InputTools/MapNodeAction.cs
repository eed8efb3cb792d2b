/*
 * Connects an edge to an existing node chosen by clicking. Each mouse move sets Node to whatever
 * the node view model finds within 0.01 of the cursor, and a click counts only while Node is set.
 * After such a click, the edge view model's MapNode gets the edge, that node and the tolerance.
 */
using System.ComponentModel;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;

namespace DALSARIO.Networks.InputTools
{
    public class MapNodeAction<E, N> : BaseInputAction
        where E : class, IEdge<N>
        where N : class, INode
    {
        private readonly EdgeInputVM<E, N> _viewModel;
        private readonly NodeInputVM<N, E> _nodeVm;
        private readonly double _tolerance;

        public E Drain { get; }
        public N Node { get => Get<N>(); set => Set(value); }

        public MapNodeAction(EdgeInputVM<E, N> project, NodeInputVM<N, E> nodeVm, E drain, IUserInputProvider inputProvider, double tolerance)
            : base(inputProvider)
        {
            _viewModel = project;
            _nodeVm = nodeVm;
            _tolerance = tolerance;
            Drain = drain;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(MousePosition))
            {
                Node = _nodeVm.EntityAt(MousePosition, 0.01);
            }
        }

        public override void Execute()
        {
            while (true)
            {
                var point = InputProvider.GetPoint();

                if (point == null)
                {
                    // Cancelling ends the action without mapping; clicks away from any node are
                    // ignored and the prompt repeats.
                    return;
                }

                if (point != null && Node != null)
                {
                    break;
                }
            }

            _viewModel.MapNode(Drain, Node, _tolerance);
        }
    }
}
