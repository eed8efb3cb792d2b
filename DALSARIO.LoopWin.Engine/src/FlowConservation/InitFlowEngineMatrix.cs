/*
 * Solves for an initial flow on each edge of a loop network so that flow is conserved at its
 * nodes. ComputeInitialFlow builds each node's net source from the connection's internal and
 * defined external sources, fixes the edges that CycleAlgorithm reports as non-spanning at zero
 * flow, and uses ConstructSourceEquation to write one incidence row per node over the remaining
 * edges. SourceStructureMatrixConvertor turns those rows into A and B, which alglib's dense solver
 * solves. The solved flows and the zero-fixed edges are then stored together in EdgeDistribution.
 */
using DALSARIO.GraphAlgorithm;
using DALSARIO.LoopWin.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.LoopWin.Engine.ConnectionAnalysis;

namespace DALSARIO.LoopWin.Engine.FlowConservation
{
    class InitFlowEngineMatrix : IInitFlowEngine
    {
        public InitFlowEngineMatrix(LoopConnection loopConnection)
        {
            Connection = loopConnection;
            // Starts empty and is filled only by ComputeInitialFlow; a second call on the same
            // instance would add keys that already exist, and Dictionary.Add throws on those.
            EdgeDistribution = new Dictionary<DirectionEdge, double>();
        }

        public LoopConnection Connection { get; private set; }

        public void ComputeInitialFlow()
        {
            // Internal sources count as positive and external sources as negative here, so a node
            // with an internal source of 5 gets 5.
            Dictionary<Vertex, double> outGoingSource = ComputeOutGoingSource();

            List<Edge> edges = Connection.GetDistinctEdges();

            // Each non-spanning edge is fixed at 0.0 and taken out of the unknowns, so only the
            // spanning-tree edges are left to solve for.
            Dictionary<DirectionEdge, double> initEdgeSource = ConstructInitialEdgeFlow3();

            ConstructSourceEquation constructSourceEquation = new ConstructSourceEquation(edges, outGoingSource, initEdgeSource);

            SourceStructureMatrixConvertor convertor = new SourceStructureMatrixConvertor(constructSourceEquation.Compute());
            convertor.Convert();

            double[,] matrixA = convertor.A;

            double[] matrixB = convertor.B;

            // rmatrixsolve takes A as an n by n matrix with n = B.Length, so the rows must match
            // the unknown edges in number; the returned array holds one flow per column, in column
            // order.
            alglib.rmatrixsolve(matrixA, matrixB.Length, matrixB, out int terminate, out alglib.densesolverreport rep, out double[] edgeDistribution);

            // Get the edge distribution from the solved matrix.
            for (int i = 0; i < edgeDistribution.Length; i++)
            {
                // InvolvedEdges is recomputed with the same filter over the same edge list that
                // built the coefficient columns, so index i here names the same edge as column i.
                Edge edge = constructSourceEquation.InvolvedEdges[i];
                this.EdgeDistribution.Add(new DirectionEdge(edge), edgeDistribution[i]);
            }

            // Add the initial edge source into the final edge distribution
            foreach (var oneDirEdgeSource in initEdgeSource)
            {
                this.EdgeDistribution.Add(oneDirEdgeSource.Key, oneDirEdgeSource.Value);
            }

            GetSourceConservationDict();
        }

        /// <summary>
        /// Checks the balance at each distinct node of every cycle in CycleGroup, using the flows
        /// already in EdgeDistribution, so it is only meaningful after ComputeInitialFlow has
        /// filled them.
        /// </summary>
        internal Dictionary<Vertex, double> GetSourceConservationDict()
        {
            List<Vertex> allNodes = Connection.CycleGroup.SelectMany(cycle => cycle.NodeList).Distinct().ToList();

            return SumVertexSource(allNodes);
        }

        /// <summary>
        /// Compute the sum of all positive and negative source at nodes.
        /// </summary>
        /// <param name="allNodes">A list of distinct nodes in the loop.</param>
        /// <returns>The summed source at each node.</returns>
        private Dictionary<Vertex, double> SumVertexSource(List<Vertex> allNodes)
        {
            Dictionary<Vertex, double> ret = new Dictionary<Vertex, double>();

            foreach (Vertex vertex in allNodes)
            {
                // The node source is added with the opposite sign to ComputeOutGoingSource, so it
                // offsets the edge flow at the point; a node with internal source 5 adds -5 here.
                double summedSource = this.EdgeDistribution.GetSourceAtPoint(vertex) + this.GetInternalAndExternalSource(vertex);

                ret.Add(vertex, summedSource);
            }

            return ret;
        }

        private double GetExternalSource(Vertex vertex)
        {
            // Sums every matching external row, so duplicates add up; with no match the sum is
            // 0.0. A row with no SourceValue throws.
            return this.Connection.DefinedExtSources.Where(row => row.Vertex == vertex).Sum(row => row.SourceValue.Value);
        }

        private double GetInternalAndExternalSource(Vertex vertex)
        {
            // Internal sources take precedence: external sources at a vertex count only when it
            // has no internal source, matching ComputeOutGoingSource.
            if (this.Connection.IntSources.FindAll(vert => vert.Vertex == vertex).Count == 0)
            {
                return this.GetExternalSource(vertex);
            }
            // Rows with no value are skipped, and the sum is negated.
            return -this.Connection.IntSources.Where((VertexSource source) => source.Vertex == vertex).Where((VertexSource source) => source.SourceValue.HasValue).Sum((VertexSource source) => source.SourceValue.Value);
        }

        /// <summary>
        /// Picks zero-flow edges around currVertex from all but its last edge. An edge is picked
        /// when existingEdges holds neither it nor any edge touching its far vertex. Picks made in
        /// this call are not checked against each other.
        /// </summary>
        private Dictionary<DirectionEdge, double> PresetEdgeSource(Dictionary<Vertex, List<Edge>> vertexConnection, Vertex currVertex, List<Edge> childEdges, Dictionary<DirectionEdge, double> existingEdges)
        {
            int count = childEdges.Count;
            int endIndex = count - 1;

            Dictionary<DirectionEdge, double> presetEdgeSource = new Dictionary<DirectionEdge, double>();

            // Stopping at count - 1 leaves the last edge of the vertex unpicked; a vertex with one
            // edge yields nothing.
            for (int i = 0; i < endIndex; i++)
            {
                Edge edge = childEdges[i];

                // if existing edge do contain edge, nothing to do here
                if (existingEdges.Keys.Any(key => key.IsEqualEdge(edge)))
                {
                    continue;
                }

                Vertex nextVertex = edge.GetNextNode(currVertex);

                var existingEdgesContainingNextVertex = existingEdges.Where(ed => ed.Key.Contains(nextVertex)).ToList();
                // this edge push flow in to nextVertex.
                if (existingEdgesContainingNextVertex.Count < 1)
                {
                    presetEdgeSource.Add(new DirectionEdge(edge), 0.0);
                }

            }

            return presetEdgeSource;
        }

        private Dictionary<DirectionEdge, double> ConstructInitialEdgeFlow3()
        {
            // Zero is stored as the flow of every non-spanning edge the CycleAlgorithm returns for
            // the graph of distinct edges.
            Dictionary<DirectionEdge, double> ret = new CycleAlgorithm(new Graph(Connection.GetDistinctEdges())).GetNonSpanningEdge().ToDictionary(
                edge => new DirectionEdge(edge),
                edge => 0.0);

            return ret;
        }

        private Dictionary<DirectionEdge, double> ConstructInitialEdgeFlow2()
        {
            Dictionary<DirectionEdge, double> ret = new Dictionary<DirectionEdge, double>();
            // Takes one edge per common cycle: the first edge in the cycle's EdgeList that is not
            // yet in the result.
            foreach (Cycle cycle in Connection.CycleGroup.CommonCycles)
            {
                DirectionEdge edge = FindTheEdge(ret, cycle);
                ret.Add(edge, 0.0);
            }

            return ret;
        }

        private static DirectionEdge FindTheEdge(Dictionary<DirectionEdge, double> directionEdgeDict, Cycle cycle)
        {
            foreach (Edge edge in cycle.EdgeList)
            {
                if (!directionEdgeDict.ContainsEdge(edge))
                {
                    return new DirectionEdge(edge);
                }
            }

            // Reached only when every edge of the cycle is already chosen, and returns a default
            // DirectionEdge.
            return new DirectionEdge();
        }

        private Dictionary<DirectionEdge, double> ConstructInitialEdgeFlow()
        {
            Dictionary<Vertex, List<Edge>> allVertexConnection = ComputeVertexConnection(Connection.GetDistinctEdges());
            Dictionary<DirectionEdge, double> initDirectionalEdges = new Dictionary<DirectionEdge, double>();

            // <remarks>The flow passes the common cycle edges should have zero flow.</remarks> 
            int commonCycleCount = Connection.CycleGroup.CommonCycles.Count;

            foreach (Vertex vertex in allVertexConnection.Keys)
            {
                Dictionary<DirectionEdge, double> preset = PresetEdgeSource(allVertexConnection, vertex, allVertexConnection[vertex], initDirectionalEdges);
                // The countdown can pass zero: with 2 common cycles, picks of 1 then 2 leave -1,
                // so the loop stops holding 3 edges.
                commonCycleCount -= preset.Count;

                foreach (var keyval in preset)
                {
                    initDirectionalEdges.Add(keyval.Key, keyval.Value);
                }

                if (commonCycleCount <= 0)
                {
                    break;
                }
            }

            return initDirectionalEdges;
        }

        /// <summary>
        /// Compute the connection of each <see cref="Vertex"/>
        /// and all <see cref="Edge"/> connecting to the <see cref="Vertex"/>.
        /// </summary>
        /// <param name="edgeList">The edges.</param>
        /// <returns>Dictionary of key: <see cref="Vertex"/> and value: <see cref="List{Edge}"/>,
        /// where the <see cref="List{Edge}"/> contain all edges that connect to corresponding <see cref="Vertex"/>.</returns>
        static Dictionary<Vertex, List<Edge>> ComputeVertexConnection(List<Edge> edgeList)
        {
            // Each edge is listed under both of its end nodes, so a node's list holds every edge
            // touching it, in edge-list order.
            Dictionary<Vertex, List<Edge>> ret = new Dictionary<Vertex, List<Edge>>();

            foreach (Edge edge in edgeList)
            {
                if (!ret.ContainsKey(edge.StartNode))
                {
                    ret.Add(edge.StartNode, new List<Edge>());
                }
                ret[edge.StartNode].Add(edge);

                if (!ret.ContainsKey(edge.EndNode))
                {
                    ret.Add(edge.EndNode, new List<Edge>());
                }
                ret[edge.EndNode].Add(edge);
            }

            return ret;
        }

        /// <summary>
        /// Compute the outgoing source of node.
        /// </summary>
        /// <returns>Dictionary of outgoing source with node.</returns>
        private Dictionary<Vertex, double> ComputeOutGoingSource()
        {
            Dictionary<Vertex, double> outgoingSource = new Dictionary<Vertex, double>();

            for (int i = 0; i < Connection.IntSources.Count; i++)
            {
                // Uses Dictionary.Add, so two internal sources at one vertex throw, as does a
                // missing SourceValue.
                outgoingSource.Add(Connection.IntSources[i].Vertex,
                    Connection.IntSources[i].SourceValue.Value);
            }

            for (int i = 0; i < Connection.DefinedExtSources.Count; i++)
            {
                // External sources are negated and skipped where an internal source already
                // claimed the vertex.
                if (!outgoingSource.ContainsKey(Connection.DefinedExtSources[i].Vertex))
                {
                    outgoingSource.Add(Connection.DefinedExtSources[i].Vertex,
                    -Connection.DefinedExtSources[i].SourceValue.Value);
                }
            }

            return outgoingSource;
        }

        public Dictionary<DirectionEdge, double> EdgeDistribution { get; private set; }

        #region Private classes

        #region SourceStructureMatrixConvertor

        /// <summary>
        /// Copies per-vertex rows into the dense A and B arrays the solver takes, one row per
        /// vertex in the dictionary's enumeration order.
        /// </summary>
        private class SourceStructureMatrixConvertor
        {
            private Dictionary<Vertex, SourceStructure> SourceStructure { get; set; }

            public double[,] A { get; set; }
            public double[] B { get; set; }

            public SourceStructureMatrixConvertor(Dictionary<Vertex, SourceStructure> sourceStructures)
            {
                this.SourceStructure = sourceStructures;
            }

            public void Convert()
            {
                // The column count comes from the first entry, so every row must have that length;
                // an empty dictionary makes First throw.
                A = new double[SourceStructure.Count, SourceStructure.First().Value.EdgeCoefficient.Length];
                B = new double[SourceStructure.Count];
                int count = 0;
                foreach (Vertex vertex in SourceStructure.Keys)
                {
                    for (int i = 0; i < SourceStructure[vertex].EdgeCoefficient.Length; i++)
                    {
                        A[count, i] = SourceStructure[vertex].EdgeCoefficient[i];
                    }
                    // B holds each vertex's known net source, the right-hand side matching row
                    // count of A.
                    B[count] = SourceStructure[vertex].Source;
                    count++;
                }
            }
        }

        #endregion

        #endregion
    }
}
