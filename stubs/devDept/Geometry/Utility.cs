// Stand-in for devDept Eyeshot's edge listing of a triangle mesh (devDept.Geometry.Utility
// .GetEdgesWithoutDuplicates, SharedEdge): own code.
using System.Collections.Generic;

namespace devDept.Geometry
{
    /// <summary>
    /// One edge of a mesh: its two vertices and the triangles on either side (-1 for none).
    /// </summary>
    public class SharedEdge
    {
        public int V1 { get; set; }

        public int V2 { get; set; }

        public int Triangle1 { get; set; }

        public int Triangle2 { get; set; }
    }

    public static partial class Utility
    {
        /// <summary>
        /// Lists each edge of the triangles (rows of three vertex indices) once, as rows of
        /// (vertex 1, vertex 2, first triangle, second triangle or -1), in the order the triangles
        /// first use them and in that triangle's direction.
        /// </summary>
        public static int[,] GetEdgesWithoutDuplicates(int[,] triangles, int vertexCount)
        {
            return GetEdgesWithoutDuplicates(triangles, vertexCount, out _);
        }

        /// <param name="edgesDetail">for each vertex, the edges whose lower vertex it is.</param>
        public static int[,] GetEdgesWithoutDuplicates(int[,] triangles, int vertexCount, out LinkedList<SharedEdge>[] edgesDetail)
        {
            edgesDetail = new LinkedList<SharedEdge>[vertexCount];
            var edges = new List<SharedEdge>();
            for (int t = 0; t < triangles.GetLength(0); t++)
            {
                for (int k = 0; k < 3; k++)
                {
                    int a = triangles[t, k], b = triangles[t, (k + 1) % 3];
                    int low = a < b ? a : b, high = a < b ? b : a;
                    var list = edgesDetail[low] ?? (edgesDetail[low] = new LinkedList<SharedEdge>());
                    SharedEdge found = null;
                    foreach (var edge in list)
                    {
                        if ((edge.V1 == high || edge.V2 == high) && edge.Triangle2 == -1)
                        {
                            found = edge;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        found.Triangle2 = t;
                        continue;
                    }
                    var added = new SharedEdge { V1 = a, V2 = b, Triangle1 = t, Triangle2 = -1 };
                    list.AddLast(added);
                    edges.Add(added);
                }
            }
            var rows = new int[edges.Count, 4];
            for (int i = 0; i < edges.Count; i++)
            {
                rows[i, 0] = edges[i].V1;
                rows[i, 1] = edges[i].V2;
                rows[i, 2] = edges[i].Triangle1;
                rows[i, 3] = edges[i].Triangle2;
            }
            return rows;
        }
    }
}
