/*
 * Extracts the boundary of a 3D mesh as 2D polygons, with the outer ring and holes separated.
 * Edges that MeshAuxilaryMethod reports as outer are chained by MergedLines into vertex-index
 * sequences. Each sequence becomes a 2D polygon, which is sanitized and ranked by area. The
 * largest polygon is taken as the outline and all the others as holes.
 */
using System.Collections.Generic;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.Contours;
using DALSARIO.Geometry;
using System.Linq;
namespace DALSARIO.EW3D.EWEngine.MeshManipulator
{
 public static class ElementCoordinate3DExtension
 {
  /// <summary>
  /// Adapts an EdgeIndex to the ILine shape that MergedLines joins end to end.
  /// </summary>
  private class EdgeLine : MergedLines<int>.ILine
  {
   private readonly EdgeIndex _edge;
   public int From { get { return _edge.e1; } }
   public int To { get { return _edge.e2; } }
   public EdgeLine(EdgeIndex e)
   {
    _edge = e;
   }
  }
  public static PolyHoles GetBounds(this ElementCoordinate3D mesh)
  {
   // An empty mesh yields an empty result instead of reaching First() on an empty sequence.
   if (mesh.Elements.Count == 0)
    return new PolyHoles();
   MeshAuxilaryMethod meshAuxilaryMethod = new MeshAuxilaryMethod(mesh);
   MergedLines<int> MeshPolyConnections = new MergedLines<int>(meshAuxilaryMethod.FindOuterEdgeIndex()
                                 .Select(e => new EdgeLine(e)), EqualityComparer<int>.Default);
   var LinesSet = MeshPolyConnections.GetLines()
           .Select(g => new PolygonD(g.Select(i => mesh.Coordinates[i].ToPointD()).ToList()))
           .SelectMany(poly => PolygonSanitizer.Sanitize(poly))
           .OrderByDescending(p => p.Area).ToArray();
   return new PolyHoles(LinesSet.First(), LinesSet.Skip(1).ToArray());
  }
 }
}
