/*
 * Selection tool for nodes: a click on empty space starts continuous node placement, and a click
 * on a node that is already selected starts moving that node. Both use six times the input's
 * PixelSize as tolerance.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;
using System.Windows.Input;

namespace DALSARIO.Networks.InputTools
{
    public class NodeInputTool<N, E> : SelectionInputTool<N, NodeInputVM<N, E>>
        where N : class, INode
        where E : class, IEdge<N>
    {
        public NodeInputTool(NodeInputVM<N, E> vm) : base(vm)
        {
        }

        protected override double Tolerance => InputProvider.PixelSize * 6;
        protected override ICommand Delete => ViewModel.Delete;

        protected override void OnNothingClick(PointD location)
        {
            base.OnNothingClick(location);

            DoAction(new NodeInputAction(ViewModel, InputProvider, Tolerance));
        }

        protected override bool OnSelectedEntityClick(N entity, PointD location)
        {
            DoAction(new NodeMoveAction<N, E>(entity, ViewModel, InputProvider));

            return true;
        }
    }
}
