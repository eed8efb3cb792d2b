using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm
{
    /// <summary>
    /// Finds a fundamental cycle basis for a graph. Each edge outside the spanning tree is closed
    /// into its shortest cycle through tree edges, and the resulting cycles are then morphed and
    /// oriented.
    /// </summary>
    public class CycleAlgorithm
    {
        public Graph Graph { get; private set; }
        internal SpanningTreeAlgorithm SpanTreeAlgo { get; set; }
        public List<Cycle> CycleBases { get; private set; }
        public Dictionary<Edge, List<Cycle>> EdgeCyclesDict { get; private set; }
        private Dictionary<Edge, Cycle> NonSpanningTreeAndCycle;
        private List<Edge> spanningTreeEdges;

        /// <summary>
        /// A null graph throws ArgumentNullException. The spanning tree algorithm is created here
        /// but only runs when GetSpanningTree is called.
        /// </summary>
        public CycleAlgorithm(Graph graph)
        {
            if (null != graph)
            {
                this.Graph = graph;
            }
            else
            {
                throw new ArgumentNullException("Graph is null");
            }

            this.SpanTreeAlgo = new SpanningTreeAlgoEnhance(this.Graph);
        }

        /// <summary>
        /// 나무 에지 중에 스패닝 트리와 겹치지 않는 에지만 걸러내는 알고리즘
        /// </summary>
        public List<Edge> GetNonSpanningEdge()
        {
            var spanningTreeEdges = this.GetSpanningTree();
            
            // Except compares edges by Edge.Equals, which ignores direction, so an edge stored
            // reversed still counts as a tree edge. Duplicate edges collapse into one.
            return this.Graph.Edges.Except(spanningTreeEdges).ToList();
        }

        /// <summary>
        /// 두 개 이상의 사이클을 가지고 있는 에지를 구하기 위한 사전
        /// </summary>
        /// <param name="cycles"></param>
        /// <returns></returns>
        internal static Dictionary<Edge, List<Cycle>> EdgeCycleDict(List<Cycle> cycles)
        {
            // Inverts cycle-to-edges into edge-to-cycles. An edge used by three cycles maps to a
            // list of those three cycles. Edges that belong to no cycle get no key.
            var edgeAndCycle = cycles.SelectMany(company => company.EdgeList, (company, person) => new {person, company})
                .ToLookup(x => x.person, x => x.company)
                .ToDictionary(x => x.Key, x => x.ToList());

            return edgeAndCycle;
        }



        /// <summary>
        /// 전체 에지 중 공통점이 없는 에지를 받아서 사이클 베이스를 도출하는 알고리즘
        /// </summary>
        public void FindAllCycleBases()
        {
            // The order matters. The cycles must exist before ReOrderCycle orients them, and the
            // edge map is built from the final cycle objects.
            this.CycleBases = this.GenerateCycleBases2();

            this.Graph.ReOrderCycle(this.CycleBases);

            this.EdgeCyclesDict = EdgeCycleDict(this.CycleBases);

            // This value is computed but never read. Removing it changes no state.
            var edgesInMoreThanTwoCycles = this.EdgeCyclesDict
                .Where(edCycle => edCycle.Value.Count > 2)
                .ToList();
        }

        /// <summary>
        /// 에지에 걸려있는 가장 갯수가 많은 사이클 구하기
        /// </summary>
        /// <param name="edgeCyclieList"></param>
        /// <returns></returns>
        private static KeyValuePair<Edge, Cycle> MostTouchedCycle(Dictionary<Edge, Cycle> edgeCyclieList, List<Edge> examinedEdges)
        {
            // An empty input returns a default pair whose Key and Value are null. Callers that
            // read Value on it will throw.
            if (edgeCyclieList.Count == 0)
            {
                return new KeyValuePair<Edge, Cycle>();
            }
            
            // Picks the cycle sharing the most edges with examinedEdges. Ties go to the first
            // entry in dictionary enumeration order.
            return edgeCyclieList.OrderByDescending(row => row.Value.TotNumberOfEdges(examinedEdges)).Take(1).ToList()[0];
        }


        /// <summary>
        /// 주어진 에지가 주어진 에지로 연결된 에지의 수가 가장 많은 사이클에 들어 가는지 확인함.
        /// </summary>
        /// <param name="cycle"></param>
        /// <param name="edges"></param>
        /// <param name="givenEdge"></param>
        internal static Edge CanFormSubCircle(KeyValuePair<Edge, Cycle> cycle, List<Edge> edges, Edge givenEdge)
        {
            // Only checks that both endpoints lie on the cycle's node list, not that the edge
            // itself is in the cycle.
            if (cycle.Value.NodeList.Contains(givenEdge.StartNode) && cycle.Value.NodeList.Contains(givenEdge.EndNode))
            {
                return cycle.Key;
            }

            return null;
        }

        /// <summary>
        /// 주어진 에지가 주어진 에지로 연결된 에지의 수가 가장 많은 사이클에 들어 가는지 확인함. 
        /// </summary>
        /// <param name="edgeCyclieList"></param>
        /// <param name="edges"></param>
        /// <param name="givenEdge"></param>
        internal static Edge CanFormSubCircle(Dictionary<Edge, Cycle> edgeCyclieList, List<Edge> edges, Edge givenEdge)
        {
            if (edgeCyclieList.Count == 0)
            {
                return null;
            }
            
            // Works on a copy, so the caller's list is never changed. The given edge is added so
            // that both of its endpoints are guaranteed keys in the link map.
            var upthedgelist = new List<Edge>(edges);
            if (!upthedgelist.Contains(givenEdge))
            {
                upthedgelist.Add(givenEdge);
            }
            var vertexEdgeList = Graph.GenerateLinks(upthedgelist);

            var dict = new Dictionary<Cycle, int>();
            var startPointEdges = vertexEdgeList[givenEdge.StartNode];
            var endPointEdges = vertexEdgeList[givenEdge.EndNode];



            //사이클에 걸려 있는 엣지 갯수가 1개 인 것 중에 가장 많이 겹치는 사이클을 찾음.

            var firstMostTouchedCycle = MostTouchedCycle(edgeCyclieList, startPointEdges);
            var secondMostTouchedCycle =MostTouchedCycle(edgeCyclieList, endPointEdges);

            var firstTouchedCount = firstMostTouchedCycle.Value.TotNumberOfEdges(startPointEdges);
            var secondTouchedCount = secondMostTouchedCycle.Value.TotNumberOfEdges(endPointEdges);

            // A touch count of one or less at both ends means the edge only grazes any cycle, so
            // no cycle is returned.
            if (firstTouchedCount <= 1 && secondTouchedCount <= 1)
            {
                return null;
            }
            
            // On equal counts the end-point cycle wins.
            if (firstTouchedCount > secondTouchedCount)
            {
                return firstMostTouchedCycle.Key;
            }
            
            return secondMostTouchedCycle.Key;
        }

        /// <summary>
        /// 정점이 연결된 에지가 없을 때까지 계속 연결된 에지로 넘어가 재등록함.
        /// </summary>
        /// <param name="spanningTreeEdge"></param>
        /// <param name="vertex"></param>
        /// <param name="vertexEdgeList"></param>
        /// <param name="startVertexes"></param>
        /// <returns></returns>
        private static Vertex GetEndVertex(Edge spanningTreeEdge, Vertex vertex,
            Dictionary<Vertex, List<Edge>> vertexEdgeList, List<Vertex> startVertexes)
        {
            // 연결된 에지중에 하나의 에지가 제거된 상태이고 남은 에지가 하나라면 다시 이 메소드를 부르고 그게 아니면 리턴함.
            var pivotEdgeList = vertexEdgeList[vertex]
                .Except(
                    new List<Edge>()
                    {
                        spanningTreeEdge
                    }).ToList();
            
            // Stops at a vertex whose degree is not two, counting the edge it arrived by. Every
            // visited vertex, including the stop vertex, is recorded in startVertexes.
            if (pivotEdgeList.Count() != 1)
            {
                startVertexes.Add(vertex);
                return vertex;
            }

            startVertexes.Add(vertex);

            var nextEdge = pivotEdgeList.Single();
            var nextNode = nextEdge.GetNextNode(vertex);
            
            return GetEndVertex(nextEdge, nextNode, vertexEdgeList, startVertexes);
        }



        /// <summary>
        /// 최종본
        /// 비 스패닝 트리 에지마다 나머지 에지로 가장 작은 사이클을 찾은 뒤 사이클들을 변형함.
        /// </summary>
        /// <returns></returns>
        private List<Cycle> GenerateCycleBases3()
        {
            // These fields are reset on every run, so repeated calls do not accumulate edges from
            // earlier runs.
            NonSpanningTreeAndCycle = new Dictionary<Edge, Cycle>();
            spanningTreeEdges = new List<Edge>();
            
            // 스패닝 트리 에지와 비 스패닝 트리 에지를 구분함.
            var edgesDict = this.DiffSpanningTreeNon();

            spanningTreeEdges = edgesDict[EdgeType.SpanningTree];
            var nonSpanningTreeEdges = edgesDict[EdgeType.NonSpanningTree];

            var cycleBases = new List<Cycle>();

            // Only tree edges remain, so each search finds the unique tree path between the
            // endpoints of a non-tree edge.
            var othersEdges = new List<Edge>(this.Graph.Edges.Except(nonSpanningTreeEdges).ToList());

            foreach (var complEdge in nonSpanningTreeEdges)
            {
                var allCommonCycles = BFS.BreadthFirstSearch(othersEdges, complEdge.StartNode, complEdge.EndNode);
                // One cycle per non-tree edge, so the basis size equals the number of edges minus
                // the number of tree edges.
                cycleBases.Add(this.ChooseUniqueCycle(allCommonCycles));
            }


            CycleCombine.CycleMorphingBoost morphingAlgo = new CycleCombine.CycleMorphingBoost(cycleBases);
            return morphingAlgo.StartMorphing();
        }

        /// <summary>
        /// 최종본
        /// 비 스패닝 트리 에지마다 나머지 에지로 가장 작은 사이클을 찾은 뒤 사이클들을 변형함.
        /// </summary>
        /// <returns></returns>
        internal List<Cycle> GenerateCycleBases2()
        {
            return GenerateCycleBases3();
        }


        /// <summary>
        /// 후보 사이클 중 정점 수가 가장 적은 사이클을 고름.
        /// </summary>
        /// <param name="candidateCycle"></param>
        /// <returns></returns>
        private Cycle ChooseUniqueCycle(List<Cycle> candidateCycle)
        {
            // Ties keep the earlier candidate. An empty candidate list makes Aggregate throw
            // InvalidOperationException.
            return candidateCycle.Aggregate((c1, c2) => c1.NodeList.Count < c2.NodeList.Count ? c1 : c2);
        }

        /// <summary>
        /// 단일 리스트만 남김.
        /// </summary>
        /// <param name="vertexList"></param>
        /// <returns></returns>
        private static List<List<Vertex>> RemoveRedundantList(List<List<Vertex>> vertexList)
        {
            // Expects at least two lists. If one list's vertices are all contained in the other's,
            // only that contained list is kept.
            if (vertexList[0].Except(vertexList[1]).Count() == 0)
            {
                return new List<List<Vertex>>() { vertexList[0] };
            }

            if (vertexList[1].Except(vertexList[0]).Count() == 0)
            {
                return new List<List<Vertex>>() { vertexList[1] };
            }

            return vertexList;
        }

        /// <summary>
        /// 모든 정점을 찾는 알고리즘
        /// </summary>
        /// <param name="vertDict"></param>
        /// <param name="startVertex"></param>
        /// <param name="lastVertex"></param>
        /// <returns></returns>
        private static List<List<Vertex>> FindAllVertex(Dictionary<Vertex, List<Edge>> vertDict, Vertex startVertex, Vertex lastVertex)
        {
            // 집어 넣음.
            var vertexList = new List<List<Vertex>>();

            foreach (var edge in vertDict[startVertex])
            {
                var vertices = new List<Vertex>();
                vertices.Add(startVertex);

                var nextVertex = edge.GetNextNode(startVertex);

                // Fills vertices in place by following degree-two links from each incident edge
                // until lastVertex is reached.
                FindAllVertex(vertDict, nextVertex, lastVertex, vertices, edge);
                vertexList.Add(vertices);
            }


            return vertexList;
        }
        /// <summary>
        /// 모든 정점을 찾는 알고리즘
        /// </summary>
        /// <param name="vertDict"></param>
        /// <param name="startVertex"></param>
        /// <param name="lastVertex"></param>
        /// <returns></returns>
        private static void FindAllVertex(Dictionary<Vertex, List<Edge>> vertDict, Vertex startVertex, Vertex lastVertex, List<Vertex> vertices, Edge currEdge)
        {
            vertices.Add(startVertex);

            if (startVertex == lastVertex) return;

            // Single throws unless the vertex has exactly one other edge, so every intermediate
            // vertex on the path must have degree two.
            var nextEdge = vertDict[startVertex].Except(new List<Edge>() { currEdge }).Single();
            var nextVertex = nextEdge.GetNextNode(startVertex);

            FindAllVertex(vertDict, nextVertex, lastVertex, vertices, nextEdge);
        }

        /// <summary>
        /// 에지의 양 끝 정점을 전부 추적을 해봄.
        /// 이 과정에서 이전 정점을 잊어버리기 때문에 추가로 리스트에 추가해야 함.
        /// </summary>
        /// <param name="vertexEdgeList"></param>
        /// <param name="edge"></param>
        /// <returns></returns>
        private static List<Vertex> GetLinkVertex(Dictionary<Vertex, List<Edge>> vertexEdgeList, Edge edge)
        {
            var firstVertexes = new List<Vertex>();
            var lastVertexes = new List<Vertex>();

            GetEndVertex(edge, edge.StartNode, vertexEdgeList, firstVertexes);
            // The start side is reversed so that the combined list runs from one chain end,
            // through the edge, to the other chain end.
            firstVertexes.Reverse();

            GetEndVertex(edge, edge.EndNode, vertexEdgeList, lastVertexes);
            

            var returnList =  new List<Vertex>();

            returnList.AddRange(firstVertexes);
            returnList.AddRange(lastVertexes);

            return returnList;
        }


        /// <summary>
        /// 에지를 스패닝 트리와 비 스패닝 트리 사이에 에지로 분리.
        /// </summary>
        /// <returns></returns>
        private Dictionary<EdgeType, List<Edge>> DiffSpanningTreeNon()
        {
            var spanningTree = this.GetSpanningTree();
            var nonSpaningTree = this.Graph.Edges.Except(spanningTree).ToList();

            var returnDic = new Dictionary<EdgeType, List<Edge>>();
            returnDic.Add(EdgeType.SpanningTree, spanningTree);
            returnDic.Add(EdgeType.NonSpanningTree, nonSpaningTree);

            return returnDic;
        }

        /// <summary>
        /// 스패닝 트리가 아닌 에지에서 연결을 한 개 제거해서 스패닝 트리한테 에지를 넘기는 알고리즘
        /// </summary>
        /// <param name="nonSpanningTree"></param>
        /// <returns></returns>
        private List<Edge> MoveSpanningTreeToEdge(List<Edge> nonSpanningTree)
        {
            // 스패닝 트리만 해당하는 에지 그래프를 생성.
            var spanningTreeEdges = new List<Edge>();

            var spanningTreeVertDict = Graph.GenerateLinks(this.Graph.Edges.Except(nonSpanningTree).ToList());
            foreach (var nonSpanningTreeEdge in nonSpanningTree)
            {
                spanningTreeEdges.Add(FindNeigbourEdge(spanningTreeVertDict, nonSpanningTreeEdge, nonSpanningTreeEdge.StartNode));
            }

            return spanningTreeEdges;
        }

        /// <summary>
        /// 양 정점으로 연결되어 있는 에지가 신뢰할 수 없으면 연결된 에지에 대한 꼬리를 계속해서 물다가 신뢰 할 수 있는 에지가 나오면 넘겨줌.
        /// </summary>
        /// <param name="vertexEdgeList"></param>
        /// <param name="edge"></param>
        /// <param name="firstVertex"></param>
        /// <returns></returns>
        private Edge FindNeigbourEdge(Dictionary<Vertex, List<Edge>> vertexEdgeList, Edge edge, Vertex firstVertex)
        {
            // Recursion continues only while both endpoints of the edge have degree one in the
            // tree map.
            if (vertexEdgeList[edge.StartNode].Count != 1 || vertexEdgeList[edge.EndNode].Count != 1)
            {
                return edge;
            }

            var candidateEgde = vertexEdgeList[firstVertex].Single();
            return FindNeigbourEdge(vertexEdgeList, candidateEgde, edge.GetNextNode(firstVertex));
        }

        public List<Edge> GetSpanningTree()
        {


            return this.SpanTreeAlgo.GetSpanningTree();
        }


    }
}
