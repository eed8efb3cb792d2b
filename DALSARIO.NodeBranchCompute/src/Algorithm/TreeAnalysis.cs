using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
    /// <summary>
    /// Walks the branch graph downstream from nodes that have exactly one branch leaving them and
    /// nothing else, collecting branches into lists.
    /// </summary>
    public class TreeAnalysis<U, T> where U : Data.INode
        where T : class, Data.IBranch<U>
    {
        public List<T> TreeList { get; private set; }
        public TreeAnalysis(params T[] treeList) : this(treeList.ToList())
        {
        }

        public IEqualityComparer<U> NodeEqualityComparer { get; set; } = new MarkEqualityComparer<U>();

        public TreeAnalysis(List<T> treeList)
        {
            this.TreeList = treeList;
            this.alreadyIncluded = new List<U>();
        }

        private IEnumerable<List<T>> GetGroupConnectedBranches2()
        {
            this.alreadyIncluded = new List<U>();
            Dictionary<U, List<T>> nodeTreeLinks = NodeAnalysis<U, T>.ComputeConnection(TreeList, NodeEqualityComparer);
            // A start is a node touched by exactly one branch that starts there, so it is an
            // upstream head with no inflow.
            List<KeyValuePair<U, List<T>>> singleBranches = nodeTreeLinks.Where(keyValue => keyValue.Value.Count == 1 && NodeEqualityComparer.Equals(keyValue.Key, keyValue.Value[0].StartNode)).ToList();
            List<List<T>> treeList = new List<List<T>>();
            foreach(var singleStart in singleBranches)
            {
                List<T> tempTreelist = new List<T>();
                // The list is added before the walk, so a head whose first node was already
                // visited still leaves an empty list in the result.
                treeList.Add(tempTreelist);
                    GetGroupedConnectedBranches2Recursive(nodeTreeLinks, singleStart.Key, tempTreelist, treeList);
            }
            
            return treeList;
        }

        private List<List<T>> GetSimplyConnectedBranches2()
        {
            // Reset on every call so a second call does not skip every node visited by the first.
            this.alreadyIncluded = new List<U>();
            Dictionary<U, List<T>> nodeTreeLinks = NodeAnalysis<U, T>.ComputeConnection(TreeList, NodeEqualityComparer);
            List<KeyValuePair<U, List<T>>> singleBranches = nodeTreeLinks.Where(keyValue => keyValue.Value.Count == 1 && NodeEqualityComparer.Equals(keyValue.Key, keyValue.Value[0].StartNode)).ToList();
            List<List<T>> treeList = new List<List<T>>();
            foreach (var singleStart in singleBranches)
            {
                List<T> tempTreelist = new List<T>();
                treeList.Add(tempTreelist);
                GetSimplyConnectedBranches2Recursive(nodeTreeLinks, singleStart.Key, tempTreelist, treeList);
            }

            return treeList;
        }

        /// <summary>
        /// Nodes already walked from. A node reached again through another path is not walked
        /// twice, which keeps shared downstream parts in one list and stops loops.
        /// </summary>
        private List<U> alreadyIncluded;
        private void GetSimplyConnectedBranches2Recursive(Dictionary<U, List<T>> nodeTreeLinks, U startNode, List<T> currTreeList, List<List<T>> treeList)
        {
            // Visited check comes before the outgoing lookup, so a junction reached by a second
            // upstream chain ends that chain there.
            if (alreadyIncluded.Contains(startNode))
                return;
            // Indexing throws KeyNotFoundException if the node has no entry in the connection map.
            var downTrees = nodeTreeLinks[startNode].Where(br => NodeEqualityComparer.Equals(br.StartNode, startNode));// to get a group of downstream branches from the start node (there could be multiple)
            // If condition: this is the end of iteration
            if (downTrees.Count() == 0)
            {
                return;
            }
            // If this current start node is not already include, add to the list
            this.alreadyIncluded.Add(startNode);
            // More than one incoming branch means a junction, so every outgoing branch from here
            // opens a new chain instead of extending the current one.
            var inCount = nodeTreeLinks[startNode].Count(br => NodeEqualityComparer.Equals(br.EndNode, startNode));
            // Iterate all the downstream nodes
            foreach (var downTree in downTrees)
            {
                // Since branches are sorted in a specific order such that the most upstream will be at the start
                // i.e. a -> b, b -> c, d -> e, d -> b, the first 2 branch of indices (0, 1) will be selected first, then 
                // all the new branch are added on separate lists and stored in some other index
                // the index of the last index of treeList before you add a new branch 

                if (inCount <= 1 && downTrees.Count() == 1)// inCount <= 1 means no wyes
                {
                    // If it is the middle of a branch i.e. only 1 upstream and 1 downstream( middle section of a branch)
                    currTreeList.Add(downTree);
                    GetSimplyConnectedBranches2Recursive(nodeTreeLinks, downTree.EndNode, currTreeList, treeList);
                }
                else
                {
                    // If this is the start of a new branch i.e. more ys, because there are more than one upstreams or more than 1 downstreams, all connected back to the original branch 
                    List<T> newTreeList = new List<T>();
                    newTreeList.Add(downTree);
                    // this is to add all the next downstream branch
                    treeList.Add(newTreeList);
                    GetSimplyConnectedBranches2Recursive(nodeTreeLinks, downTree.EndNode, newTreeList, treeList);
                }
            }
        }

        /// <summary>
        /// Like the simple walk but ignores inflow: the first outgoing branch continues the current
        /// list and each other one opens a new list, so lists may pass through junctions.
        /// </summary>
        private void GetGroupedConnectedBranches2Recursive(Dictionary<U, List<T>> nodeTreeLinks, U startNode, List<T> currTreeList, List<List<T>> masterTreeList)
        {
            if (alreadyIncluded.Contains(startNode))
                return;
            var downBranches = nodeTreeLinks[startNode].Where(br => NodeEqualityComparer.Equals(br.StartNode, startNode)).ToList();
            // If condition: this is the end of iteration
            if (downBranches.Count() == 0)
            {
                return;
            }
            if (downBranches.Count() == 1)
            {
                this.alreadyIncluded.Add(startNode);
                currTreeList.Add(downBranches.Single());
                GetGroupedConnectedBranches2Recursive(nodeTreeLinks, downBranches.Single().EndNode, currTreeList, masterTreeList);
                return;
            }
            // If this current start node is not already include, add to the list
            this.alreadyIncluded.Add(startNode);
            // Iterate all the downstream nodes
            for (int i = 0; i < downBranches.Count; i++)
            {
                if (i == 0)
                {
                    currTreeList.Add(downBranches[i]);
                    GetGroupedConnectedBranches2Recursive(nodeTreeLinks, downBranches[i].EndNode, currTreeList, masterTreeList);
                }
                else
                {
                    List<T> newTreeList = new List<T>();
                    newTreeList.Add(downBranches[i]);
                    masterTreeList.Add(newTreeList);
                    GetGroupedConnectedBranches2Recursive(nodeTreeLinks, downBranches[i].EndNode, newTreeList, masterTreeList);
                }
            }
        }

        public List<List<T>> GetSimplyConnectedBranches()
        {
            return GetSimplyConnectedBranches2();
        }

        public IEnumerable<List<T>> GetGroupedBranched()
        {
            return GetGroupConnectedBranches2();
        }

        /// <summary>
        /// Start is a node no branch enters and end is a node no branch leaves. Indexing [0] throws
        /// on empty input or if the branches close a loop.
        /// </summary>
        private static KeyValuePair<U, U> GetStartEndBranch(IEnumerable<T> branches)
        {
            // startNode = start node which the other nodes are not going into
            List<U> start = new List<U>(), end = new List<U>();
            foreach(var branch in branches)
            {
                if(start.Contains(branch.EndNode))
                {
                    start.Remove(branch.EndNode);
                }
                else
                {
                    end.Add(branch.EndNode);
                }
                if(end.Contains(branch.StartNode))
                {
                    end.Remove(branch.StartNode);
                }
                else
                {
                    start.Add(branch.StartNode);
                }
            }
            return new KeyValuePair<U, U>(start[0], end[0]);
        }
    }
}
