/*
 * Holds the edge list of an undirected graph and builds vertex-to-edge lookups from it.
 * GenerateLinks maps each vertex to the edges touching it. ReOrderCycle uses such a map for a
 * depth-first walk from the first edge's start vertex that records, for each edge, the vertex it
 * was first reached from. It then reverses a cycle's node list when the cycle's first edge was
 * reached from its other end. Add rejects edges already present in either direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm
{
    public class Graph
    {
        private List<Edge> edges;
        public Dictionary<Vertex, List<Edge>> VertexDictionary { get; private set; }
        /// <summary>
        /// Returns the stored list itself, not a copy, so changes made through Edges change the
        /// graph.
        /// </summary>
        public List<Edge> Edges => SortEdges();

        public Graph()
            : this(new List<Edge>())
        {
        }

        public Graph(params Edge[] givenEdges)
            : this(givenEdges.ToList())
        {

        }

        public Graph(List<Edge> givenEdges)
        {
            // Keeps the caller's list; later Add calls append to it.
            edges = givenEdges;

        }

        /// <summary>
        /// 주어진 사이클들을 계산하여 시계 방향이나 반시계 방향으로 가도록 만들어줌.
        /// </summary>
        /// <param name="cycle"></param>
        internal void ReOrderCycle(Cycle cycle)
        {
            this.ReOrderCycle(new List<Cycle>() { cycle });
        }
        internal void ReOrderCycle(List<Cycle> cycles)
        {
            //사전을 만들어 보자.
            var edgeFirstVertexDict = this.GenerateEdgeFirstVertexList();

            foreach (var cycle in cycles)
            {
                var edge1 = cycle.EdgeList[0];
                // Example: if the walk first reached cycle edge 2:5 from vertex 5, that differs
                // from its StartNode 2, so the cycle's node list is reversed; only NodeList
                // changes, not EdgeList.
                if (edgeFirstVertexDict[edge1] != edge1.StartNode)
                {
                    cycle.NodeList.Reverse();
                }
            }
        }

        private Dictionary<Edge, Vertex> GenerateEdgeFirstVertexList()
        {
            // Reads Edges[0], so the graph needs at least one edge; the walk starts from that
            // edge's StartNode.
            var firstEdge = this.Edges[0];
            this.Edges.ForEach(edge => edge.IsVisited = false);

            var vertexEdgeDic = GenerateLinks(this.Edges);
          
            var edgeFirstVertexDict = new Dictionary<Edge, Vertex>();

            var startVertex = firstEdge.StartNode;

            //재귀를 이용해서 정점을 생성함

            TreeRecursion(vertexEdgeDic, edgeFirstVertexDict, startVertex);

            return edgeFirstVertexDict;
        }

        /// <summary>
        /// 주어진 정점부터 재귀적으로 따라가며 각 에지를 처음 만난 정점을 기록함.
        /// </summary>
        /// <param name="vertexEdgeDic"></param>
        /// <param name="edgeFirstVertexDict"></param>
        /// <param name="startVertex"></param>
        private static void TreeRecursion(Dictionary<Vertex, List<Edge>> vertexEdgeDic, Dictionary<Edge, Vertex> edgeFirstVertexDict, Vertex startVertex)
        {
            foreach (var edge in vertexEdgeDic[startVertex])
            {
                // Each edge is recorded once, by the first vertex that reaches it; skipping
                // recorded edges is what stops the recursion on a cycle. Only edges reachable from
                // the start vertex get an entry.
                if (edgeFirstVertexDict.ContainsKey(edge))
                {
                    continue;
                }

                edgeFirstVertexDict.Add(edge, startVertex);
                var nextVertex = edge.GetNextNode(startVertex);

                TreeRecursion(vertexEdgeDic, edgeFirstVertexDict, nextVertex);
            }
        }

        private static void RecurseTrees(Dictionary<Edge, Vertex> edgeFirstVertexDict, Vertex startVertex, Edge edgeGiven)
        {

            if (!edgeFirstVertexDict.ContainsKey(edgeGiven))
            {
                edgeFirstVertexDict.Add(edgeGiven, startVertex);
            }

            startVertex = edgeGiven.GetNextNode(startVertex);
        }

        public void GenerateLinks()
        {
            // VertexDictionary stays null until this is called, and later Add calls do not refresh
            // it.
            this.VertexDictionary = GenerateLinks(edges);
        }

        /// <summary>
        /// 에지 필터 넣어서 관련 에지만 연결을 시킴
        /// </summary>
        /// <param name="Edges"></param>
        /// <returns></returns>
        public static Dictionary<Vertex, List<Edge>> GenerateLinks(List<Edge> Edges)
        {
            Dictionary<Vertex, List<Edge>> VertexDictionary = new Dictionary<Vertex, List<Edge>>();

            // Each edge is listed under both endpoints: 1:2 and 2:3 give 1→[1:2], 2→[1:2, 2:3],
            // 3→[2:3]. Vertices with no edges get no key.
            foreach (Edge e1 in Edges)
            {
                AddToDictionary(VertexDictionary, e1.StartNode, e1);
                AddToDictionary(VertexDictionary, e1.EndNode, e1);
            }
            return VertexDictionary;
        }

        private static void AddToDictionary(Dictionary<Vertex, List<Edge>> VertexDictionary, Vertex v1, Edge e1)
        {
            if (VertexDictionary.ContainsKey(v1))
            {
                VertexDictionary[v1].Add(e1);
                return;
            }
            VertexDictionary.Add(v1, new List<Edge>() { e1 });
        }

        public int NumberOfEdges
        {
            get
            {
                return edges.Count;
            }
        }

        public List<Vertex> Nodes
        {
            get
            {
                // Collects both endpoints of every edge, drops repeats by Vertex equality, then
                // sorts with Vertex's default ordering; the list is rebuilt on each read, and
                // NumberofNodes pays that cost too.
                List<Vertex> nodes = new List<Vertex>();
                List<Vertex> unique = new List<Vertex>();

                foreach (Edge e1 in edges)
                {
                    nodes.Add(e1.StartNode);
                    nodes.Add(e1.EndNode);
                }

                foreach (Vertex v1 in nodes)
                {
                    if (!unique.Contains(v1))
                        unique.Add(v1);
                }

                unique.Sort();
                return unique;
            }
        }

        public int NumberofNodes
        {
            get
            {
                return this.Nodes.Count;
            }
        }

        /// <summary>
        /// 주어진 에지를 추가 할 때 중복에 대한 예외 발생.
        /// </summary>
        /// <param name="edge"></param>
        public void Add(Edge edge)
        {
            foreach (Edge e1 in edges)
            {
                //중복 에지에 대한 예외 처리
                if ((e1.StartNode.Index == edge.StartNode.Index && e1.EndNode.Index == edge.EndNode.Index)
                    || (e1.StartNode.Index == edge.EndNode.Index && e1.EndNode.Index == edge.StartNode.Index))
                {
                    throw new ArgumentException("not a valid edge");
                }
            }

            edges.Add(edge);
        }

        /// <summary>
        /// 에지의 리스트를 받아 에지 리스트에 중복이 없도록 에지를 추가함.
        /// </summary>
        /// <param name="edges"></param>
        public void Add(List<Edge> edges)
        {
            // Edges are added one by one, so a duplicate partway through throws after the earlier
            // ones are already in. The parameter hides the field, but Add(edge) appends to the
            // field.
            edges.ForEach(edge => { Add(edge); });
        }

        public List<Edge> SortEdges()
        {
            return this.edges;
        }
    }
}
