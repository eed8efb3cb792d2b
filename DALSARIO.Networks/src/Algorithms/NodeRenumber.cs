/*
 * Gives each reached node a new mark made of a prefix plus a running count. Edges are split by
 * Adaptors.GroupEdges, and each group goes to ComputeNewConnection. That method walks nodes in
 * SuperBranchWorker ranking order, then follows the internal edges of each super branch starting
 * at that node, numbering nodes when first seen. The prefix counters and node-to-mark map are
 * shared by all groups, so numbering carries on from one group to the next. Marks are written back
 * only at the end, inside one BatchUpdate.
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
    public class NodeRenumber<E, N> where E : class, IEdge<N> where N : class, INode
    {
        private readonly INetworkContainer<E, N> _project;

        public NodeRenumber(INetworkContainer<E, N> project)
        {
            _project = project;
        }

        public void Execute()
        {
            // < node , new mark > 
            Dictionary<N, string> oldNewMarkMap = new ();

            // < nodeprefixmark , maxduplicate > 
            Dictionary<string, int> prefixMax = new ();

            List<List<E>> groupEdges = Adaptors<N, E>.GroupEdges(_project.NetworkEdges.ToList());

            foreach (var edges in groupEdges)
            {
                ComputeNewConnection(edges, prefixMax, oldNewMarkMap);
            }

            _project.NetworkMonitor.BatchUpdate(() =>
            {
                foreach(N node in _project.NetworkNodes)
                {
                    // Nodes not reached by any group walk keep their current mark.
                    if (oldNewMarkMap.ContainsKey(node))
                    {
                        node.Mark = $"{oldNewMarkMap[node].ToString()}";
                    }
                }
            });
        }

        /// <summary>
        /// Fills the shared maps for one edge group, leaving node marks untouched, so derived
        /// classes can change the numbering before Execute writes it back.
        /// </summary>
        public virtual void ComputeNewConnection(List<E> edges, Dictionary<string, int> prefixMax, Dictionary<N, string> oldNewMarkMap)
        {
            SuperBranchWorker<N, E> computeAlg = new(edges)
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
                    if (!oldNewMarkMap.ContainsKey(node))
                    {
                        // The prefix comes from the running network of the first edge in the group
                        // touching the node; == here compares references, because N is a class.
                        string nodePrefix = edges.Where(e => e.StartNode == node || e.EndNode == node).First().RunningNetwork.NodePrefix;
                        if (!prefixMax.ContainsKey(nodePrefix))
                        {
                            // Counts are kept per prefix: the first node with prefix "N" becomes
                            // "N1", the next "N2", and so on.
                            prefixMax.Add(nodePrefix, 1);
                        }
                        else
                        {
                            prefixMax[nodePrefix]++;
                        }
                        // A node already in the map keeps its first number, so a node met again by
                        // another rank or branch is not renumbered.
                        oldNewMarkMap.Add(node, nodePrefix + prefixMax[nodePrefix]);
                    }

                    N nextNode = node;
                    // Only branches that start at this node are followed, and they are matched by
                    // node equality rather than by Mark.
                    var toBeProcessBranch = connection[node].Where(ed => EqualityComparer<N>.Default.Equals(ed.StartNode, node));

                    foreach (SuperBranch<N, E> branch in toBeProcessBranch)
                    {
                        // Each branch restarts from the rank node, and GetNextNode steps across
                        // each internal edge to its other end, so the walk moves along the branch
                        // one node at a time.
                        nextNode = node;
                        foreach (E subEdge in branch.InternalBranches)
                        {
                            N pivotNode = subEdge.GetNextNode(nextNode);

                            if (!oldNewMarkMap.ContainsKey(pivotNode))
                            {
                                string nodePrefix = edges.Where(e => e.StartNode == pivotNode || e.EndNode == pivotNode).First().RunningNetwork.NodePrefix;
                                if (!prefixMax.ContainsKey(nodePrefix))
                                {
                                    prefixMax.Add(nodePrefix, 1);
                                }
                                else
                                {
                                    prefixMax[nodePrefix]++;
                                }
                                oldNewMarkMap.Add(pivotNode, nodePrefix + prefixMax[nodePrefix]);
                            }

                            nextNode = pivotNode;

                        }
                    }
                }
            }
        }
    }
}
