/*
 * View-model for editing the edges of a network. Add, map-node, delete and adjustment requests are
 * turned into actions that run through the action manager, most of them wrapped in a
 * BatchUpdateMonitorAction on the project's NetworkMonitor. Hit-testing, region queries, scale and
 * selection option are delegated to Parent, and node lookup and creation go through Parent.NodeVM.
 * Offset, Extend, MapNode and Break only raise events, so some subscriber has to run those modes.
 * When the input limit asks for long edges to be broken, one drawn polyline becomes several edges
 * that share the nodes created between them.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.InputModes;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Actions;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Dialogs;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace DALSARIO.Networks.InputModes
{
	/// <typeparam name="T">IEdge</typeparam>
	/// <typeparam name="N">INode</typeparam>
	public class EdgeInputVM<T, N> : ObservableObject, IInputSelectionVM<T>, IInputMode, IScaleVM, IEdgeInputVM
		where T : class, IEdge<N>
		where N : class, INode
	{
		private readonly INetworkContainer<T, N> _project;
		private readonly IActionManager _actionManager;
		private readonly MessageBoxService _msgBoxSvc;
		private readonly IInputLimit _limit;
		private readonly IEdgeFactory<T, N> _factory;
		/// <summary>
		/// Read from Parent on every access. Parent is assigned last in the constructor and nothing
		/// there touches this property, so any code that uses it must run after construction.
		/// </summary>
		private NodeInputVM<N, T> _nodeVM => Parent.NodeVM;

		public OffsetTextBoxVM TextBox { get; }

		public IEnumerable<T> GetEntities(DALSARIO.Geometry.PolygonD polygonD, bool partial)
		{
			return Parent.GetEntities(polygonD, partial);
		}

		ISelection IInputMode.Selection => Parent.SelectionVM.Selection;

		public void Reverse(T edge)
		{
			// The reverse goes through the action manager as a single action on the network
			// monitor, rather than changing the edge directly.
			var action = new ReverseEdgeAction<T, N>(edge, _project.NetworkMonitor);
			_actionManager.ExecuteAction(action);
		}

		public void RemoveEdges(IEnumerable<T> entities)
		{
			// Edge deletion and orphaned-node deletion go into one batch, with the edges first.
			// OrphanedNode is an iterator, so its connectivity check runs only when its sequence
			// is enumerated.
			var eAction = new DeleteEntitiesAction<T>(_project.NetworkEdges, entities);
			var nAction = new DeleteEntitiesAction<N>(_project.NetworkNodes, OrphanedNode(entities));
			var actions = new BatchUpdateMonitorAction<T>(_project.NetworkMonitor, new IAction[] { eAction, nAction });
			_actionManager.ExecuteAction(actions);
		}

		private IEnumerable<N> OrphanedNode(IEnumerable<T> entities)
		{
			// Connectivity is computed over all network edges. The dictionary is then indexed by
			// every endpoint of the given edges, so an endpoint missing from it would throw
			// KeyNotFoundException.
			var dict = DALSARIO.NodeBranchCompute.Algorithm.NodeAnalysis<N, T>.ComputeConnection(_project.NetworkEdges.ToList());
			// Distinct checks a node shared by several deleted edges only once. Example: deleting
			// A-B and B-C, if B's list held only those two edges, both are removed, the count
			// becomes 0 and B is yielded.
			foreach (var node in entities.SelectMany(edge => new[] { edge.From, edge.To }).Distinct())
			{
				foreach (var edge in entities)
				{
					// This removes entries from the local dictionary only. The network itself is
					// not changed here.
					if (dict[node].Contains(edge))
						dict[node].Remove(edge);
				}
				if (dict[node].Count == 0)
					yield return node;
			}
		}

		public IDialogService DiagService { get; }

		public EdgeInputVMParent<T, N> Parent { get; }

#pragma warning disable CS3001 // Argument type is not CLS-compliant
		public EdgeInputVM(INetworkContainer<T, N> project, ISelection<T> selection, IActionManager actionManager,
			MessageBoxService msgBoxSvc, IDialogService diagSrv, NumericMarkGenerator edgeMarkGenerator,
			IEdgeFactory<T, N> factory, EdgeInputVMParent<T, N> parent, OffsetTextBoxVM textBox, IInputLimit inputLimit)
		{
			_limit = inputLimit;
			TextBox = textBox;
			_project = project;
			DiagService = diagSrv;
			_actionManager = actionManager;
			_msgBoxSvc = msgBoxSvc;
			// Wraps the supplied selection together with the project's edge collection, and raises
			// the change so that bindings pick up the new wrapper.
			Selection = new SelectionVM<T>(selection, project.NetworkEdges);
			RaisePropertyChanged(nameof(Selection));
			_factory = factory;
			Parent = parent;
		}
#pragma warning restore CS3001 // Argument type is not CLS-compliant

        /// <summary>
        /// calls the offset input mode
        /// </summary>
        /// <param name="orderedEdges">the ordered edges to be offset (in order of offset amounts)</param>
        public void Offset(IEnumerable<T> orderedEdges)
        {
	        // Only hands the ordered edges to subscribers. With no subscriber the call does
	        // nothing.
	        RequestOffset?.Invoke(this, new OffsetArgs(orderedEdges));
        }

        public class OffsetArgs : EventArgs {
	        public IEnumerable<T> OrderedEdges { get; }
	        public OffsetArgs(IEnumerable<T> orderedEdges) {
		        OrderedEdges = orderedEdges;
	        }
        }
        public event EventHandler<OffsetArgs> RequestOffset;

        /// <summary>
        /// calls the extend input 
        /// </summary>
        public void Extend()
        {
	        // Passes the current node view-model so that the handler can resolve or create nodes
	        // while extending.
	        RequestExtend?.Invoke(this, new ExtendArgs(_nodeVM));
        }

        public class ExtendArgs : EventArgs {
	        public NodeInputVM<N, T> NodeVM { get; }
	        public ExtendArgs(NodeInputVM<N, T> nodeVm) {
		        NodeVM = nodeVm;
	        }
        }
        public event EventHandler<ExtendArgs> RequestExtend;

        /// <summary>
        /// calls the map node input
        /// </summary>        
        public void MapNode()
        {
	        RequestMapNode?.Invoke(this, new MapNodeArgs(_nodeVM));
        }

        public class MapNodeArgs : EventArgs {
	        public NodeInputVM<N, T> NodeVM { get; }
	        public MapNodeArgs(NodeInputVM<N, T> nodeVm) {
		        NodeVM = nodeVm;
	        }
        }
        public event EventHandler<MapNodeArgs> RequestMapNode;

        /// <summary>
        /// calls the break input
        /// </summary>
        public void Break()
        {
	        RequestBreak?.Invoke(this, new BreakArgs(_nodeVM));
        }

        public class BreakArgs : EventArgs {
	        public NodeInputVM<N, T> NodeVM { get; }
	        public BreakArgs(NodeInputVM<N, T> nodeVm) {
		        NodeVM = nodeVm;
	        }
        }
        public event EventHandler<BreakArgs> RequestBreak;

        public object SpreadVM => Parent.SpreadVM;

        /// <summary>
        /// Edge input is reported as available at all times; there is no condition attached.
        /// </summary>
        public bool IsAvailable => true;

        public MouseSelectOption SelectOption
        {
            get => Parent.SelectOption;
            set => Parent.SelectOption = value;
        }

        public T EntityAt(DALSARIO.Geometry.PointD point, double tolerance)
        {
            return Parent.EntityAt(point, tolerance);
        }

        #region Add

        /// <summary>
        /// The configured maximum length multiplied by 1000. A MaxLength of 2.5 gives a Limit of
        /// 2500, which is passed to the point-series splitter.
        /// </summary>
        private double Limit => _limit.MaxLength * 1000d;

        public SelectionVM<T> Selection { get; }

        /// <summary>
        /// Add a new edge to the edge collection
        /// </summary>
        /// <param name="startPoint">new edge's start point</param>
        /// <param name="intermediates">intermediate points between start and end points</param>
        /// <param name="endPoint">new edge's end point</param>
        public (List<T>, List<N>) AddEdgeEx(DALSARIO.Geometry.PointD startPoint, List<DALSARIO.Geometry.PointD> intermediates,
            DALSARIO.Geometry.PointD endPoint, double tolerance)
        {
            var actions = new List<IAction>();
            // Both mark generators are seeded with the marks already in use, and one of each is
            // shared by every segment built in this call.
            var nodeMarkGen = new PrefixedNumericMarkGenerator(_project.ActiveNetwork.NodePrefix)
            {
                UsedMarks = new HashSet<string>(_project.NetworkNodes.Select(n => n.Mark)),
            };
            var drainMarkGen = new PrefixedNumericMarkGenerator(_project.ActiveNetwork.EdgePrefix)
            {
                UsedMarks = new HashSet<string>(_project.NetworkEdges.Select(n => n.Mark)),
            };
            // Shared by all segments, so a node created at the end of one segment is found again
            // by position for the start of the next one.
            var involvedNodes = new List<N>();
            var pt = (startPoint, intermediates, endPoint);
            var actions2Merge = new List<T>();
            var involvedNodes2Merge = new List<N>();
            if (!_limit.BreakLengthExceedLimit)
            {
                var (edge, nodes) = CreateAddEdgeActionsSingle(actions, pt, tolerance, involvedNodes, nodeMarkGen, drainMarkGen);
                // A failed single edge (start and end resolving to the same node) returns empty
                // lists before anything is executed, so the collected actions are discarded.
                if (edge == null) return (new List<T> { }, new List<N> { });
                actions2Merge.Add(edge);
                involvedNodes2Merge.AddRange(nodes);
            }
            else
            {
                var (edges, nodes) = CreateAddEdgeActions(actions, pt, tolerance, involvedNodes, nodeMarkGen, drainMarkGen);
                if (edges.Count == 0) return (new List<T> { }, new List<N> { });
                actions2Merge.AddRange(edges);
                involvedNodes2Merge.AddRange(nodes);
            }

            // All node and edge additions of the drawn polyline are executed together as one
            // batch.
            var actionsToExecute = new BatchUpdateMonitorAction<T>(_project.NetworkMonitor, actions);
            _actionManager.ExecuteAction(actionsToExecute);
            return (actions2Merge, involvedNodes2Merge);
        }
        public bool AddEdge(DALSARIO.Geometry.PointD startPoint, List<DALSARIO.Geometry.PointD> intermediates,
            DALSARIO.Geometry.PointD endPoint, double tolerance)
        {
            // True when at least one edge was created.
            return AddEdgeEx(startPoint, intermediates, endPoint, tolerance).Item1.Count > 0;
        }
        private static Boolean SameNodePosition(N node, DALSARIO.Geometry.PointD currPt)
        {
            // The match needs each axis to differ by less than 0.01. A node at (10, 10) matches
            // (10.005, 9.995) but not (10.01, 10).
            var tolerance = 1 / 100d;

            if (Math.Abs(node.Position.X - currPt.X) < tolerance)
            {
                if (Math.Abs(node.Position.Y - currPt.Y) < tolerance)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Returns the first node in list order that matches, or (false, null) when none does.
        /// </summary>
        private Tuple<Boolean, N> SameNodePosition(List<N> nodes, DALSARIO.Geometry.PointD currPt)
        {
            foreach (var node in nodes)
            {
                if (SameNodePosition(node, currPt))
                {
                    return new Tuple<Boolean, N>(true, node);
                }
            }
            return new Tuple<Boolean, N>(false, null);
        }

        private (List<T>, List<N>) CreateAddEdgeActions(List<IAction> actions, (DALSARIO.Geometry.PointD, List<DALSARIO.Geometry.PointD>, DALSARIO.Geometry.PointD) pts,
            double tolerance, List<N> addedNodes, PrefixedNumericMarkGenerator nodeMarkGen,
            PrefixedNumericMarkGenerator drainMarkGen)
        {
            // The polyline is cast to 3D points and split into point series according to Limit.
            // Each series then becomes its own edge.
            var ptSeries = AddEdgeBreakLimitHelper.CreatePointSeries((DALSARIO.Geometry.Point3D)pts.Item1,
                pts.Item2.Select(ptme => (DALSARIO.Geometry.Point3D)ptme).ToList(), (DALSARIO.Geometry.Point3D)pts.Item3, Limit);
            var edges = new List<T>();
            var involvedNodes = new List<N>();
            foreach (var series in ptSeries)
            {
                var pt = (series.StartPoint.ToPointD(), series.IntermediatePoints.Select(ptMe => ptMe.ToPointD()).ToList(), series.EndPoint.ToPointD());
                var (drain, nodes) = CreateAddEdgeActionsSingle(actions, pt, tolerance, addedNodes, nodeMarkGen, drainMarkGen);
                // If any segment fails, the whole polyline is abandoned. Actions already added to
                // the shared list are never executed, because the caller returns before building
                // the batch.
                if (drain == null)
                    return (new List<T> { }, new List<N> { });
                edges.Add(drain);
                involvedNodes.AddRange(nodes);
            }
            return (edges, involvedNodes);
        }

        private (T, List<N>) CreateAddEdgeActionsSingle(List<IAction> actions,(DALSARIO.Geometry.PointD, List<DALSARIO.Geometry.PointD>, DALSARIO.Geometry.PointD) ptSeries,
            double tolerance, List<N> involvedNodes, PrefixedNumericMarkGenerator nodeMarkGen,
            PrefixedNumericMarkGenerator drainMarkGen)
        {
            (var newFrom, var fromNode) = NodeAt(involvedNodes, ptSeries.Item1, actions, nodeMarkGen, tolerance);
            (var newEnd, var toNode) = NodeAt(involvedNodes, ptSeries.Item3, actions, nodeMarkGen, tolerance);
            // Holds only the nodes created by this call; existing nodes that were reused are left
            // out.
            List<N> list = new List<N> { };
            if (newFrom) list.Add(fromNode);
            if (newEnd) list.Add(toNode);
            var drainAction = AddEdge(fromNode, ptSeries.Item2, toNode, drainMarkGen);
            if (drainAction == null)
                return (null, null);
            actions.Add(drainAction);
            return (drainAction.Entity, list);
        }

        private AddEntityAction<T> AddEdge(N from, List<DALSARIO.Geometry.PointD> intermediates, N to,
            PrefixedNumericMarkGenerator markGenerator)
        {
            // Reference comparison of the two nodes. The user is told, and null signals failure to
            // every caller.
            if (from == to)
            {
                _msgBoxSvc.Show("Start node and end node must be different.", "Unable to add entity");
                return null;
            }
            // A mark is generated only once the endpoint check has passed.
            var edge = _factory.Create(from, to, intermediates, markGenerator.Generate());
            return new AddEntityAction<T>(_project.NetworkEdges, edge);
        }
        /// <summary>
        /// Map a node onto edge
        /// </summary>
        /// <param name="drain">edge to be mapped</param>
        /// <param name="node">node to be mapped</param>
        public void MapNode(T drain, N node, double tolerance)
        {
            // Builds one line segment for each pair of consecutive points along the edge.
            var controlPoints = drain.Points.Pairwise((p1, p2) => new DALSARIO.Geometry.LineD(p1, p2));
            foreach (var seg in controlPoints)
            {
                var segPos = seg.MapPointToLinePos(node.Position);
                // The projection parameter must lie strictly inside the segment. Projections onto
                // or beyond a vertex are skipped, and if no segment qualifies, nothing is added.
                if (segPos <= 0 || segPos >= 1)
                {
                    continue;
                }

                var pt = seg.Interpolate(segPos);

                var actions = new List<IAction>();
                var nodeMarkGen = new PrefixedNumericMarkGenerator(_project.ActiveNetwork.NodePrefix)
                {
                    UsedMarks = new HashSet<string>(_project.NetworkNodes.Select(n => n.Mark)),
                };
                var drainMarkGen = new PrefixedNumericMarkGenerator(_project.ActiveNetwork.EdgePrefix)
                {
                    UsedMarks = new HashSet<string>(_project.NetworkEdges.Select(n => n.Mark)),
                };
                // The search uses a 2e square around the projected point, then confirms each
                // candidate by an exact distance below 1E-3.
                double e = 1E-3;

                var origNode = _nodeVM.GetEntities(new DALSARIO.Geometry.RectangleD(pt.X - e, pt.Y - e, 2 * e, 2 * e), true).FirstOrDefault(c => c.Position.Distance(pt) < e);
                if (origNode == null)
                {
                    // When no node exists at the foot of the projection, its creation is queued in
                    // the same batch.
                    origNode = NewNode(pt, actions, nodeMarkGen, tolerance);
                }

                // Connects the given node to the foot node with a straight edge that has no
                // intermediate points. The mapped edge itself is left unchanged.
                var drainAction = AddEdge(node, new List<DALSARIO.Geometry.PointD>(), origNode, drainMarkGen);
                if (drainAction == null)
                    return;
                actions.Add(drainAction);
                var actionsToExecute = new BatchUpdateMonitorAction<T>(_project.NetworkMonitor, actions);
                _actionManager.ExecuteAction(actionsToExecute);
                // Only the first segment with an interior projection is used.
                return;
            }
        }
        /// <summary>
        /// Lookup order: nodes already gathered for this operation, then an existing network node
        /// within tolerance, then a newly created node. Callers pass the node mark generator here.
        /// </summary>
        private (Boolean isNewNode, N node) NodeAt(List<N> existingNodes, DALSARIO.Geometry.PointD position, IList<IAction> actions, PrefixedNumericMarkGenerator drainMarkGenerator, double tolerance)
        {
            var sameEntry = SameNodePosition(existingNodes, position);
            if (sameEntry.Item1)
            {
                return (false, sameEntry.Item2);
            }
            var origNode = _nodeVM.EntityAt(position, tolerance);
            if (origNode != null)
            {
                // Recorded so that later points at the same position are matched by
                // SameNodePosition without another hit-test.
                existingNodes.Add(origNode);
                return (false, origNode);
            }

            var newNode = NewNode(position, actions, drainMarkGenerator, tolerance);
            existingNodes.Add(newNode);
            return (true, newNode);
        }
        private N NewNode(DALSARIO.Geometry.PointD position, IList<IAction> actions, PrefixedNumericMarkGenerator drainMarkGenerator, double tolerance)
        {
            // The node's creation action is queued in the caller's list, but its entity is
            // returned at once so that edges can reference it before execution.
            var action = _nodeVM.InitNodeAction(position, drainMarkGenerator, drainMarkGenerator, tolerance);
            actions.Add(action);
            return action.Entity;
        }
        #endregion

        #region Delete

        /// <summary>
        /// A new command object is built on each read; it is tied to the IsEntitySelected property
        /// of this object.
        /// </summary>
        public ICommand Delete => new ObservingConditionalCommand(
                this,
                nameof(IsEntitySelected),
                DoDelete
            );

        #endregion

        #region Adjustments
        public ICommand Adjustments => new ObservingConditionalCommand(
                this,
                nameof(IsEntitySelected),
                DoAdjustment
            );

        /// <summary>
        /// Starting level offered by the adjustment dialog; a derived class can override it.
        /// </summary>
        protected virtual double DefaultAdjustmentLevel => 0;

        public void DoAdjustment()
        {
            var diag = new ILUpdateDialogVM(DefaultAdjustmentLevel);
            // ShowDialog returns a nullable bool, so only an explicit true applies the update to
            // the selected edges.
            if (DiagService.ShowDialog(diag) == true)
            {
                var action = new ILUpdateAction<T, N>(_project, Selection.SelectedItems, new ILUpdateInformation(diag.UpdateType, diag.Adjustments));
                _actionManager.ExecuteAction(action);
            }
        }

        #endregion

        [Delegator(nameof(Selection), nameof(Selection), nameof(Selection.Selection.Items))]
        private Boolean IsEntitySelected
        {
            get
            {
                // Null-safe: a missing selection or a missing item sequence counts as nothing
                // selected.
                var items = Selection?.Selection?.Items;
                return items != null && items.Any();
            }
        }

        private void DoDelete()
        {
            var edges = Selection.Selection.Items;
            // The overridable sequence is materialised and run as one batch. Unlike RemoveEdges,
            // the base version deletes only the edges and leaves their nodes in place.
            var cmd = new BatchUpdateMonitorAction<T>(_project.NetworkMonitor, DoDelete(edges).ToList());
            _actionManager.ExecuteAction(cmd);
        }

        protected virtual IEnumerable<IAction> DoDelete(IEnumerable<T> edges)
        {
            // Extension point for derived classes that need extra actions when edges are deleted.
            yield return new DeleteEntitiesAction<T>(_project.NetworkEdges, edges);
        }

        public IEnumerable<T> GetEntities(DALSARIO.Geometry.RectangleD region, bool partial)
        {
            return Parent.GetEntities(region, partial);
        }

        public DrawingScale Scale => Parent.Scale;
    }
}
