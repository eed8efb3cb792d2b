/*
 * Meshes 3D polygons by projecting them to 2D, triangulating there with ConstructMeshCDT, and
 * lifting the resulting coordinates back to 3D. A bidirectional 3D-to-2D point map is built from
 * the input vertices. The polygons are then split wherever they repeat a point and made
 * counter-clockwise before meshing, so the winding check in ConstructMeshCDT sees a consistent
 * orientation. ElementCoord reuses the 2D element list unchanged and replaces each 2D coordinate
 * with its mapped 3D point.
 */
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.Utilities.DataStructures;
using System.Collections.Generic;
using System.Linq;
namespace DALSARIO.EW3D.EWEngine.MeshManipulator
{
 public class ConstructMeshCDT3DProjected2D
 {
  public List<Polygon3D> Polys { get; private set; }
  public ConstructMeshCDT3DProjected2D(List<Polygon3D> polies)
  {
   Polys = polies; 
  }
  public ElementCoordinate3D ElementCoord { get; private set; }
  public void Compute()
  {
   Compute(Geometry.Epsilon.Value);
  }
  public void Compute(double epsilon)
  {
   BiDictionary<Point3D, PointD> point3DDict = GetPoint3DDict();
   ConstructMeshCDT constructMeshCDT = new ConstructMeshCDT(
    Geometry.Epsilon.WithValue(epsilon,()=>
    Polys.SelectMany(p => PolygonSanitizer.SplitOnDuplicatePoints((PolygonD)p))
                    .Select(pol => pol.ReturnCounterClockWise()).ToList()
     ));
   constructMeshCDT.Compute(epsilon);
   // Each 2D mesh coordinate is looked up through the truncating comparer, so it only needs to
   // agree with a stored projection at the comparer's precision.
   List<Point3D> pt3DList = constructMeshCDT.Mesh.Coordinates.Select(pt2D =>point3DDict.GetBySecond(pt2D )).ToList();
   List<Element> elementList = constructMeshCDT.Mesh.Elements;
   ElementCoord = new ElementCoordinate3D
   {
    Coordinates = pt3DList,
    Elements = elementList
   };
  }
  /// <summary>
  /// Points are keyed through comparers built with roundNumber. When two 3D points compare equal,
  /// only the first one seen is stored.
  /// </summary>
  static private BiDictionary<Point3D,PointD> GetPoint3DDict(List<Polygon3D> polys3D,int roundNumber = 2)
  {
   BiDictionary<Point3D, PointD>  point3DDict = new BiDictionary<Point3D, PointD>(new Point3D2DTruncateComparer(roundNumber),
    new PointDEqualityTruncateComparer(roundNumber));
   foreach(Polygon3D polygon3D in polys3D)
   {
    foreach(Point3D pt in polygon3D)
    {
     PointD pt2D = PointD.Empty;
     if(!point3DDict.TryGetByFirst(pt,ref pt2D))
     {
      point3DDict.Add(pt, (PointD)pt);
     }
    }
   }
   return point3DDict;
  }
  BiDictionary<Point3D,PointD> GetPoint3DDict()
  {
   return GetPoint3DDict(Polys);
  }
 }
}
