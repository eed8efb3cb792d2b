/*
 * Sorts the nodes of a branch list into levels by walking edges backwards from chosen start nodes.
 * The constructor builds the node-to-edges map once, and every later call reads it. LastNodes
 * finds nodes whose edges all end at them, which suits GetRerverseOrder as start nodes; it returns
 * the levels deepest first.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
    public class BreadthFirstOrderCompute<U, T>
        where U : INode
        where T : IBranch<U>
    {
        public List<T> TreeList { get; }
        /// <summary>
        /// The traversal indexes this map directly, so every start node and every node it reaches
        /// must be a key.
        /// </summary>
        public Dictionary<U, List<T>> NodeConnection { get; }

        public BreadthFirstOrderCompute(List<T> treeList, IEqualityComparer<U> comparer = null)
        {
            TreeList = treeList;
            NodeConnection = ComputeNodeConnection(TreeList, comparer);
        }

        public IEnumerable<U> LastNodes()
        {
            // A node qualifies when each of its edges has it as EndNode. A node with no edges also
            // qualifies, since All is true on no elements.
            return NodeConnection.Where(
                    keyValue => keyValue.Value.All(
                        keyValueDrain => keyValueDrain.EndNode.Mark == keyValue.Key.Mark
                    ))
                .Select(keyValue => keyValue.Key);
        }

        /// <summary>
        /// Despite the name, this recurses depth-first. A node is added once per level, but it can
        /// appear at several levels when paths of different lengths reach it.
        /// </summary>
        private void BreadthFirstTraversal(int currIndex, U startNode,
            SortedDictionary<int, List<U>> treeOrders)
        {
            if (!treeOrders.ContainsKey(currIndex))
            {
                treeOrders.Add(currIndex, new List<U>());
            }

            if (!treeOrders[currIndex].Contains(startNode))
            {
                treeOrders[currIndex].Add(startNode);
            }

            // the node connection is in order no matter from 
            // the Start node or the end node of the edge
            foreach (T edge in NodeConnection[startNode])
            {
                U endNode = edge.GetNextNode(startNode);

                // Only edges pointing into startNode are followed, so the walk moves upstream one
                // level per edge.
                if (IsEqualOrder(startNode, endNode, edge))
                {
                    BreadthFirstTraversal(currIndex + 1, endNode, treeOrders);
                }
            }
        }

        /// <summary>
        /// True only when the edge runs from endNode to startNode, compared by Mark.
        /// </summary>
        private bool IsEqualOrder(U startNode, U endNode, T originalEdge)
        {
            // does not necesarily be equal, 
            // since it's bi-directional, create a lot of unnecessary nodes
            if (originalEdge.StartNode.Mark == endNode.Mark)
            {
                // the cycle cut is already removed
                if (originalEdge.EndNode.Mark == startNode.Mark)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// it's not bi-directional
        /// </summary>
        private static Dictionary<U, List<T>> ComputeNodeConnection(List<T> treeList,
            IEqualityComparer<U> comparer)
        {
            return NodeAnalysis<U, T>.ComputeConnection(treeList, comparer);
        }

        /// <summary>
        /// Reveresed order
        /// </summary>
        public SortedDictionary<int, List<U>> GetRerverseOrder(IEnumerable<U> startNodes)
        {
            // With the reversed comparer the highest level sorts first: for a chain A→B→C started
            // at C, the levels are 2:[A], 1:[B], 0:[C], in that order.
            SortedDictionary<int, List<U>> treeOrders = new SortedDictionary<int, List<U>>(IntReverseComparer.Create());

            foreach (U node in startNodes)
                BreadthFirstTraversal(0, node, treeOrders);

            return treeOrders;
        }

        private class IntReverseComparer : IComparer<int>
        {
            public static IntReverseComparer Create()
            {
                return new IntReverseComparer();
            }

            /// <summary>
            /// Negative when x is larger, so larger keys come first.
            /// </summary>
            public int Compare(int x, int y)
            {
                return y - x;
            }
        }
    }
}
