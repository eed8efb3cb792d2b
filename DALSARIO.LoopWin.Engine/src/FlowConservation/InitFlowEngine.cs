using DALSARIO.GraphAlgorithm;
using DALSARIO.LoopWin.Engine.ConnectionAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Engine.FlowConservation
{
    /// <summary>
    /// main functioning for 1st phase.
    /// finding a pipe flow that meets the source devision.
    /// 
    /// </summary>
    class InitFlowEngine
    {
        public Dictionary<DirectionEdge, double> EdgeDistribution { get; private set; }
        /// <summary>
        /// The distinct pipe list is built again on every access.
        /// </summary>
        public List<Edge> EdgeList { get { return Connection.GetDistinctEdges(); } }
        public Dictionary<Vertex, List<Edge>> VertexConnection { get; private set; }
        public LoopConnection Connection { get; private set; }
        public InitFlowEngine(LoopConnection loopConnection)
        {
            Connection = loopConnection;
            EdgeDistribution = new Dictionary<DirectionEdge, double>();
        }
        private Dictionary<DirectionEdge, double> GenDistributedSource(Vertex startNode)
        {
            // The available amount is the net flow already committed at the node plus the node's
            // own source term.
            var totalAvailableSource = EdgeDistribution.GetSourceAtPoint(startNode) + GetInternalAndExternalSource(startNode);
            // Only pipes that have no flow in either direction take part in the split.
            var relevantEdges = EdgeList.Where(edge => edge.StartNode == startNode || edge.EndNode == startNode)
                .Where(row => !NodeConnectionContains(row, EdgeDistribution)).ToList();
            var edgeSource = new Dictionary<DirectionEdge, double>();
            // edgeSource is still empty here, so remainingCount equals the number of unassigned
            // pipes at the start node. Each pipe gets an equal share, for example 30 split over 3
            // pipes gives 10 each. Pipes already filled in by the chain walk are taken out of both
            // the total and the divisor.
            AverageDistribution(totalAvailableSource, relevantEdges, edgeSource, relevantEdges.Count - edgeSource.Count, startNode);
            return edgeSource;
        }

        /// <summary>
        /// determine of every etch in relevantEdges
        /// which is to sort in accending sequence.
        /// Then, choice the first eage which had only one uncertain 
        /// conneaction node and did not be used calculating.
        /// Orther eages which had uncertain connection node has to wait
        /// until next step. Unitl every edge been determined.
        /// </summary>
        /// <param name="startNode"></param>
        /// <param name="totalAvailableSource"></param>
        /// <param name="relevantEdges"></param>
        /// <param name="edgeSource"></param>
        /// <returns></returns>
        private double SpecialDistribution(Vertex startNode, double totalAvailableSource, List<Edge> relevantEdges, Dictionary<DirectionEdge, double> edgeSource)
        {

            // The comparer sorts pipes so that the far end with the most unset pipes comes first.
            var comparer = new EdgeFlowComparer(VertexConnection, EdgeDistribution, startNode);
            relevantEdges.Sort(comparer);
            foreach (var edge in relevantEdges)
            {
                // The loop ends at the first pipe whose far end does not have exactly one unset
                // pipe left, so the pipes after it are not handled.
                if (!EdgeFlowComparer.IsEdgeFlowUnique(edge, VertexConnection, EdgeDistribution, startNode))
                    break;
                var edgeSourceVal = GetUniqueFlow(startNode, edge, EdgeDistribution);
                Vertex edgeVert = edge.GetNextNode(startNode);
                edgeSource.Add(new DirectionEdge(startNode, edgeVert), edgeSourceVal);
                // What is left over is returned for the pipes that were not set here.
                totalAvailableSource -= edgeSourceVal;
            }
            return totalAvailableSource;
        }
        private bool AlreadyUniquelyDetermined(Vertex currVertex, Dictionary<DirectionEdge, double> knownEdgeSource)
        {
            // The committed flows are copied so that proposed flows can be counted with them
            // without changing EdgeDistribution.
            var newDictionary = new Dictionary<DirectionEdge, double>(EdgeDistribution);
            newDictionary.AddRange(knownEdgeSource);
            var count = newDictionary.Where(keyValue => { return keyValue.Key.Contains(currVertex); }).Count();
            // True only when exactly one pipe at the node has no flow yet, counting both committed
            // flows and those proposed in this pass.
            return VertexConnection[currVertex].Count - count == 1;

        }

        private double GetExistingSource(Dictionary<DirectionEdge, double> knownEdgeSource, Vertex currVertex)
        {
            var newDictionary = new Dictionary<DirectionEdge, double>(EdgeDistribution);
            newDictionary.AddRange(knownEdgeSource);
            // A flow counts as inflow when the node is the second vertex of the directed pipe, and
            // as outflow otherwise.
            return newDictionary.Where(keyValue => { return keyValue.Key.Contains(currVertex); }).Sum(keyValue => { return keyValue.Key.SecondVertex == currVertex ? keyValue.Value : -keyValue.Value; });
        }

        private Edge GetUniqueEdge(Dictionary<Vertex, List<Edge>> vertDic, Vertex currVertex, Dictionary<DirectionEdge, double> knownEdgeSource)
        {
            var newDictionary = new Dictionary<DirectionEdge, double>(EdgeDistribution);
            newDictionary.AddRange(knownEdgeSource);
            var existingEdges = vertDic[currVertex];
            var determinedEdges = newDictionary.Keys.Where(edge => edge.Contains(currVertex))
                .Select(dEdge => new Edge(dEdge.FirstVertex, dEdge.SecondVertex));
            // Single throws unless exactly one pipe at the node is still without a flow. Callers
            // first check AlreadyUniquelyDetermined to make sure of this.
            return existingEdges.Except(determinedEdges).Single();

        }
        /// <summary>
        /// find out whether there is any edge has internam conection with other edges from same node.(which is redundancy)
        /// if there is, calculat the distributed source value in portion.
        /// else distribute averaging in portion
        /// </summary>
        /// <param name="totalAvailableSource"></param>
        /// <param name="relevantEdges"></param>
        /// <param name="edgeSource"></param>
        /// <returns></returns>
        private void AverageDistribution(double totalAvailableSource, List<Edge> relevantEdges, Dictionary<DirectionEdge, double> edgeSource, int remainingCount, Vertex startNode)
        {
            foreach (var edge in relevantEdges)
            {
                // The share is worked out again for every pipe from what is still left at the start
                // node and the number of pipes there that are still unset.
                var edgeSourceVal = (totalAvailableSource + edgeSource.Where(pair => pair.Key.Contains(startNode))
                    .Sum(pair => pair.Key.SecondVertex == startNode ? pair.Value : -pair.Value))
                    / (remainingCount - relevantEdges.Count(e => edgeSource.ContainsEdge(e)));
                // A pipe already set by an earlier chain walk keeps that value and gets no average
                // share.
                if (!edgeSource.ContainsEdge(edge))
                {
                    edgeSource.Add(new DirectionEdge(startNode, edge.GetNextNode(startNode)), edgeSourceVal);
                    Vertex currVertex = edge.GetNextNode(startNode);
                    // Walk along a chain of nodes that each have exactly one pipe left without a
                    // flow. Conservation then fixes that pipe's flow, so it is set directly
                    // instead of being averaged. The walk stops once it gets back to the start
                    // node.
                    while (AlreadyUniquelyDetermined(currVertex, edgeSource) && currVertex != startNode)
                    {
                        var connectEdge = GetUniqueEdge(VertexConnection, currVertex, edgeSource);
                        if (!edgeSource.ContainsEdge(connectEdge))
                        {
                            // The outflow is the net of the flows already known at this node,
                            // counted plus when they enter it and minus when they leave, plus the
                            // node's own source term. For example, 10 in, 0 out and a source term
                            // of -4 give 6 out.
                            edgeSourceVal = GetExistingSource(edgeSource, currVertex) + GetInternalAndExternalSource(currVertex);
                            edgeSource.Add(new DirectionEdge(currVertex, connectEdge.GetNextNode(currVertex)), edgeSourceVal);
                        }
                        currVertex = connectEdge.GetNextNode(currVertex);
                    }
                }
            }
        }

        /// <summary>
        /// express the mathod for cal a graph of edge flow from startnode to othe vert node
        /// vert node has an edge left with out flow
        /// </summary>
        /// <param name="startNode"></param>
        /// <param name="edge"></param>
        /// <param name="edgeDic"></param>
        /// <returns></returns>
        private double GetUniqueFlow(Vertex startNode, Edge edge, Dictionary<DirectionEdge, double> edgeDic)
        {
            var nextVert = edge.GetNextNode(startNode);
            var externalSource = GetExternalSource(nextVert);
            var dicSource = edgeDic.GetSourceAtPoint(nextVert);
            // The flow that balances the far node is its external source plus the net flow already
            // committed there.
            return externalSource + dicSource;
        }
        /// <summary>
        /// determin normaly passed source flow over edges.
        /// This method need be executed until all edge has been signed.
        /// </summary>
        /// <param name="unfinishedJobs"></param>
        private void FindFlowPerEdge(Queue<Vertex> unfinishedJobs)
        {
            // When the queue is empty the recursion ends, even if some pipes still have no flow.
            if (unfinishedJobs.Count == 0)
            {
                return;
            }
            Vertex vertex = unfinishedJobs.Dequeue();
            var edgeSourceDistribution = GenDistributedSource(vertex);
            foreach (var pair in edgeSourceDistribution)
            {
                // Add throws when a directed pipe is already present. GenDistributedSource only
                // returns pipes that are not in EdgeDistribution yet.
                EdgeDistribution.Add(pair.Key, pair.Value);
            }

            // Stop once every distinct pipe has a flow. This assumes each pipe is stored under
            // exactly one direction.
            if (EdgeList.Count == EdgeDistribution.Count) return;

            var currEdgeSourceDistribution = edgeSourceDistribution;
            // Only nodes touched by this step that still have pipes without a flow are added to
            // the queue.
            var newVertices = GetVertexWithOneEndConnected(currEdgeSourceDistribution);
            // Nodes with fewer NodeConnection entries are handled first.
            newVertices.Sort(CompareVertexWellConnect);
            foreach (var newVert in newVertices)
            {
                // A node already waiting in the queue is not added again. A node may still come
                // back later if a new step touches it again.
                if (!unfinishedJobs.Contains(newVert))
                    unfinishedJobs.Enqueue(newVert);
            }
            // There is one nested call for each processed node, so the stack grows with the number
            // of nodes visited.
            FindFlowPerEdge(unfinishedJobs);
        }

        private List<Vertex> GetVertexWithOneEndConnected(Dictionary<DirectionEdge, double> currEdgeSourceDistribution)
        {
            var edges = currEdgeSourceDistribution.Keys.SelectMany(edge => { return new List<Vertex> { edge.FirstVertex, edge.SecondVertex }; });
            // Keeps each touched node that has fewer pipes with a flow than pipes in total.
            return edges.Distinct().Where(vert => EdgeDistribution.GetConnectedEdgeCount(vert) < VertexConnection[vert].Count).ToList();
        }

        private int CompareVertexWellConnect(Vertex vert1, Vertex vert2)
        {
            var vert1UnknowCount = Connection.NodeConnection.Count(node => node.Key == vert1);
            var vert2UnknowCount = Connection.NodeConnection.Count(node => node.Key == vert2);

            if (vert1UnknowCount > vert2UnknowCount)
            {
                return 1;
            }
            else if (vert1UnknowCount == vert2UnknowCount)
            {
                return 0;
            }
            else
                return -1;
        }

        /// <summary>
        /// determin if one edge already have flow conservation defined
        /// </summary>
        /// <param name="edge"></param>
        /// <param name="edgeDic"></param>
        /// <returns></returns>
        private bool NodeConnectionContains(Edge edge, Dictionary<DirectionEdge, double> edgeDic)
        {
            // Direction is ignored, so a pipe counts as set whichever way its flow was stored.
            return edgeDic.Keys.Where(dEdge =>
                dEdge.FirstVertex == edge.StartNode && dEdge.SecondVertex == edge.EndNode ||
                dEdge.FirstVertex == edge.EndNode && dEdge.SecondVertex == edge.StartNode)
                .Count() > 0;
        }

        /// <summary>
        /// calculate source from circle Connection 
        /// </summary>
        /// <param name="vertex"></param>
        /// <returns></returns>
        private double GetExternalSource(Vertex vertex)
        {
            // Throws if a defined external source has no value.
            return Connection.DefinedExtSources.Where(row => row.Vertex == vertex).Sum(row => row.SourceValue.Value);
        }

        /// <summary>
        /// calculat from circle connection
        /// </summary>
        public void ComputeInitialFlow()
        {
            // Maps each node to every pipe that touches it. This must be built before the flow
            // search starts, because every later step looks nodes up in it.
            VertexConnection = ComputeVertexConnection(EdgeList);

            // The run starts at the first internal source whose value is zero or less. First
            // throws when there is none, and a source with no value is never picked.
            var intSource = Connection.IntSources.First(vert => vert.SourceValue <= 0);
            // Clearing lets the computation run again on the same instance.
            EdgeDistribution.Clear();
            var unfinishedJobs = new Queue<Vertex>();

            unfinishedJobs.Enqueue(intSource.Vertex);

            FindFlowPerEdge(unfinishedJobs);
            GetSourceConservationDict();
        }

        internal Dictionary<Vertex, double> GetSourceConservationDict()
        {
            // Covers every node that appears in any cycle, with each node counted once.
            var allNodes = Connection.CycleGroup.SelectMany(cycle => cycle.NodeList).Distinct().ToList();
            return SumVertexSource(allNodes);
        }

        private Dictionary<Vertex, double> SumVertexSource(List<Vertex> allNodes)
        {
            var dictionary = new Dictionary<Vertex, double>();
            foreach (var vertex in allNodes)
            {
                // The net committed flow plus the node's source term. A balanced node gives zero.
                var edgeDistrib = EdgeDistribution.GetSourceAtPoint(vertex) + GetInternalAndExternalSource(vertex);
                dictionary.Add(vertex, edgeDistrib);
            }
            return dictionary;
        }

        private static Dictionary<Vertex, List<Edge>> ComputeVertexConnection(List<Edge> edgeList)
        {
            // Each pipe is listed under both of its end nodes. A pipe whose two ends are the same
            // node is listed twice.
            var vertexConnection = new Dictionary<Vertex, List<Edge>>();
            foreach (var edge in edgeList)
            {
                if (!vertexConnection.ContainsKey(edge.StartNode))
                    vertexConnection.Add(edge.StartNode, new List<Edge>());
                vertexConnection[edge.StartNode].Add(edge);
                if (!vertexConnection.ContainsKey(edge.EndNode))
                    vertexConnection.Add(edge.EndNode, new List<Edge>());
                vertexConnection[edge.EndNode].Add(edge);
            }
            return vertexConnection;
        }
        internal Vertex GetNextVertex(Vertex vertex)
        {
            // Throws when no internal source sits at a node other than the given one.
            return Connection.IntSources.First(source => source.Vertex != vertex).Vertex;
        }

        private double GetInternalAndExternalSource(Vertex vertex)
        {
            // A node with an internal source uses only that source and ignores any external
            // source.
            if (Connection.IntSources.FindAll(vert => vert.Vertex == vertex).Count == 0)
                return GetExternalSource(vertex);
            // Internal source values are negated, and entries without a value are skipped.
            return -Connection.IntSources.Where(source => source.Vertex == vertex).Where(source => source.SourceValue.HasValue)
                .Sum(source => source.SourceValue.Value);
        }

        #region EdgeFlowComparer
        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Edge flow comparer. This class cannot be inherited.
        /// Desciption::
        /// comparing method class. firstly compar the first numb, and then then secand numb like age, height might do it.
        /// whether source of a edge is definite determind.depends on unknow connect vert quantity.
        /// 
        /// </summary>
        ///-------------------------------------------------------------------------------------------------
        internal class EdgeFlowComparer : IComparer<Edge>
        {
            private Dictionary<Vertex, List<Edge>> VertexConnection;
            private Dictionary<DirectionEdge, double> EdgeDic;
            private Vertex StartNode;
            ///-------------------------------------------------------------------------------------------------
            /// <summary>
            /// Initializes a new instance of the EdgeFlowComparer class. Desciption::{inital the edge vertex connect
            /// and values from EdgeDictionary}
            /// </summary>
            /// 
            ///
            /// <param name="vertexConnection">   connection of edges and its value.</param>
            /// <param name="edgeDic">            The edge dictionary that contains value of edges.</param>
            /// <param name="startNode">          The start node for this directional edge flow.</param>
            ///-------------------------------------------------------------------------------------------------

            public EdgeFlowComparer(Dictionary<Vertex, List<Edge>> vertexConnection, Dictionary<DirectionEdge, double> edgeDic, Vertex startNode)
            {
                VertexConnection = vertexConnection;
                EdgeDic = edgeDic;
                StartNode = startNode;
            }
            ///-------------------------------------------------------------------------------------------------
            /// <summary>
            /// Comparisons. Desciption::{calculat the given edges connection and sort from largest quantities}
            /// </summary>
            ///
            /// <param name="x">The first object to compare.</param>
            /// <param name="y">The second object to compare.</param>
            ///
            /// <returns>   A signed integer that indicates the relative values of x and y, as shown in the
            ///             following table.
            ///             <list type="table">
            ///             <listheader>
            ///             <term> Value</term> <description> Meaning</description></listheader>
            ///             <item>
            ///             <term> Less than zero</term>
            ///             <description> x is less than y.</description></item>
            ///             <item>
            ///             <term> Zero</term>
            ///             <description> x equals y.</description></item>
            ///             <item>
            ///             <term> Greater than zero</term>
            ///             <description> x is greater than y.</description></item></list> </returns>
            ///-------------------------------------------------------------------------------------------------
            public int Compare(Edge x, Edge y)
            {
                var xConnect = EdgeFlowRanking(x);
                var yConnect = EdgeFlowRanking(y);
                // Negating the difference gives a descending order by the number of unset pipes at
                // the far end.
                return -(xConnect - yConnect);
            }   
            ///-------------------------------------------------------------------------------------------------
            /// <summary>
            /// Edge flow ranking. Desciption::{ return the edge's endpoint connectio  }
            /// </summary>
            ///
            /// <param name="x">    The Edge.</param>
            ///
            /// <returns>   connect quantity with other edges as a sorting standard  </returns>
            ///-------------------------------------------------------------------------------------------------
            public int EdgeFlowRanking(Edge x)
            {
                return EdgeFlowRanking(EdgeDic, VertexConnection, StartNode, x);
            }
            ///-------------------------------------------------------------------------------------------------
            /// <summary>
            /// Determine if edge flow is unique. Desciption::{  if only one edge left undetermin at the endpoint is TRUE.}
            /// </summary>
            ///
            /// <param name="edge">             The edge.</param>
            /// <param name="vertexConnection">   connection try to determin.</param>
            /// <param name="edgeDic">          The edge dictionary  to have value.</param>
            /// <param name="startNode">        The start node for this directional edge flow.</param>
            ///
            /// <returns>   True if edge flow unique, false if not. </returns>
            ///-------------------------------------------------------------------------------------------------
            public static bool IsEdgeFlowUnique(Edge edge, Dictionary<Vertex, List<Edge>> vertexConnection, Dictionary<DirectionEdge, double> edgeDic, Vertex startNode)
            {
                return EdgeFlowRanking(edgeDic, vertexConnection, startNode, edge) == 1;
            }
            ///-------------------------------------------------------------------------------------------------
            /// <summary>
            /// Edge flow ranking. Desciption::{   if only one edge left undetermin at the endpoint is TRUE. (but after limitation)}
            /// </summary>
            ///
            /// <param name="edgeDic">            The edge dictionary  to have value.</param>
            /// <param name="vertexConnection">   connection try to determin.</param>
            /// <param name="startNode">          The start node for this directional edge flow.</param>
            /// <param name="edge">               The edge.</param>
            ///
            /// <returns>   Ranking value if   if only one edge left undetermin at the endpoint</returns>
            ///-------------------------------------------------------------------------------------------------
            public static int EdgeFlowRanking(Dictionary<DirectionEdge, double> edgeDic, Dictionary<Vertex, List<Edge>> vertexConnection, Vertex startNode, Edge edge)
            {
                var endNode = edge.GetNextNode(startNode);
                // The number of pipes at the far node that have no committed flow yet. A value of
                // 1 means conservation fixes the last pipe there.
                return vertexConnection[endNode].Count - edgeDic.GetConnectedEdgeCount(endNode);
            }
        }
        #endregion
    }
}
