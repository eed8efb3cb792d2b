using DALSARIO.GraphAlgorithm;
using DALSARIO.LoopWin.Engine.ConnectionAnalysis;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Engine.FlowConservation
{
    /// <summary>
    /// Helper class to do flow conservation analysis.
    /// </summary>
    internal class ConstructSourceEquation
    {
        /// <summary>
        /// Construct class <see cref="ConstructSourceEquation"/>.
        /// </summary>
        /// <param name="edges">The edges in the loop connections.</param>
        /// <param name="outGoingSource">The outgoing sources</param>
        /// <param name="initEdgeSource">The initial edge source.</param>
        public ConstructSourceEquation(List<Edge> edges, Dictionary<Vertex, double> outGoingSource, Dictionary<DirectionEdge, double> initEdgeSource)
        {
            Edges = edges;
            OutGoingSource = outGoingSource;
            InitialEdgeSource = initEdgeSource;
        }

        /// <summary>
        /// The involved edges.
        /// </summary>
        public List<Edge> Edges { get; private set; }

        /// <summary>
        /// Initial edge source.
        /// </summary>
        public Dictionary<DirectionEdge, double> InitialEdgeSource { get; private set; }

        /// <summary>
        /// The edges that have undefined edge flow from <see cref="InitialEdgeSource"/>.
        /// </summary>
        public List<Edge> InvolvedEdges => Edges.Where(edge => !InitialEdgeSource.ContainsEdge(edge)).ToList();

        /// <summary>
        /// The outgoing sources.
        /// </summary>
        public Dictionary<Vertex, double> OutGoingSource { get; private set; }

        /// <summary>
        /// Compute the source structure dictionary representing the matrix equation needed to produce result.
        /// </summary>
        /// <returns>The dictionary representation of the source structure.</returns>
        public Dictionary<Vertex, SourceStructure> Compute()
        {
            // Vertices are listed in first-seen order over the edges; a vertex that only appears
            // on an edge already in InitialEdgeSource still gets a row.
            List<Vertex> vertices = Edges.SelectMany<Edge, Vertex>(edge => new List<Vertex>() { edge.StartNode, edge.EndNode }).Distinct().ToList();
            Dictionary<Vertex, SourceStructure> result = new Dictionary<Vertex, SourceStructure>();
            // The last vertex is left out on purpose: the balance equations of a connected network
            // are linearly dependent, so one row is dropped to keep the system from being
            // singular.
            for (int i = 0; i < vertices.Count - 1; i++)
            {
                var map = FormulateSourceEquation(vertices[i]);
                // Each vertex appears once in the distinct list, so Add never meets a duplicate
                // key.
                result.Add(map.Key, map.Value);
            }
            return result;
        }

        #region Private methods

        private KeyValuePair<Vertex, SourceStructure> FormulateSourceEquation(Vertex vertex)
        {
            // The known flow from preset edges and the outgoing source together form the
            // right-hand side for this vertex.
            double source = this.FromInitialSource(vertex) + (this.OutGoingSource.ContainsKey(vertex) ? this.OutGoingSource[vertex] : 0.0);

            // The column order must match InvolvedEdges, because the solved vector is mapped back
            // to edges by that same index.
            List<Edge> edgeList = this.InvolvedEdges;
            double[] edgeCoefficient = new double[edgeList.Count];
            for (int i = 0; i < edgeList.Count; i++)
            {
                // An edge leaving the vertex gets -1 and an edge entering it gets +1. An edge that
                // does not touch the vertex keeps the default 0.
                if (edgeList[i].StartNode == vertex)
                {
                    edgeCoefficient[i] = -1.0;
                }
                else if (edgeList[i].EndNode == vertex)
                {
                    edgeCoefficient[i] = 1.0;
                }
            }

            return new KeyValuePair<Vertex, SourceStructure>(vertex, new SourceStructure(source, edgeCoefficient));
        }

        /// <summary>
        /// Compute the source flow at the provided vertex with known flow direction from any edge in <see cref="ConstructSourceEquation.InitialEdgeSource"/>.
        /// </summary>
        /// <param name="vertex">The vertex to compute the source.</param>
        /// <returns>The known source flow at <paramref name="vertex"/>.</returns>
        private double FromInitialSource(Vertex vertex)
        {
            // Only a single matching preset edge counts. If two or more preset edges start at the
            // vertex, this check fails and the backward check runs next.
            List<KeyValuePair<DirectionEdge, double>> forwardDegree = this.InitialEdgeSource.Where(edgeSource => (edgeSource.Key).FirstVertex == vertex).ToList();
            if (forwardDegree.Count() == 1)
            {
                return forwardDegree[0].Value;
            }
            List<KeyValuePair<DirectionEdge, double>> backwardDegree = this.InitialEdgeSource.Where(edgeSource => (edgeSource.Key).SecondVertex == vertex).ToList();
            if (backwardDegree.Count() == 1)
            {
                // The sign is flipped because a preset edge arriving at the vertex has the
                // opposite orientation to one leaving it.
                return -backwardDegree[0].Value;
            }
            return 0.0;
        }

        #endregion

    }
}
