/*
 * Gives each pipe connection a tree level by walking neighbour links from a root, and groups the
 * connections by level. SortInReverseOrder first clears IsVisited and Order on the whole list. It
 * then takes as root the first connection that has an undefined external source and walks
 * NodeConnection from it. The result is keyed by level in descending order, so the deepest
 * connections are enumerated first.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.GraphAlgorithm;

namespace DALSARIO.LoopWin.Engine.ConnectionAnalysis
{
    //LoopGroup woking
    internal class LoopConnectionWorker
    {
        public List<PipeConnection> LoopList { get; private set; }

        public LoopConnectionWorker(List<PipeConnection> loopList)
        {
            LoopList = loopList;
        }
        #region TREE_TRAVERSAL
        /// <summary>
        /// Marks every unvisited neighbour at level currIndex + 1 before recursing into any of
        /// them, then recurses into each in list order. A connection keeps the level from whichever
        /// call marks it first and is never re-levelled.
        /// </summary>
        private static void BreadthFirstTraversal(int currIndex, PipeConnection pipeConnection, SortedDictionary<int, List<PipeConnection>> treeOrders)
        {
            List<KeyValuePair<Vertex, PipeConnection>> nodeConnections = pipeConnection.NodeConnection;
            List<PipeConnection> newConnections = new List<PipeConnection>();
            foreach (KeyValuePair<Vertex, PipeConnection> nodeConnection in nodeConnections)
            {
                if (!nodeConnection.Value.IsVisited)
                {
                    SetTreeOrder(treeOrders, currIndex + 1, nodeConnection.Value);
                    newConnections.Add(nodeConnection.Value);
                }
            }
            foreach (PipeConnection newConnection in newConnections)
            {
                BreadthFirstTraversal(currIndex + 1, newConnection, treeOrders);
            }

        }
        private static void SetTreeOrder(SortedDictionary<int, List<PipeConnection>> treeOrders, int currIndex, PipeConnection pipeConnection)
        {
            if (!treeOrders.ContainsKey(currIndex))
                treeOrders.Add(currIndex, new List<PipeConnection>());
            // Setting IsVisited at the moment of ordering stops later neighbours from adding the
            // same connection to a second level.
            pipeConnection.IsVisited = true;
            treeOrders[currIndex].Add(pipeConnection);
            pipeConnection.Order = currIndex;
        }
        #endregion

        #region METHODS
        public SortedDictionary<int, List<PipeConnection>> SortInReverseOrder()
        {
            //reset all loop created trees
            LoopList.ForEach(loop => { loop.IsVisited = false; });
            LoopList.ForEach(loop => { loop.Order = -1; });

            // First throws InvalidOperationException when no connection has an undefined external
            // source. Connections not reachable from the root keep Order -1 and are absent from
            // the result.
            PipeConnection firstLoop = LoopList.First(loop => loop.UndefinedExtSources.Count > 0);
            SortedDictionary<int, List<PipeConnection>> treeOrders = new SortedDictionary<int, List<PipeConnection>>(IntReverseComparer.Create());
            SetTreeOrder(treeOrders, 0, firstLoop);
            BreadthFirstTraversal(0, firstLoop, treeOrders);
            return treeOrders;
        }
        #endregion

        #region INTERNAL_CLASSES
        private class IntReverseComparer : IComparer<int>
        {
            public static IntReverseComparer Create()
            {
                return new IntReverseComparer();
            }
            public int Compare(int x, int y)
            {
                // Compare(0, 2) is 2, so level 2 sorts before level 0 and the levels enumerate as
                // 2, 1, 0.
                return y - x;
            }
        }
        #endregion
    }
}
