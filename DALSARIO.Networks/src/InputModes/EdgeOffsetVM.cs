/*
 * Provides two input-mode view models for a pipe network: offsetting existing edges and placing
 * and editing nodes. EdgeOffsetVM takes the offset distance either from a typed value or from the
 * cursor's distance to the nearest segment of the chosen edges. It then builds the offset shapes
 * and adds them as new edges through its EdgeInputVM, asking first whether to keep the originals.
 * NodeInputVM wraps every project node in a square hit-test object sized from its mark text. Its
 * selection, placement, deletion, ground-level adjustment and moves all go through the action
 * manager.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.InputModes;
using DALSARIO.MiTS.Common.Data.InputModes.EntityDetection;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace DALSARIO.Networks.InputModes
{
    public class EdgeOffsetVM<E, N> : ObservableObject where E : class, IEdge<N> where N : class, INode
    {
        /// <summary>
        /// Supplies the offset text box, the dialog service and the AddEdge and RemoveEdges
        /// operations used by DoOffset.
        /// </summary>
        private readonly EdgeInputVM<E, N> _vm;

        public IEnumerable<E> Drains { get; }
        public OffsetTextBoxVM TextBox => _vm.TextBox;

        public PointD Position { get => Get<PointD>(); set => Set(value); }

        #region Offset

        public EdgeOffsetVM(IEnumerable<E> drains, EdgeInputVM<E,N> vm)
        {
            // An empty set is rejected because OffsetDistance takes First() over the drains'
            // segments and would have nothing to pick.
            if (!drains.Any()) throw new ArgumentException();
            Drains = drains;
            _vm = vm;
        }

        #region 
        /// <summary>
        /// While null, OffsetDistance follows the cursor Position; a typed value overrides it.
        /// </summary>
        public double? CustomDistance { get => Get<double?>(); set => Set(value); }

        [Delegator(nameof(CustomDistance))]
        [Delegator(nameof(Position))]

        public double OffsetDistance
        {
            get
            {
                if (CustomDistance.HasValue) return CustomDistance.Value;
                else
                {

                    // Splits every drain into consecutive segments, so points p0, p1, p2 give
                    // (p0,p1) and (p1,p2), then keeps the segment nearest to Position across all
                    // drains.
                    LineD dMiniLabLine = Drains
                         .SelectMany(d => d.Points.Pairwise((p1, p2) => new LineD(p1, p2)))
                        .OrderBy(l => l.DistToLineSegment(Position)).First();

                    // The returned distance is measured from Position to the chosen segment by
                    // PendDistToLine.
                    return dMiniLabLine.PendDistToLine(Position);
                }
            }
        }

        #endregion

       
        /// <summary>
        /// Compares the magnitude, so a distance of -3 allows an offset while 0.8 or -0.5 do not.
        /// </summary>
        public bool CanOffset => Math.Abs(OffsetDistance) > 1;

        /// <summary>
        /// Returns one point list per drain in Drains order; when no offset is possible the drains'
        /// own 3D shapes are returned unchanged.
        /// </summary>
        public List<List<Point3D>> GetOffsetShapes()
        {
            if (!CanOffset)
            {
                return Drains.Select((d) => d.Shape3D.ToList()).ToList();
            }

            LineOffsetHelper helper = new LineOffsetHelper();
            // Each group produced by the helper becomes a list of its points' positions.
            var output = helper.Offset(Drains.Select(d => d.Shape3D.ToList()).ToList(), OffsetDistance)
                .Select(g => g.Select(p => p.Position).ToList()).ToList();
            return output;
        }

        public void DoOffset(double tolerance)
        {
            ConfirmationDialogVM dialog = ConfirmationDialogVM.CreateYesNoDialog();

            dialog.Title = "Do you want to retain the old entities?";
            dialog.Content = "Yes to retain the old entities, no to delete";

            // The dialog has three outcomes: null cancels the whole offset, true keeps the old
            // edges, false deletes them.
            var result = _vm.DiagService.ShowDialog(dialog);
            if (result == null) return;

            // Zip pairs the shapes with the drains by position and stops at the shorter sequence.
            foreach (var (list, drain) in GetOffsetShapes().Zip(Drains))
            {
                // Shapes with fewer than two points cannot form an edge and are skipped. A
                // four-point shape gives the first point, two intermediate points and the last
                // point; a two-point shape has no intermediate points.
                if (list.Count > 1)
                {
                    var first = list.First();
                    var last = list.Last();
                    var inter = list.Skip(1).Take(list.Count - 2).ToList();
                    _vm.AddEdge((PointD)first, inter.Select(interPt => (PointD)interPt).ToList(), (PointD)last, tolerance);
                }
            }

            // The originals are removed only after every new edge has been added, and only when
            // the user answered No.
            if (!result.Value) _vm.RemoveEdges(Drains);
        }

        #endregion


        /// <summary>
        /// Pairs a segment with the drain it came from and a removal flag.
        /// </summary>
        private class OffsetLine
        {
            public LineD Line { get; set; }

            public E RefDrain { get; }

            public bool Remove { get; set; }

            public OffsetLine(E drain, LineD line)
            {
                RefDrain = drain;
                Line = line;
            }
        }
    }


    public abstract class NodeInputVM<N, E> : ObservableObject, IInputSelectionVM<N>, DALSARIO.MiTS.Common.VM.Tabs.IInputMode, IScaleVM, INodeInputVM
        where N : class, INode where E : class, IEdge<N>
    {

        private readonly INetworkContainer<E, N> _project;
        private readonly IActionManager _actionManager;
        private readonly Layers _layers;

        public OffsetTextBoxVM TextBox { get; }

        /// <summary>
        /// Creates blank nodes that InitNodeAction fills with a mark and position.
        /// </summary>
        private readonly Func<N> _constructor;
        private readonly Func<IObservableList<N>, NodeInputVM<N,E>, object> _spreadVM;
        protected readonly EdgeDetection<E> PipeDetection;
        private readonly PolygonEntityDetection<SquareNodeObject<N>> _nodeDetection; 
        /// <summary>
        /// Holds one SquareNodeObject per project node, built by em; _nodeDetection hit-tests these
        /// objects rather than the nodes themselves.
        /// </summary>
        private readonly IReadOnlyObservableCollectionMapping<SquareNodeObject<N>> _nodeMapping;
        private readonly IDialogService _dialogService;


        public IEnumerable<N> GetEntities(PolygonD polygonD, bool partial)
        {
            return _nodeDetection.GetEntities(polygonD, partial).Select(o => o.Node);
        }
        protected abstract IAction CreateDeleteNodesAction(IEnumerable<N> nodes);
        protected abstract DALSARIO.Networks.Actions.AddNodeAction<E, N> CreateAddNodeAction(N nodes, double tolerance, PrefixedNumericMarkGenerator drainMarkGenerator);

        ISelection DALSARIO.MiTS.Common.VM.Tabs.IInputMode.Selection => Selection.Selection;

        protected NodeInputVM(
            INetworkContainer<E, N> project, ISelection<N> selection, IActionManager actionManager, Func<N> constructor,
            Func<IObservableList<N>, NodeInputVM<N, E>, object> spreadVM, EdgeDetection<E> drainDetection, IDialogService dialogService, 
            OffsetTextBoxVM textBox, Layers layers)
        {
            TextBox = textBox;
            _project = project;
            _actionManager = actionManager;
            _layers = layers;
            _dialogService = dialogService;
            Selection = new SelectionVM<N>(selection, project.NetworkNodes);
            RaisePropertyChanged(nameof(Selection));
            _constructor = constructor;
            _spreadVM = spreadVM;
            PipeDetection = drainDetection;
            
            _nodeMapping = ObservableCollectionMapping.Create(project.NetworkNodes, n => em(n));

            _nodeDetection = new PolygonEntityDetection<SquareNodeObject<N>>(ObservableCollectionWrapper.Wrap(_nodeMapping.Collection));
        }

        /// <summary>
        /// The spread view model is rebuilt on every read.
        /// </summary>
        public object SpreadVM => _spreadVM(_project.NetworkNodes, this);

        public bool IsAvailable => true;

        public MouseSelectOption SelectOption { get => Get<MouseSelectOption>(); set => Set(value); }

        /// <summary>
        /// The rectangle's size comes from the text properties of the node's mark layer, so nodes
        /// with larger mark text get larger hit areas.
        /// </summary>
        public RectangleD GetProfile(N node)
        {
            var setting = new TextBasedNodeSize(_layers.NodeLayers(node).Mark.TextProperties);
            return setting.GetRectOuterProfile(node);
        }


        public IEnumerable<E> GetNeighbouringEdges(N node)
            => _project.NetworkEdges.Where(d => d.From == node || d.To == node);


        public N EntityAt(PointD point, double tolerance)
            => _nodeDetection.EntityAt(point, tolerance)?.Node;

        public SelectionVM<N> Selection { get; }

        public N AddNodeEx(PointD point, double tolerance)
        {
            // The occupancy test uses zero tolerance, so a node is refused only when a node's
            // profile contains the point; the method then returns null.
            var entity = EntityAt(point, 0);
            if (entity != null) return default;
            // Both generators are seeded with every mark already in use, so a new node or edge
            // never reuses an existing mark.
            var nodeGenerator = new PrefixedNumericMarkGenerator(_project.ActiveNetwork.NodePrefix) {UsedMarks = new HashSet<string>(_project.NetworkNodes.Select(n => n.Mark))};
            var edgeGenerator = new PrefixedNumericMarkGenerator(_project.ActiveNetwork.EdgePrefix) { UsedMarks = new HashSet<string>(_project.NetworkEdges.Select(n => n.Mark)) };

            var action = InitNodeAction(point, nodeGenerator, edgeGenerator, tolerance);
            _actionManager.ExecuteAction(action);
            // Returns the node created by the executed action.
            return action.Entity;
        }

        /// <summary>
        /// True only when AddNodeEx actually placed a node.
        /// </summary>
        public bool AddNode(PointD point, double tolerance)
        {
            return AddNodeEx(point, tolerance) != null;
        }

        /// <summary>
        /// A new command is created on each read; it is enabled only while IsEntitySelected is
        /// true.
        /// </summary>
        public ICommand Delete
            => new ObservingConditionalCommand(this, nameof(IsEntitySelected), DoDelete);

        [Delegator(nameof(Selection), nameof(Selection), nameof(Selection.Selection.Items))]
        private bool IsEntitySelected
        {
            get
            {
                // Each step of the chain is null-checked, so a missing selection counts as nothing
                // selected.
                var items = Selection?.Selection?.Items;
                return items != null && items.Any();
            }
        }

        public ICommand Adjustments
            => new ObservingConditionalCommand(this, nameof(IsEntitySelected), DoAdjustment);

        private void DoAdjustment()
        {
            ElevationLevelAdjustmentDialogVM dialog = new ElevationLevelAdjustmentDialogVM(
                "Node Ground Level Adjustment", "Adjusting the ground level by: ", 0);
            var result = _dialogService.ShowDialog(dialog);
            // Only an explicit true applies the change; a cancelled or closed dialog leaves the
            // nodes untouched. The entered value is divided by 1000 before use, so 250 becomes
            // 0.25.
            if (result == true)
            {
                _actionManager.ExecuteAction(new Actions.GLUpdateAction<E, N>(_project, Selection.SelectedItems, dialog.Adjustments / 1000d));
            }
        }

        private void DoDelete()
        {
            var nodes = Selection.Selection.Items;
            // The concrete subclass decides how the selected nodes and their related entities are
            // removed.
            IAction action = CreateDeleteNodesAction(nodes);

            _actionManager.ExecuteAction(action);
        }


        /// <summary>
        /// Builds the node and its action but does not execute it; AddNodeEx runs it. The edge mark
        /// generator is passed through for marks the action needs.
        /// </summary>
        public DALSARIO.Networks.Actions.AddNodeAction<E, N> InitNodeAction(PointD point, PrefixedNumericMarkGenerator markGenerator, PrefixedNumericMarkGenerator drainMarkGenerator, double tolerance)
        {
            N node = _constructor();
            node.Mark = markGenerator.Generate();
            node.Position = point;
            return  CreateAddNodeAction(node, tolerance, drainMarkGenerator);
           
        }

        public void MoveNode(N node, PointD position)
        {
            // All actions yielded by DoMove are wrapped in one batch with the node monitor and
            // executed as a single action.
            var action = new DALSARIO.MiTS.Common.VM.Actions.BatchUpdateMonitorAction<N>(
                _project.NodeMonitor, DoMove(node, position).ToList());
            _actionManager.ExecuteAction(action);
        }

        /// <summary>
        /// This method can be used to create actions to update edges by exploiting actions out of the box
        /// </summary>
        protected virtual IEnumerable<IAction> DoMove(N node, PointD position)
        {
            // The base only changes Position; overrides can yield further actions, which then run
            // in the same batch.
            yield return new Library.ActionsManager.Actions.SetPropertyAction(node, nameof(node.Position), position);
        }

        public IEnumerable<N> GetEntities(RectangleD region, bool @partial)
            => _nodeDetection.GetEntities(region, partial).Select(o => o.Node);

        public DrawingScale Scale => DrawingScale.Identity;

        public ILayer NodeLayer(N node) => _layers.NodeLayers(node).Node;
        public ILayer DrainLayer => _layers.Drain;

        /// <summary>
        /// The profile callback and the text-property lookup are evaluated per node through the
        /// current layer mapping.
        /// </summary>
        private SquareNodeObject<N> em(N n)
            => new SquareNodeObject<N>(n, GetProfile, node => _layers.NodeLayers(node).Mark.TextProperties);

        public class NodeLayers
        {
            public ILayer Node { get; }

            public ILayer Mark { get; }

            public NodeLayers(ILayer node, ILayer mark)
            {
                Node = node;
                Mark = mark;
            }
        }

        /// <summary>
        /// Resolves the drain layer and, for each node, its node and mark layers.
        /// </summary>
        protected class Layers
        {
            public ILayer Drain { get; }
            public Func<N, NodeLayers> NodeLayers { get; }

            public Layers(ILayer drain, Func<N, NodeLayers> nodeLayers)
            {
                this.NodeLayers = nodeLayers;
                Drain = drain;
            }


        }

    }
}
