/*
 * Gives each edge a new mark made of its network's edge prefix plus a running count. Edges are
 * split by Adaptors.GroupEdges, and each group is walked like node renumbering: nodes in
 * SuperBranchWorker ranking order, then the super branches starting at each node. Internal edges
 * of those branches are numbered when first seen. Counters and the edge-to-mark map are shared
 * across groups, and the new marks are written in one BatchUpdate.
 */
using DALSARIO.Networks.Data;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Boost;
using DALSARIO.NodeBranchCompute.Data;
using INode = DALSARIO.Networks.Data.INode;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Networks.Algorithms
{
    public class PipeRenumber<E, N> where E : class, IEdge<N> where N : class, INode
    {
        private readonly INetworkContainer<E, N> _project;

        public PipeRenumber(INetworkContainer<E, N> project)
        {
            _project = project;
        }

        public void Execute()
        {
            // < edge , new mark > 
            Dictionary<E, string> oldNewMarkMap = new();

            // < edgeprefixmark , maxduplicate > 
            Dictionary<string, int> prefixMax = new();

            List<List<E>> groupEdges = Adaptors<N, E>.GroupEdges(_project.NetworkEdges.ToList());

            foreach (var edges in groupEdges)
            {
                ComputeNewConnection(edges, prefixMax, oldNewMarkMap);
            }

            _project.NetworkMonitor.BatchUpdate(() =>
            {
                foreach (E e in _project.NetworkEdges)
                {
                    // The indexer needs every edge in NetworkEdges to have been numbered by the
                    // walk; an edge not in the map makes it throw KeyNotFoundException.
                    e.Mark = $"{oldNewMarkMap[e].ToString()}";
                }
            });
        }

        /// <summary>
        /// Fills the shared maps for one edge group only, so derived classes can change the order
        /// or format before Execute writes it back.
        /// </summary>
        public virtual void ComputeNewConnection(List<E> edgeList, Dictionary<string, int> prefixMax, Dictionary<E, string> oldNewMarkMap)
        {
            SuperBranchWorker<N, E> computeAlg = new(edgeList)
            {
                NodeEqualityComparer = EqualityComparer<N>.Default,
            };

            computeAlg.ComputeConnection();

            Dictionary<N, List<SuperBranch<N, E>>> connection = computeAlg.SuperBranchConnection;

            var rankOrder = computeAlg.RankingOrder;

            foreach (int key in rankOrder.Keys)
            {
                foreach (var node in rankOrder[key])
                {
                    // Branches are matched on node reference, as in node renumbering.
                    foreach (SuperBranch<N, E> branch in connection[node].Where(ed => ed.StartNode == node))
                    {
                        foreach (E subEdge in branch.InternalBranches)
                        {
                            // An edge reached again through another branch keeps its first number,
                            // so each edge advances its prefix counter at most once.
                            if (!oldNewMarkMap.ContainsKey(subEdge))
                            {
                                string edgePrefixMark = subEdge.RunningNetwork.EdgePrefix;
                                if (!prefixMax.ContainsKey(edgePrefixMark))
                                {
                                    prefixMax.Add(edgePrefixMark, 1);
                                }
                                else
                                {
                                    prefixMax[edgePrefixMark]++;
                                }
                                // Counts are per prefix: with prefix "P" the first edge becomes
                                // "P1", the second "P2".
                                oldNewMarkMap.Add(subEdge, edgePrefixMark + prefixMax[edgePrefixMark]);
                            }
                        }
                    }
                }
            }
        }
    }
}
