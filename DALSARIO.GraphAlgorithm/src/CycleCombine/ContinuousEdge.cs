/*
 * Holds a path as an ordered list of vertices and derives the edges between consecutive vertices.
 * Instances sort by vertex count and then by first vertex. Equality and hashing are handed to list
 * extension helpers.
 */
using DALSARIO.Utilities.Extension;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm.CycleCombine
{
    internal class ContinuousEdge : System.IComparable<ContinuousEdge>
    {
        public List<Vertex> Vertexes { get; set; }

        public ContinuousEdge(params int[] vertices)
            : this(vertices.ToList())
        { }

        public ContinuousEdge(List<int> vertices)
            : this(vertices.Select(vert => new Vertex(vert)).ToList())
        { }

        public ContinuousEdge(params Vertex[] vertices)
            : this(vertices.ToList())
        { }

        public ContinuousEdge(List<Vertex> vertices)
        {
            Vertexes = vertices;
        }

        public List<Edge> Edges
        {
            get
            {
                // Walks consecutive pairs, so vertices 1,2,3 give edges (1,2) and (2,3). A single
                // vertex gives no edges, and an empty list throws on Vertexes[0].
                Vertex first = Vertexes[0];
                List<Edge> edges = new List<Edge>();
                for (int i = 1; i < Vertexes.Count; i++)
                {
                    edges.Add(new Edge(first, Vertexes[i]));
                    first = Vertexes[i];
                }
                return edges;
            }
        }

        /// <summary>
        /// Shorter paths sort first. At equal length only the first vertex decides, so 1-2-3 and
        /// 1-5-6 compare as equal even though Equals may say they differ.
        /// </summary>
        public int CompareTo(ContinuousEdge other)
        {
            if (Vertexes.Count == other.Vertexes.Count)
            {
                return Vertexes[0].CompareTo(other.Vertexes[0]);
            }
            else
            {
                return Vertexes.Count - other.Vertexes.Count;
            }
        }

        public override bool Equals(object obj)
        {
            // The cast throws for any object that is not a ContinuousEdge.
            var con = ((ContinuousEdge)obj);
            return Vertexes.AllItemSameWith(con.Vertexes);
        }

        public override int GetHashCode()
        {
            return Vertexes.GetHashCodeOrderNotImportant();
        }

    }
}
