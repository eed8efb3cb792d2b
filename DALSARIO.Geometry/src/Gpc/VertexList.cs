using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry.Gpc
{
  /// <summary>
  /// One contour: NofVertices counts the vertices held in Vertex. The contour is closed
  /// implicitly, so the first vertex is not repeated at the end.
  /// </summary>
  internal class VertexList
  {
    public int NofVertices; /* Number of vertices in the list */
    public Vertex[] Vertex; /* Array of the vertices */

    public VertexList(IEnumerable<PointD> points)
      : this(points.Select(pt => new Vertex(pt.X, pt.Y)).ToArray())
    {
    }

    public VertexList(Vertex[] vertices)
    {
      this.Vertex = vertices;
      this.NofVertices = vertices.Length;
    }
  }
}
