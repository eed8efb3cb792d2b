/*
 * Models one group of pipes that meets other groups at shared vertices, and solves the unknown
 * source values at those meeting points. GenConnection and FillConnection record each shared
 * vertex in both connections' NodeConnection lists. SetIntSources then creates a valueless
 * internal source for every shared or hanging vertex, and SetSource keeps only the external
 * sources that lie on this connection's vertices. CalRemainingSource needs Order to be set, which
 * SortInReverseOrder in LoopConnectionWorker does. It fills the internal sources one vertex at a
 * time, reading values already solved by neighbours of higher Order. DefinedExtSources and
 * UndefinedExtSources stay null until SetSource runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.GraphAlgorithm;
using DALSARIO.LoopWin.Data;

namespace DALSARIO.LoopWin.Engine.ConnectionAnalysis
{
    //Connection informaton corresponding who will contruct with others 
    internal abstract class PipeConnection
    {
        public bool IsVisited { get; set; }
        /// <summary>
        /// Each entry pairs a shared vertex with the neighbouring connection met there; a neighbour
        /// touching at two vertices has two entries.
        /// </summary>
        public List<KeyValuePair<Vertex, PipeConnection>> NodeConnection { get; internal set; }
        public int Order { get; set; }
        public List<VertexSource> DefinedExtSources { get; internal set; }
        public List<VertexSource> IntSources { get; internal set; }
        public List<Vertex> UndefinedExtSources { get; private set; }

        #region PRIVATE_FUNCTIONS
        /// <summary>
        /// Returns the solved value at the vertex, or 0 when no internal source exists there or it
        /// has no value yet.
        /// </summary>
        private double GetSource(Vertex vertex)
        {
            int sourceIndex = IntSources.FindIndex(row => row.Vertex == vertex);
            if (sourceIndex == -1)
                return 0;
            VertexSource vSource = IntSources[sourceIndex];
            if (!vSource.SourceValue.HasValue)
                return 0;
            return IntSources[sourceIndex].SourceValue.Value;
        }
        #endregion

        /// <summary>
        /// Computes the value that CalInternalSouces negates into the internal source at
        /// sourceNode. With one unknown left, it sums the known internal sources at other vertices
        /// and subtracts the defined external sources at other vertices not yet consumed. For
        /// example, internal Y = 2 and external A = 5 give 2 - 5 = -3, so the unknown becomes 3.
        /// With two or more unknowns, it takes only the defined external sources at sourceNode and
        /// records sourceNode as consumed. In both cases it adds the solved sources of higher-Order
        /// neighbours at sourceNode.
        /// </summary>
        private double GetSumKnownSource(Vertex sourceNode, List<Vertex> alreadyConsideredExternalSource)
        {
            List<VertexSource> knownExtSources = DefinedExtSources;

            double sumDefinedExt = 0;
            double summedSource = 0;
            // The vertex being solved is itself unknown, so this branch means it is the last
            // unknown internal source.
            if (IntSources.Count(source => !source.SourceValue.HasValue) <= 1)
            {
                sumDefinedExt = -knownExtSources
                    .Where(source => source.Vertex != sourceNode
                    && !alreadyConsideredExternalSource.Contains(source.Vertex))
                    .Sum(source => source.SourceValue.Value);

                summedSource = IntSources
                    .Where(row => row.Vertex != sourceNode)
                    .Where(row => row.SourceValue.HasValue)
                    .Sum(pipe => pipe.SourceValue.Value);
            }
            else
            {
                alreadyConsideredExternalSource.Add(sourceNode);

                knownExtSources = knownExtSources
                    .Where(source => source.Vertex == sourceNode)
                    .ToList();

                sumDefinedExt = knownExtSources
                    .Sum(source => source.SourceValue.Value);

                summedSource = 0;
            }

            double sumKnowPipeConnected = NodeConnection
            .Where(row => row.Key == sourceNode)
            .Where(row => row.Value.Order > this.Order)
            .Select(row => row.Value)
            .Sum(pipe => pipe.GetSource(sourceNode));

            return sumKnowPipeConnected + summedSource + sumDefinedExt;
        }

        /// <summary>
        /// Picks the candidate whose neighbours hold the fewest unknown internal sources at it,
        /// summed over every NodeConnection entry for that vertex. A candidate with no neighbour
        /// entry scores 0, or 10000 if it is an undefined external source, which ranks it behind
        /// any vertex with a smaller count. Ties go to the later entry in the dictionary's
        /// enumeration. An empty list makes Aggregate throw InvalidOperationException.
        /// </summary>
        internal Vertex GetPriorityVertex(List<Vertex> testedVertex)
        {
            if (testedVertex.Count == 1)
                return testedVertex[0];

            Dictionary<Vertex, int> vertManyNulNeighbour = new Dictionary<Vertex, int>();
            for (int i = 0; i < testedVertex.Count; i++)
            {
                Vertex currVertex = testedVertex[i];
                for (int j = 0; j < NodeConnection.Count; j++)
                {
                    KeyValuePair<Vertex, PipeConnection> pNode = NodeConnection[j];
                    if (pNode.Key != currVertex)
                        continue;

                    int count = NodeConnection[j].Value.IntSources.Where(row => row.Vertex == currVertex).Where(row => !row.SourceValue.HasValue).Count();

                    if (vertManyNulNeighbour.ContainsKey(currVertex))
                    {
                        vertManyNulNeighbour[currVertex] += count;
                    }
                    else
                    {
                        vertManyNulNeighbour[currVertex] = count;
                    }
                }
                if (!vertManyNulNeighbour.ContainsKey(currVertex))
                {
                    if (UndefinedExtSources.Contains(currVertex))
                    {
                        vertManyNulNeighbour[currVertex] = 10000;
                    }
                    else
                    {
                        vertManyNulNeighbour[currVertex] = 0;
                    }
                }
            }
            return vertManyNulNeighbour.Aggregate((row1, row2) => row1.Value < row2.Value ? row1 : row2).Key;
        }

        private Vertex GetUndefinedSource()
        {
            if (IntSources.Count == 0)
            {
                return DefinedExtSources
                .FirstOrDefault(row => !row.SourceValue.HasValue)
                .Vertex;
            }
            return GetPriorityVertex(IntSources.Where(row => !row.SourceValue.HasValue).Select(row => row.Vertex).ToList());
        }


        /// <summary>
        /// Repeats pick, sum and assign until no internal source lacks a value; each pass fills the
        /// picked unknown vertex. The consumed-source list lives across passes, so an external
        /// source used in an early pass is not counted again in the closing pass.
        /// </summary>
        internal void CalRemainingSource()
        {
            List<Vertex> alreadyConsideredExternalSource = new List<Vertex>();

            do
            {
                //Find node has unknown source
                //Sum source of links which connected by that node

                //unknown source should be calculated rely on pipe already computed

                Vertex undefinedSource = GetUndefinedSource();
                double remainingSource = GetSumKnownSource(undefinedSource, alreadyConsideredExternalSource);
                CalInternalSouces(undefinedSource, remainingSource);
            }
            while (IntSources.FindIndex(row => !row.SourceValue.HasValue) != -1);
        }

        /// <summary>
        /// Replaces every internal source entry at the vertex with a new one holding the negated
        /// sum, so duplicate entries for one vertex all get the same value.
        /// </summary>
        private void CalInternalSouces(Vertex vertSource, double knownSource)
        {
            for (int i = 0; i < IntSources.Count; i++)
            {
                if (IntSources[i].Vertex == vertSource)
                    IntSources[i] = new VertexSource(IntSources[i].Vertex, -knownSource);
            }
        }

        public int GetTotalknownSourceNumber()
        {
            return IntSources.Where(row => row.SourceValue.HasValue).Count();
        }

        public abstract List<Edge> GetDistinctEdges();

        public abstract double SourceInPipe(Vertex currNode);

        public abstract List<Vertex> GetVertexes();

        #region CONSTRUCTOR
        protected PipeConnection()
        {
            NodeConnection = new List<KeyValuePair<Vertex, PipeConnection>>();
            IntSources = new List<VertexSource>();
        }
        #endregion

        #region GENERATE_CONNECTION

        public void GenConnection(List<PipeConnection> pipeList)
        {
            foreach (PipeConnection pipeConnection in pipeList)
            {
                if (pipeConnection.Equals(this))
                    continue;
                List<Vertex> vertexes = this.GetVertexes();
                foreach (var v in vertexes)
                {
                    FillConnection(pipeConnection, v);
                }
            }
        }

        internal void FillConnection(PipeConnection pipe, Vertex vertext)
        {
            if (pipe.ContainThisNode(vertext))
            {
                KeyValuePair<Vertex, PipeConnection> nodeConnection = new KeyValuePair<Vertex, PipeConnection>(vertext, pipe);

                // KeyValuePair equality compares both the vertex and the connection. So the same
                // pair is stored once, even though both connections of a pair run GenConnection
                // and each writes the link on both sides.
                if (!this.NodeConnection.Contains(nodeConnection))
                    this.NodeConnection.Add(nodeConnection);

                KeyValuePair<Vertex, PipeConnection> nodeConnectionOfPipe = new KeyValuePair<Vertex, PipeConnection>(vertext, this);

                if (!pipe.NodeConnection.Contains(nodeConnectionOfPipe))
                    pipe.NodeConnection.Add(nodeConnectionOfPipe);
            }
        }
        #endregion

        public abstract bool ContainThisNode(Vertex vertex);

        /// <summary>
        /// Creates a valueless internal source, one entry per vertex, for each vertex shared with a
        /// neighbour and for each hanging vertex. It reads NodeConnection, so every connection must
        /// be linked first.
        /// </summary>
        public void SetIntSources()
        {
            NodeConnection.ForEach(node => {
                if (IntSources.Where(source => source.Vertex == node.Key).Count() == 0)
                    IntSources.Add(new VertexSource(node.Key));
            });

            List<Vertex> vertexes = GetVertexes();
            List<Edge> edges = GetDistinctEdges();
            foreach (Vertex vertex in vertexes)
            {
                if (IntSources.FindIndex(vSource => vSource.Vertex == vertex) < 0
                    && IsHangingNode(edges, vertex)
                    )
                {
                    IntSources.Add(new VertexSource(vertex));
                }
            }
        }

        /// <summary>
        /// Counts the connection's distinct edges that touch the vertex. With edges (1,2) and
        /// (2,3), vertex 1 touches one and counts as hanging, while vertex 2 touches two and does
        /// not. A vertex touching no edge also qualifies.
        /// </summary>
        private static bool IsHangingNode(List<Edge> edges, Vertex vertex)
        {
            int counter = 0;
            foreach (Edge edge in edges)
            {
                if (edge.StartNode == vertex || edge.EndNode == vertex)
                    counter++;
            }
            return counter <= 1;
        }

        /// <summary>
        /// Keeps only the defined and undefined external sources whose vertex lies on this
        /// connection. A null undefined list leaves UndefinedExtSources empty rather than null.
        /// </summary>
        internal void SetSource(List<VertexSource> defineExtSources, List<Vertex> undefinedExtSources)
        {
            DefinedExtSources = new List<VertexSource>();
            List<Vertex> vertList = GetVertexes();
            foreach (VertexSource vertSource in defineExtSources)
            {
                if (!vertList.Contains(vertSource.Vertex))
                    continue;
                DefinedExtSources.Add(vertSource);
            }

            UndefinedExtSources = new List<Vertex>();

            if (undefinedExtSources == null) return;

            foreach (Vertex vert in undefinedExtSources)
            {
                if (!vertList.Contains(vert))
                    continue;
                UndefinedExtSources.Add(vert);
            }
        }
    }
}
