/*
 * Builds a spanning tree by growing a forest. Vertices are visited in order of how many edges they
 * have, most first, and each unvisited incident edge either starts a new tree, extends one tree or
 * joins two trees. An edge whose ends both already lie in one tree is skipped. The shared
 * Edge.IsVisited flag is reset first, so each edge is considered once. The result must be one
 * tree.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm
{
    internal class SpanningTreeAlgoEnhance : SpanningTreeAlgorithm
    {
        public SpanningTreeAlgoEnhance(Graph graph)
            : base(graph)
        { }

        private bool IsEndConnected(Edge edge, Vertex v1)
        {
            return edge.StartNode == v1 || edge.EndNode == v1;
        }

        /// <summary>
        /// Collects which endpoints of the edge are touched by the tree's edges: none gives
        /// NotConnected, one gives ConnectAtOneEnd, and both give BothConnected.
        /// </summary>
        private ConnectionType GetConnectionType(Tree tree, Edge edge)
        {
            List<Edge> edges = tree.Edges;
            Dictionary<Vertex, int> connectNodes = new Dictionary<Vertex, int>();
            foreach (Edge e in edges)
            {
                bool startBin = IsEndConnected(e, edge.StartNode);
                bool endBin = IsEndConnected(e, edge.EndNode);
                // A tree edge touching both endpoints joins the same two vertices as the new edge,
                // and this case throws.
                if (startBin && endBin) { throw new CycleBaseAlgoException(); }
                if (startBin)
                {
                    connectNodes[edge.StartNode] = 0;
                }
                if (endBin)
                {
                    connectNodes[edge.EndNode] = 0;
                }
            }
            if (connectNodes.Keys.Count == 0)
            { return ConnectionType.NotConnected; }
            else if (connectNodes.Keys.Count == 1)
            { return ConnectionType.ConnectAtOneEnd; }
            else
            { return ConnectionType.BothConnected; }
        }

        /// <summary>
        /// Returns null as soon as some tree touches both ends, because adding the edge would close
        /// a cycle. Otherwise returns, in ascending order, the indices of trees touching one end.
        /// </summary>
        private List<int> GetTreeList(List<Tree> trees, Edge edge)
        {
            List<int> treeList = new List<int>();
            for (int i = 0; i < trees.Count; i++)
            {
                Tree tree = trees[i];
                ConnectionType connectionType = GetConnectionType(tree, edge);
                if (connectionType == ConnectionType.BothConnected)
                {
                    return null;
                }
                else if (connectionType == ConnectionType.ConnectAtOneEnd)
                {
                    treeList.Add(i);
                }
            }
            return treeList;
        }

        public override List<Edge> GetSpanningTree()
        {
            List<Tree> trees = new List<Tree>();
            var vertexEdgeDic = Graph.GenerateLinks(Graph.Edges);
            // Higher-degree vertices are visited first. Vertices with equal degree keep dictionary
            // order.
            var orderedlist = from row in vertexEdgeDic orderby row.Value.Count descending select row;
            SetVisitToFalse(vertexEdgeDic);
            foreach (var row in orderedlist)
            {
                GetSpanningTree(trees, row.Value);
            }
            // Several trees mean the edges never joined into one component, and a graph with no
            // edges yields zero trees. Both cases throw.
            if (trees.Count != 1)
            {
                throw new CycleBaseAlgoException();
            }
            return trees[0].Edges;
        }

        private static void SetVisitToFalse(Dictionary<Vertex, List<Edge>> vertexEdgeDic)
        {
            foreach (Vertex v in vertexEdgeDic.Keys)
            {
                foreach (Edge edge in vertexEdgeDic[v])
                {
                    edge.IsVisited = false;
                }
            }
        }

        private void GetSpanningTree(List<Tree> trees, List<Edge> edges)
        {
            foreach (Edge edge in edges)
            {
                if (edge.IsVisited == false)
                {
                    GetSpanningTrees(trees, edge);
                }
            }
        }

        private void GetSpanningTrees(List<Tree> trees, Edge edge)
        {
            edge.IsVisited = true;
            var treeList = GetTreeList(trees, edge);
            if (treeList == null)
            {
                return;
            }
            else if (treeList.Count == 0)
            {
                // Neither end touches any tree, so the edge seeds a new tree.
                Tree tree = new Tree(new List<Edge>() { edge });
                trees.Add(tree);
            }
            else if (treeList.Count == 1)
            {
                trees[treeList[0]].Edges.Add(edge);
            }
            else if (treeList.Count == 2)
            {
                // treeList is ascending, so treeList[1] > treeList[0]. Removing the higher index
                // leaves treeList[0] pointing at the same tree.
                List<Edge> edges = trees[treeList[1]].Edges;
                trees.RemoveAt(treeList[1]);
                trees[treeList[0]].Edges.AddRange(edges);
                trees[treeList[0]].Edges.Add(edge);
            }
            else { throw new CycleBaseAlgoException(); }
        }
    }
}
