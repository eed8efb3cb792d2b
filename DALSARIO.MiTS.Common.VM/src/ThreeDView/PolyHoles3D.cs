/*
 * Lifts a 2D polygon with holes onto a 3D plane. GetPolygon3Ds and GetBoundingPolies return the
 * exterior outline first and then the hole outlines, either projected to 3D or as projection
 * objects. GenMesh triangulates the exterior, overlays the holes, and keeps only overlay faces
 * with exactly one FaceIndexInfo entry. It sanitizes and re-triangulates those faces, then lifts
 * each vertex to the plane's height. ClipPoly subtracts clip areas from a projected polygon and
 * wraps each resulting polygon with holes on the same plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
  public class PolyHoles3D
  {
    public PolyHoles Poly { get; }
    public Plane3D Plane { get; }

    public PolyHoles3D(PolyHoles poly, Plane3D plane)
    {
      Poly = poly;
      Plane = plane;
    }

    public Tuple<Polygon3D, IEnumerable<Polygon3D>> GetPolygon3Ds()
    {
      // Each point keeps its x and y, and its z comes from Plane.GetZ at that point.
      var exterior = new PolygonProjection(Poly.Exterior, Plane).Get3DPoly();
      var interiors = new List<Polygon3D>();
      foreach (PolygonD i in Poly.Interiors)
      {
        interiors.Add(new PolygonProjection(i, Plane).Get3DPoly());
      }

      return new Tuple<Polygon3D, IEnumerable<Polygon3D>>(exterior, interiors);
    }

    public IEnumerable<PolygonProjection> GetBoundingPolies()
    {
      // Yield turns the exterior into a one-element sequence, so the exterior always comes first,
      // followed by the interiors in their stored order.
      foreach (PolygonD poly in Poly.Exterior.Yield().Concat(Poly.Interiors))
      {
        yield return new PolygonProjection(poly, Plane);
      }
    }

    public ElementCoordinate3D GenMesh()
    {
      ConstructMeshCDT constructMeshCdt = new ConstructMeshCDT(new[] { Poly.Exterior });
      constructMeshCdt.Compute();

      List<FaceInfo2> faceInfo2List = CGAPIInteropWrapper.MeshOverlay(constructMeshCdt.Mesh, Poly.Interiors);

      // A kept face can sanitize into several polygons or none, which SelectMany flattens into the
      // input of the second triangulation.
      ConstructMeshCDT cleanMesh = new ConstructMeshCDT(faceInfo2List.Where((FaceInfo2 f) => f.FaceIndexInfo.Count == 1).SelectMany(f => PolygonSanitizer.Sanitize(f.Poly)).ToList()); 
      cleanMesh.Compute();

      ElementCoordinate2D mesh = cleanMesh.Mesh;
      // The 2D element list is reused unchanged. Coordinates are mapped one-to-one in the same
      // order, so the element indices still point at the right 3D vertices.
      ElementCoordinate3D elementCoordinate3D = new ElementCoordinate3D()
      {
        Elements = mesh.Elements,
        Coordinates = mesh.Coordinates.Select((PointD c) => new Point3D(c, Plane.GetZ(c))).ToList()
      };

      return elementCoordinate3D;
    }

    /// <summary>
    /// This is an iterator, so even reading input.Plane and computing the batch difference wait
    /// until the result is first enumerated, and they run again on every new enumeration.
    /// </summary>
    public static IEnumerable<PolyHoles3D> ClipPoly(PolygonProjection input, IEnumerable<PolygonD> clipAreas)
    {
      var plane = input.Plane;

      var polyHoles = CGAPIInteropWrapper.BatchDifference(new PolygonD(input.Polygon.PointList), clipAreas.ToList());
      foreach (PolyHoles poly in polyHoles)
      {
        yield return new PolyHoles3D(poly, plane);
      }
    }
  }
}
