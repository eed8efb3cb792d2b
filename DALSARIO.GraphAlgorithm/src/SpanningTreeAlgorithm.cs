/*
 * Builds a spanning tree the way Kruskal's algorithm does, but without sorting the edges. Edges
 * are taken in list order, and a disjoint set keyed by vertex Index accepts only edges that join
 * two different components. It stops after NumberofNodes-1 edges are accepted or the edges run
 * out. The method is virtual so a subclass can replace the strategy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm
{
    internal class SpanningTreeAlgorithm
    {
        public Graph Graph { get; private set; }
        public SpanningTreeAlgorithm(Graph graph)
        {
            Graph = graph;
        }

        private SDisjointSet sset { get; set; }

        public virtual List<Edge> GetSpanningTree()
        {
            List<Vertex> vertexList = Graph.Nodes;
            List<Edge> edgeList = Graph.Edges;

            // Fewer than n-1 edges cannot connect n vertices. Enough edges does not prove
            // connectivity, and in that case the result is a forest with fewer than n-1 edges and
            // no error is raised.
            if (edgeList.Count < vertexList.Count - 1)
            {
                throw new Exception("graph is not connected");
            }

            // The array is sized by the largest Index plus one, so indexes 0,3,7 need 8 slots. An
            // empty vertex list makes Max throw.
            var maxCapacity = vertexList.Max(row => row.Index);
            sset = new SDisjointSet(maxCapacity + 1);

            foreach (var v in vertexList)
            {
                // Each vertex starts as its own root. Slots with no vertex stay 0.
                sset[v.Index] = v.Index;
            }

            int count = Graph.NumberofNodes;

            List<Edge> result = new List<Edge>();

            int edgeIndex = 0;
            // i counts accepted edges, while edgeIndex advances on every pass.
            for (int i = 0; i < count - 1 && edgeIndex < edgeList.Count; edgeIndex++)
            {
                Edge currEdge = edgeList[edgeIndex];

                var startIndex = currEdge.StartNode.Index;
                var endIndex = currEdge.EndNode.Index;

                var startRoot = sset.Findx(startIndex);
                var endRoot = sset.Findx(endIndex);

                if (startRoot != endRoot)
                {
                    // Merging the two roots, rather than the raw indices, links the whole
                    // components.
                    sset.Merge(startRoot, endRoot);
                    i++;
                    result.Add(currEdge);
                }
            }
            return result;
        }

        /// <summary>
        /// Simple, O(n^2)
        /// </summary>
        private class SDisjointSet
        {
            private int[] inner;
            public SDisjointSet(int capacity)
            {
                inner = new int[capacity];
            }
            public int this[int index]
            {
                get
                {
                    if (index < 0 || (index >= inner.Length))
                    {
                        throw new IndexOutOfRangeException("index is out of range");
                    }
                    return inner[index];
                }
                set
                {
                    if (index < 0 || (index >= inner.Length))
                    {
                        throw new IndexOutOfRangeException("index is out of range");
                    }
                    inner[index] = value;
                }
            }
            /// <summary>
            /// Follows parent links until an entry points to itself. There is no path compression,
            /// so each find can walk the whole chain.
            /// </summary>
            public int Findx(int index)
            {
                while (inner[index] != index)
                {
                    index = inner[index];
                }
                return index;
            }

            /// <summary>
            /// The smaller root becomes the parent: Merge(2,5) sets inner[5]=2.
            /// </summary>
            public void Merge(int first, int second)
            {
                if (first < second)
                {
                    inner[second] = first;
                }
                else
                {
                    inner[first] = second;
                }
            }

            public override string ToString()
            {
                // Entries are concatenated with no separator, so [0,0,1] prints as "001".
                string s = "";
                foreach (var w in inner)
                {
                    s += w;
                }
                return s;

            }
        }
    }
}
