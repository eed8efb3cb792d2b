using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace DALSARIO.Geometry.Gpc
{
  /// <summary>
  /// A set of contours, each flagged as a hole or not. Clip and ToTristrip read the contours by
  /// the even-odd rule, so the hole flags of an input polygon are not used; those of a result tell
  /// its holes from its outer contours, each outer contour standing before its holes. The clipping
  /// itself is handed on to Clipper2.
  /// </summary>
  internal class Polygon
  {
    public bool[] ContourIsHole = new bool[0]; /* Hole flag of each contour */
    public VertexList[] Contour = new VertexList[0]; /* The contours */

    /// <summary>
    /// Number of contours in Contour.
    /// </summary>
    public int NofContours => Contour?.Length ?? 0;

    /// <summary>
    /// This polygon (the subject) combined with the clip polygon: Difference gives this minus
    /// clip. Vertices are snapped to a grid of the tolerance's size, so points closer than that
    /// merge.
    /// </summary>
    public Polygon Clip(GpcOperation operation, Polygon clip, double tolerance)
    {
      var clipper = new Clipper64();
      clipper.AddSubject(ToPaths(tolerance));
      clipper.AddClip(clip.ToPaths(tolerance));
      var tree = new PolyTree64();
      clipper.Execute(ToClipType(operation), FillRule.EvenOdd, tree);

      var contours = new List<VertexList>();
      var holes = new List<bool>();
      AddContours(tree, tolerance, contours, holes);
      return new Polygon { Contour = contours.ToArray(), ContourIsHole = holes.ToArray() };
    }

    /// <summary>
    /// The area of the polygon as triangles, one strip of three vertices each. The grid is a
    /// millionth of the largest coordinate, so vertices closer than that merge.
    /// </summary>
    public Tristrip ToTristrip()
    {
      double largest = Contour.SelectMany(c => c.Vertex)
        .Select(v => Math.Max(Math.Abs(v.X), Math.Abs(v.Y)))
        .DefaultIfEmpty(0).Max();
      double tolerance = largest > 0 ? largest * 1e-6 : 1;
      Paths64 area = Clipper.BooleanOp(ClipType.Union, ToPaths(tolerance), new Paths64(), FillRule.EvenOdd);
      var strips = new List<VertexList>();
      if (area.Count > 0 && Clipper.Triangulate(area, out Paths64 triangles, false) == TriangulateResult.success)
      {
        strips.AddRange(triangles.Select(tri => ToVertexList(tri, tolerance)));
      }
      return new Tristrip { NofStrips = strips.Count, Strip = strips.ToArray() };
    }

    private Paths64 ToPaths(double tolerance)
    {
      var paths = new Paths64();
      foreach (VertexList contour in Contour)
      {
        var path = new Path64(contour.NofVertices);
        for (int i = 0; i < contour.NofVertices; i++)
        {
          path.Add(new Point64(Math.Round(contour.Vertex[i].X / tolerance), Math.Round(contour.Vertex[i].Y / tolerance)));
        }
        paths.Add(path);
      }
      return paths;
    }

    private static VertexList ToVertexList(Path64 path, double tolerance)
    {
      return new VertexList(path.Select(pt => new Vertex(pt.X * tolerance, pt.Y * tolerance)).ToArray());
    }

    private static void AddContours(PolyPath64 node, double tolerance, List<VertexList> contours, List<bool> holes)
    {
      for (int i = 0; i < node.Count; i++)
      {
        PolyPath64 child = node[i];
        contours.Add(ToVertexList(child.Polygon, tolerance));
        holes.Add(child.IsHole);
        AddContours(child, tolerance, contours, holes);
      }
    }

    private static ClipType ToClipType(GpcOperation operation)
    {
      switch (operation)
      {
        case GpcOperation.Difference:
          return ClipType.Difference;
        case GpcOperation.Intersection:
          return ClipType.Intersection;
        case GpcOperation.XOr:
          return ClipType.Xor;
        default:
          return ClipType.Union;
      }
    }
  }
}
