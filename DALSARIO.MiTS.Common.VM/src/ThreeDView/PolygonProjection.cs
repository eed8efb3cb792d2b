/*
 * Pairs a 2D polygon with a plane and builds a 3D polygon. Each point keeps its x and y, takes its
 * z from the plane, and stays in the same order.
 */
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
  public class PolygonProjection
  {
    public IPolygonD Polygon { get; }
    public Plane3D Plane { get; }

    public PolygonProjection(IPolygonD polygon, Plane3D plane)
    {
      this.Polygon = polygon;
      this.Plane = plane;
    }

    public Polygon3D Get3DPoly()
    {
      return new Polygon3D(Polygon.PointList.Select(p => new Point3D(p, Plane.GetZ(p))).ToList());
    }
  }
}
