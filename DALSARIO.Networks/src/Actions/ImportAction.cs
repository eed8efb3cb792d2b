/*
 * Adds imported edges and their end nodes to the network container. First, any edge end within
 * 0.01 in both X and Y of an existing node is repointed to that node, so the import joins the
 * existing network. The remaining new nodes and all edges then get marks that do not clash with
 * marks in use. Edges are added once per ordered pair of end-node marks, with Z levels taken from
 * the import only during that add. Undo removes the new nodes and the imported edges but keeps the
 * existing nodes they were joined to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Import;


namespace DALSARIO.Networks.Actions
{
    public class ImportAction<N, E> : IAction
         where N : class, INode
        where E : class, IEdge<N>
    {
        private readonly ImportOptions _options;
        private readonly IEnumerable<E> _edges;
        private readonly INetworkContainer<E, N> _networkContainer;
        /// <summary>
        /// Existing nodes that imported edges were joined to; Undo leaves these in the network.
        /// </summary>
        private List<N> _connectingNodes = new List<N>();

        public ImportAction(IEnumerable<E> edges, INetworkContainer<E, N> networkContainer, ImportOptions options)
        {
            _edges = edges;
            _networkContainer = networkContainer;
            _options = options;
        }
        
        private double MaxLengthLimit => _options.TransformMaxLength(_options.InputLimit.MaxLength);

        private static double Tolerance => 0.01;

        private static bool SameNodePosition(N n1, N n2)
        {
            // Both differences must be strictly below 0.01, so (0, 0) and (0.005, 0.009) match
            // while (0, 0) and (0.01, 0) do not.
            if (Math.Abs(n1.X - n2.X) < Tolerance && Math.Abs(n1.Y - n2.Y) < Tolerance)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the first existing node, in collection order, that matches the position; the
        /// flag is false and the node null when none matches.
        /// </summary>
        private Tuple<bool, N> ReturnSameNode(N n1)
        {
            foreach (var n2 in _networkContainer.NetworkNodes)
            {
                if (SameNodePosition(n1, n2))
                    return new Tuple<bool, N>(true, n2);
            }

            return new Tuple<bool, N>(false, null);
        }

        /// <summary>
        /// Changes the imported edges in place by pointing their ends at existing nodes; the list
        /// may hold the same node more than once.
        /// </summary>
        private List<N> ConnectToExistingLayouts()
        {
            var nodeList = new List<N>();

            foreach (var edge in _edges)
            {
                var startTuple = ReturnSameNode(edge.From);

                if (startTuple.Item1)
                {
                    edge.From = startTuple.Item2;
                    nodeList.Add(startTuple.Item2);
                }

                var endTuple = ReturnSameNode(edge.To);

                if (endTuple.Item1)
                {
                    edge.To = endTuple.Item2;
                    nodeList.Add(endTuple.Item2);
                }
            }

            return nodeList;
        }

        public void Execute()
        {
            _connectingNodes = ConnectToExistingLayouts();

            // Seed the generators with the marks already in use so new marks do not clash with them.
            var drainMarkGenerator = new PrefixedNumericMarkGenerator(_networkContainer.ActiveNetwork.EdgePrefix)
            { UsedMarks = new HashSet<string>(_networkContainer.NetworkEdges.Select((n => n.Mark))) };

            var nodeMarkGenerator = new PrefixedNumericMarkGenerator(_networkContainer.ActiveNetwork.NodePrefix)
            { UsedMarks = new HashSet<string>(_networkContainer.NetworkNodes.Select((n => n.Mark))) };

            // The new nodes are the edge ends that were not joined to existing nodes, each taken
            // once.
            var allNodes = _edges.SelectMany(e => new[] { e.From, e.To }).Except(_connectingNodes).Distinct().ToList();

            _networkContainer.NodeMonitor.BatchUpdate(
                () =>
                {
                    foreach (var node in allNodes)
                    {
                        // Marks are given before the nodes join the collection, so every added
                        // node already has one.
                        node.Mark = nodeMarkGenerator.Generate();
                    }

                    _networkContainer.NetworkNodes.AddRange(allNodes);
                });

            _networkContainer.NetworkMonitor.BatchUpdate(
                () =>
                {
                    foreach (var edge in _edges)
                    {
                        // Every imported edge gets a mark, including any that Distinct then drops.
                        edge.Mark = drainMarkGenerator.Generate();
                    }

                    // Z levels are taken from the import only while the imported edges are added.
                    _networkContainer.ImportZDuringCADImport = _options.ImportZLevel;

                    // The comparer matches on end-node marks in order, so of several edges from
                    // the same node to the same node only the first is added.
                    _networkContainer.NetworkEdges.AddRange(_edges.Distinct(new DistinctEdgeComparer()));

                    _networkContainer.ImportZDuringCADImport = false;
                });
        }

        private class DistinctEdgeComparer : IEqualityComparer<E>
        {
            public bool Equals(E x, E y)
            {
                return x.From.Mark == y.From.Mark && x.To.Mark == y.To.Mark;
            }

            public int GetHashCode(E obj)
            {
                // The XOR hash is the same for A to B and B to A, but Equals still treats them as
                // different edges.
                return obj.From.Mark.GetHashCode() ^ obj.To.Mark.GetHashCode();
            }
        }

        public void Redo()
        {
            Execute();
        }

        public void Undo()
        {
            // Existing nodes that the import joined to stay, although the imported edges point at them.
            var allNodes = _edges.SelectMany(e => new[] { e.From, e.To }).Except(_connectingNodes).Distinct().ToList();

            _networkContainer.NodeMonitor.BatchUpdate(
                () =>
                {
                    _networkContainer.NetworkNodes.RemoveRange(allNodes);
                });

            _networkContainer.NetworkMonitor.BatchUpdate(
                () =>
                {
                    // Removes every imported edge, including duplicates that were never added.
                    _networkContainer.NetworkEdges.RemoveRange(_edges);
                });
        }
    }
}
