/*
 * Propagates concentration times through the drain network. Each drain's PreviousConcentrationTime
 * is set to the largest RawValue among the drains that end at its start node. Compute first checks
 * that drain and node marks are unique and that the graph built from the drains has no cycle, and
 * it returns without any change if either check fails. The visiting order comes from
 * BreadthFirstOrderCompute and matters, because a drain's RawValue reads its own
 * PreviousConcentrationTime.
 */
using DALSARIO.GraphAlgorithm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Boost;
using DALSARIO.Utilities.DataStructures;
using DALSARIO.Utilities.Extension;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.DraNet.Data
{
    public class ConcentrationTimeComputation
    {
        private readonly IObservableList<Drain> _drains;
        private readonly IObservableList<INode> _nodes;

        public ConcentrationTimeComputation(IObservableList<Drain> drains, IObservableList<INode> nodes)
        {
            _drains = drains;
            _nodes = nodes;
        }

        /// <summary>
        /// Each distinct node at a drain end gets the next vertex index the first time it is seen,
        /// and each drain adds one edge, e.g. drains A to B and B to C give vertices 0, 1 and 2 and
        /// edges (0,1) and (1,2). Nodes that no drain uses get no vertex.
        /// </summary>
        private (BiDictionary<INode, Vertex>, List<Edge>) ComputeNodeEdgeDict()
        {
            var edges = new List<Edge>();
            BiDictionary<INode, Vertex> nvdict = new BiDictionary<INode, Vertex>();
            var index = 0;

            var drains = _drains.ToList();
            foreach (var drain in drains)
            {

                if (!nvdict.TryGetByFirst(drain.From, out Vertex fnode))
                {
                    fnode = new Vertex(index++);
                    nvdict.Add(drain.From, fnode);
                }

                if (!nvdict.TryGetByFirst(drain.To, out Vertex tnode))
                {
                    tnode = new Vertex(index++);
                    nvdict.Add(drain.To, tnode);
                }

                edges.Add(new Edge(fnode, tnode));
            }

            return (nvdict, edges);
        }

        private bool IsInLoop()
        {
            // The graph is rebuilt from the current drains, and its edge groups are checked one at
            // a time; the first group with any cycle basis ends the check with true.
            foreach (var edges in Adaptors<Vertex, Edge>.GroupEdges(ComputeNodeEdgeDict().Item2))
            {
                var vDetector = new CycleAlgorithm(new Graph(edges));
                vDetector.FindAllCycleBases();
                var sList = vDetector.CycleBases;
                if (sList.Count != 0)
                {
                    return true;
                }
            }

            return false;
        }

        public void Compute()
        {
            /*
             * Check whether there is dulplicate items
             */
            if (!_drains.IsAllUnique(new MarkEqualityComparer<Drain>()))
            {
                return;
            }

            if (!_nodes.IsAllUnique(new MarkEqualityComparer<INode>()))
            {
                return;
            }
            /*
             * Check whether there are loops
             */
            if (IsInLoop())
            {
                return;
            }

            /*
             * Itertaions
             */
            var iteralg = new BreadthFirstOrderCompute<INode, Drain>(_drains.ToList(), EqualityComparer<INode>.Default);
            // The traversal starts from the nodes returned by LastNodes. GetRerverseOrder gives
            // the grouped nodes that the loop below visits in the order returned.
            var ln = iteralg.LastNodes();
            var otherNodes = iteralg.GetRerverseOrder(ln);

            foreach (var od in otherNodes)
            {
                var d = od.Key;
                foreach (var sump in otherNodes[d])
                {
                    /*
                     * Previous Concentration time
                     */
                    var previousDrains = iteralg.NodeConnection[sump]
                                          .Where(drain1 => drain1.EndNode == sump);
                    var prev = previousDrains.ToList()
                                             .Select(dd => dd.ConcentrationTime.RawValue);
                    // The empty check avoids Max on an empty sequence, which throws. A sump with
                    // no inflow passes 0, and inflows with raw values 12 and 9 pass 12.
                    var previousMax = previousDrains.Count() == 0 ? 0 : prev.Max();

                    var currentDrains = iteralg.NodeConnection[sump].Where(drain1 => drain1.StartNode == sump);
                    foreach (var dd in currentDrains)
                    {
                        // Every drain leaving the sump receives the same upstream maximum.
                        dd.ConcentrationTime.PreviousConcentrationTime = previousMax;
                    }
                }
            }
        }
    }
}
