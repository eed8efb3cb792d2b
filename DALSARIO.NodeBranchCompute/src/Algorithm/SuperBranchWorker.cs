/*
 * Groups branches into super branches and ranks them from the network's last nodes.
 * ComputeConnection must run first: it splits Branches into simply connected chains with
 * TreeAnalysis, orients each chain so consecutive branches meet end to start, and wraps each chain
 * in a SuperBranch. It then hands the super branches to BreadthFirstOrderCompute, which supplies
 * the last nodes, the rank order and the map from nodes to super branches. NodeEqualityComparer is
 * used by every step, so set it before that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
    public class SuperBranchWorker<U, T>
        where U : Data.INode
        where T : class, Data.IBranch<U>
    {
        public List<T> Branches { get; private set; }
        public List<Data.SuperBranch<U, T>> SuperBranches { get; private set;}
        public SuperBranchWorker(params T[] branches) : this(branches.ToList())
        {
        }

        public IEqualityComparer<U> NodeEqualityComparer { get; set; } = new MarkEqualityComparer<U>();

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so later edits to that list are seen
        /// by ComputeConnection.
        /// </summary>
        public SuperBranchWorker(List<T> branches)
        {
            this.Branches = branches;
            this.SuperBranches = new List<Data.SuperBranch<U, T>>();
        }

        public Dictionary<U, List<Data.SuperBranch<U, T>>> SuperBranchConnection { get; private set; }
        /// <summary>
        /// Keeps only the nodes that some super branch starts from, each mapped to that one super
        /// branch; Single throws if two super branches start at the same node. It reads
        /// SuperBranchConnection, so it fails until ComputeConnection has run.
        /// </summary>
        public Dictionary<U, Data.SuperBranch<U, T>> NodeWithBranch => SuperBranchConnection.Where(br => br.Value.Exists(sbr => NodeEqualityComparer.Equals(sbr.StartNode, br.Key))).ToDictionary(br => br.Key, br => br.Value.Single(sbranch => NodeEqualityComparer.Equals(sbranch.StartNode, br.Key)));
        public SortedDictionary<int, List<U>> RankingOrder { get; private set; }

        private static void ReverseOrder(IEnumerable<List<T>> branches, IEqualityComparer<U> nodeComparer)
        {
            foreach(var branch in branches)
            {
                if (branch.Count == 1)
                    continue;
                // Only the first pair decides the order: for the chain [b->c, a->b], c is not a,
                // so the list becomes [a->b, b->c]. The list order changes, but no branch's
                // direction does.
                if (!nodeComparer.Equals(branch[0].EndNode, branch[1].StartNode))
                {
                    /*
                     *  The order need to rearrange such that
                     *      1. branch[i].EndNode == branch[i+1].StartNode
                     *      2. branch[i].EndNode +1 = branch[i+1].StartNode for some i (could be 0), which mean
                     * from 0 to i
                     *      bracnh[j].EndNode != branch[j+1].StartNode
                     * and from i+1 to branch.Count-1,
                     *      branch[j].EndNode = branch[j+1].StartNode
                     */
                    branch.Reverse();
                }
            }
        }
        public void ComputeConnection()
        {
            TreeAnalysis<U, T> treeAnalysis = new TreeAnalysis<U, T>(Branches) { NodeEqualityComparer = this.NodeEqualityComparer };
            List<List<T>> branches = treeAnalysis.GetSimplyConnectedBranches();
            // Must come after GetSimplyConnectedBranches and before grouping, so that each
            // SuperBranch is built from an oriented chain.
            ReverseOrder(branches, NodeEqualityComparer);
            this.SuperBranches = SuperBranchWorker<U, T>.GroupToSuperBranch(branches);
            // NodeConnection:= dictionary of node and all its input and output branch relationship
            BreadthFirstOrderCompute<U, Data.SuperBranch<U, T>> bfs = new BreadthFirstOrderCompute<U, Data.SuperBranch<U, T>>(this.SuperBranches, null);
            var lastNode = bfs.LastNodes();
            this.RankingOrder = bfs.GetRerverseOrder(lastNode);
            this.SuperBranchConnection = bfs.NodeConnection;
            this.LastNodes = lastNode;
        }

        public IEnumerable<U> LastNodes { get; private set; }
        private static List<Data.SuperBranch<U, T>> GroupToSuperBranch(IEnumerable<List<T>> branchesList)
        {
            return branchesList.Select(branches => new Data.SuperBranch<U, T>(branches)).ToList();
        }
    }
}
