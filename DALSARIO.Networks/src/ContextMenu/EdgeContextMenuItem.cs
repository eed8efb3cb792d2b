/*
 * Context-menu entries that act on selected network edges. EdgeContextMenuItem provides the shared
 * parts: the item shows only while the project's input mode is an EdgeInputVMParent whose current
 * mode is an EdgeInputVM for the same edge and node types. Subclasses route their command to that
 * input mode (Offset, Extend, MapNode). EdgeOffsetItem accepts several edges, provided they can be
 * ordered into one chain. ShowLongSectionItem stands apart: it checks the input VM's availability
 * and selection, and leaves the action and enabling to subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.ContextMenu;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.ContextMenu
{
    public abstract class EdgeContextMenuItem<T, N> : IContextMenuItem where T : class, IEdge<N> where N : class, INode
    {
        protected EdgeContextMenuItem(ProjectState state, ObjectSelection selection)
        {
            State = state;
            Selection = selection;
        }

        public abstract ICommand Command { get; }
        public abstract string Label { get; }
        protected ProjectState State { get; }
        protected ObjectSelection Selection { get; }

        public IEnumerable<IContextMenuItem> Children {
            get { return null; }
        }

        public object ToolTip {
            get { return null; }
        }

        public bool IsEnabled {
            get { return true; }
        }

        public string IconKey => null;

        public virtual bool IsVisible {
            get {
                // Without a matching edge input mode, the commands below would have nothing to
                // call, so the item is hidden.
                if (InputMode == null)
                    return false;
                // The cast yields null when the selection is not an IEnumerable<T>, which hides
                // the item. Otherwise exactly one item must be selected.
                var selectedItems = Selection.Items as IEnumerable<T>;
                return selectedItems != null && selectedItems.CountEquals(1);
            }
        }

        public EdgeInputVM<T, N> InputMode {
            // Each cast gives null for a different input mode or current mode, and IsVisible
            // treats that null as hidden.
            get { return (State.InputVM.InputMode as EdgeInputVMParent<T, N>)?.CurrentMode as EdgeInputVM<T, N>; }
        }
    }

    public abstract class EdgeOffsetItem<T, N> : EdgeContextMenuItem<T, N> where T : class, IEdge<N>
        where N : class, INode
    {
        public EdgeOffsetItem(ProjectState state, ObjectSelection selection)
            : base(state, selection) { }

        public override bool IsVisible {
            // This replaces the single-item rule: any number of edges is accepted as long as
            // OrderedEntities can chain them.
            get { return InputMode != null && OrderedEntities != null; }
        }

        public override ICommand Command {
            get { return new SimpleCommand(() => { InputMode.Offset(OrderedEntities); }); }
        }

        /// <summary>
        /// Returns the selected edges ordered end to end along one path, or null when they cannot
        /// form one open or closed chain.
        /// </summary>
        private IEnumerable<T> OrderedEntities {
            get {
                var items = Selection.Items as IEnumerable<T>;
                if (items == null || !items.Any())
                    return null;

                var nodes = items.SelectMany(s => new[] { s.From, s.To });
                // Counts how often each node occurs as an edge end. For example, edges A-B and B-C
                // give A:1, B:2, C:1.
                var nodeCount = nodes.Distinct().ToDictionary(n => n, n => nodes.Count(nd => (nd == n)));
                // A node used more than twice is a branch, and more than two nodes used once means
                // more than two loose ends. Either case rejects the selection.
                if (nodeCount.Values.Any(c => c > 2) || nodeCount.Where(e => e.Value == 1).Count() > 2)
                    return null;

                // The walk starts at a loose end so that it follows the chain in order. In a
                // closed loop no count is 1, the default pair's Key is null, and the first edge's
                // From node is used instead.
                var start = nodeCount.Where(e => e.Value == 1).FirstOrDefault().Key ?? nodes.First();

                var toSort = items.ToList();
                var sorted = new List<T>();
                while (toSort.Any()) {
                    // No remaining edge touches the current node when the selection is two
                    // disconnected parts, which cannot form one chain.
                    var edge = toSort.FirstOrDefault(d => d.From == start || d.To == start);
                    if (edge == null)
                        return null;
                    toSort.Remove(edge);
                    sorted.Add(edge);
                    // The walk steps to the edge's other end, so edge direction does not matter.
                    // With A-B and C-B starting at A, it takes A-B, moves to B, takes C-B and ends
                    // at C.
                    start = edge.From == start ? edge.To : edge.From;
                }

                return sorted;
            }
        }
    }

    public abstract class ExtendEdgeItem<T, N> : EdgeContextMenuItem<T, N> where T : class, IEdge<N>
        where N : class, INode
    {
        public ExtendEdgeItem(ProjectState state, ObjectSelection selection)
            : base(state, selection) { }

        public override string Label {
            get { return "Change Length"; }
        }

        public override ICommand Command {
            get { return new SimpleCommand(() => { InputMode.Extend(); }); }
        }
    }

    public abstract class MapNodeItem<T, N> : EdgeContextMenuItem<T, N>
        where T : class, IEdge<N> where N : class, INode
    {
        protected MapNodeItem(ProjectState state, ObjectSelection selection)
            : base(state, selection) { }

        public override ICommand Command {
            get { return new SimpleCommand(() => { InputMode.MapNode(); }); }
        }
    }

    public abstract class ShowLongSectionItem<N, E, VM> : IContextMenuItem
        where N : class, INode where E : class, IEdge<N> where VM : EdgeInputVMParent<E, N>
    {
        protected abstract void ShowCutSectionMethod();

        protected ProjectState State { get; }

        protected ShowLongSectionItem(ProjectState projectState)
        {
            State = projectState;
        }

        /// <summary>
        /// This is null when no input VM exists or its mode is not of type VM.
        /// </summary>
        protected VM InputVM => State.InputVM?.InputMode as VM;

        public object ToolTip {
            get {
                // The tooltip only explains the disabled state. An enabled item shows none.
                if (!IsEnabled)
                    return "Show Long. Section disabled if result not available";

                return null;
            }
        }

        public string Label => "Show Long. Section";

        public string IconKey => null;

        /// <summary>
        /// Visibility needs an input mode of type VM that reports IsAvailable and has a non-null
        /// selection list. Being visible does not make the item enabled; subclasses decide that.
        /// </summary>
        public bool IsVisible => InputVM != null && InputVM.IsAvailable && InputVM.Selection.SelectedItems != null;

        public ICommand Command => new SimpleCommand(ShowCutSectionMethod);

        public IEnumerable<IContextMenuItem> Children => null;

        public abstract bool IsEnabled { get; }
    }
}
