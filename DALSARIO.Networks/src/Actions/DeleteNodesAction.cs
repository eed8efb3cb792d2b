/*
 * Deletes a set of nodes and the edges that touch them, and joins two edges into one where a
 * deleted node had exactly one edge coming in and one going out. Execute works on a copy of the
 * edge list, node by node, and records which edge became which merged edge. It then compares the
 * copy with the real collection to find deleted and new edges. It builds one batch under the node
 * monitor that deletes edges, adds merged ones, deletes the nodes and adds subclass steps, and
 * Undo and Redo pass through to that batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.Networks.Data;

namespace DALSARIO.Networks.Actions
{
    public class DeleteNodesAction<N, E> : IAction
        where N : class, INode
        where E : class, IEdge<N>, IMESSerializable
    {
        private BatchUpdateMonitorAction<N> _action;
        private readonly IEnumerable<N> _nodes;
        private readonly IBatchUpdateCollection<N> _collection;
        private readonly IBatchUpdateCollection<E> _drains;
        private readonly EntitiesMonitor<N> _nodeMonitor;

        public DeleteNodesAction(EntitiesMonitor<N> nodeMonitor, IEnumerable<N> nodes, IBatchUpdateCollection<N> collection, IBatchUpdateCollection<E> drains)
        {
            _nodes = nodes;
            _collection = collection;
            _drains = drains;
            _nodeMonitor = nodeMonitor;
        }

        /// <summary>
        /// Removes every edge that ends or starts at the node from the working list. If exactly one
        /// edge enters and a different one leaves, a clone of the entering edge spans both. For A
        /// to node with points [p] and node to B with [q], the result runs A to B with [p, node
        /// position, q]. A merged edge stays in the list, so a later node can merge it again.
        /// </summary>
        private static void MergeDrains(INode node, IList<E> drains, Dictionary<E, E> drainMap)
        {
            var start = drains.Where(d => d.To == node).ToArray(); // could be multiple
            var end = drains.Where(d => d.From == node).ToArray();

            // prevent errors like "collection modified"
            foreach (var edge in start.Union(end))
            {
                drains.Remove(edge);
            }

            // A node with two edges coming in, or a single edge that both starts and ends there,
            // gets no merge; its edges are only removed.
            if (start.Length == 1 && end.Length == 1 && start.Single() != end.Single())
            {
                var merged = start.Single().CreateClone();
                merged.From = start.Single().From;
                merged.To = end.Single().To;
                merged.IntermediatePoints = start.Single().IntermediatePoints.Append(node.Position).Concat(end.Single().IntermediatePoints).ToArray();
                drains.Add(merged);
                drainMap[start.Single()] = merged;
                drainMap[end.Single()] = merged;
            }

        }

        public void Execute()
        {
            // The real collection stays as it is until the batch runs; all merging happens on this
            // copy.
            var newDrainsList = new List<E>(_drains);

            Dictionary<E, E> drainMap = new Dictionary<E, E>(); // maps from the drains in drains to merged drains in newDrainList

            foreach (var node in _nodes)
            {
                MergeDrains(node, newDrainsList, drainMap);
            }

            // deleted holds the original edges that are gone and merged holds new edges still
            // present. A merged edge that a later node merged again is in neither.
            var deleted = _drains.Except(newDrainsList);
            var merged = newDrainsList.Except(_drains);

            // Order within the batch: delete old edges, add merged ones, then delete the nodes.
            var actions = new List<IAction>() {
                new DeleteEntitiesAction<E>(_drains, deleted),
                new AddEntitiesAction<E>(_drains, merged),
                new DeleteEntitiesAction<N>(_collection, _nodes)
            };

            foreach (var drain in deleted)
            {
                // An edge that ends up inside a surviving merged edge gets OnEdgesChanged; one
                // that is simply gone gets OnEdgeDeleted.
                var merge = FindCurrentDrain(drain, drainMap, merged);
                if (merge == null)
                {
                    actions.AddRange(OnEdgeDeleted(drain));
                }
                else
                {
                    actions.AddRange(OnEdgesChanged(drain, merge));
                }
            }

            _action = new BatchUpdateMonitorAction<N>(_nodeMonitor, actions);
            _action.Execute();
        }

        protected virtual IEnumerable<IAction> OnEdgeDeleted(E edge)
        {
            yield break;
        }

        protected virtual IEnumerable<IAction> OnEdgesChanged(E old, E nw)
        {
            yield break;
        }

        /// <summary>
        /// Follows the merge map to the last drain the given drain was merged into.
        /// </summary>
        private E FindCurrentDrain(E drain, Dictionary<E, E> drainMap, IEnumerable<E> merged)
        {

            // For a chain A-e1-n1-e2-n2-e3-B with n1 and n2 deleted, e1 maps to m1 and m1 maps to
            // m2, so e1 resolves to m2.
            var current = drain;

            while (drainMap.ContainsKey(current))
            {
                current = drainMap[current];
            }

            // If the chain ends at a merged edge that a later node removed without a new merge,
            // the result is null.
            if (merged.Contains(current))
            {
                return current;
            }

            return null;
        }

        /// <summary>
        /// Undo and Redo need Execute to have run first, because _action is only built there.
        /// </summary>
        public void Redo()
        {
            _action.Redo();
        }

        public void Undo()
        {
            _action.Undo();
        }
    }
}
