/*
 * Context-menu item for edges whose command calls InputMode.Break(); each read of Command builds a
 * new SimpleCommand.
 */
using System.Windows.Input;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;

namespace DALSARIO.Networks.ContextMenu
{
    public abstract class BreakEdgeItem<T, N> : EdgeContextMenuItem<T, N>
        where T : class, IEdge<N>
        where N : class, INode
    {
        protected BreakEdgeItem(ProjectState state, ObjectSelection selection)
            : base(state, selection)
        {
        }

        public override ICommand Command => new SimpleCommand(() => InputMode.Break());
    }
}
