/*
 * Triangulates a set of 2D polygons with a constrained Delaunay call and keeps only the triangles
 * that match one of the input polygons, recording which polygon each kept triangle came from.
 * Compute first numbers every distinct polygon vertex by first appearance and maps each vertex to
 * the polygons that use it. It then filters the CDT result triangle by triangle. A triangle is
 * kept when all three of its vertices are input vertices, some polygon holds all three, and the
 * triangle's vertex order runs the same way round as that polygon. Mesh and
 * MeshElementRefOriginalPolygon stay null until Compute has run.
 */
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.Utilities.DataStructures;
using System;
using System.Collections.Generic;
using System.Linq;
namespace DALSARIO.EW3D.EWEngine.MeshManipulator
{
 public class ConstructMeshCDT
 {
  public List<PolygonD> Polys { get; private set; }
  public ElementCoordinate2D Mesh { get; private set; }
  /// <summary>
  /// Raw CDT output, which still includes the triangles that Compute later rejects.
  /// </summary>
  public List<TriangleD> triangles;
  /// <summary>
  /// Key is an element's position in Mesh.Elements; value is the index of its source polygon in
  /// Polys.
  /// </summary>
  public Dictionary<int, int> MeshElementRefOriginalPolygon { get; private set; }
  public Dictionary<PointD, List<int>> VertexFaceRef { get; private set; }
  public BiDictionary<PointD, int> VertexIndexRef { get; private set; }
  public ConstructMeshCDT(params PolygonD[] polys)
    :this(polys.ToList())
  { }
  public ConstructMeshCDT(List<PolygonD> polys)
  {
   Polys = polys;
  }
  /// <summary>
  /// A point seen again keeps its first index. For polygons [A,B,C] and [B,D,C] this gives A=0,
  /// B=1, C=2, D=3.
  /// </summary>
  private static BiDictionary<PointD,int> ComputeVertexIndexRef(List<PolygonD> poly)
  {
   BiDictionary<PointD, int> vertexRef = new BiDictionary<PointD, int>();
   int currIndex = 0;
   foreach(PolygonD p in poly)
   {
    foreach(PointD pt in p)
    {
     if (!vertexRef.TryGetByFirst(pt))
     {
      vertexRef.Add(pt, currIndex++);
     }
    }
   }
   return vertexRef;
  }
  /// <summary>
  /// A point that is repeated inside one polygon lists that polygon index once per occurrence.
  /// </summary>
  private static Dictionary<PointD, List<int>> ConstructVertexFaceRef(List<PolygonD> poly)
  {
   Dictionary<PointD, List<int>> vertexFaceRef = new Dictionary<PointD, List<int>>();
   for(int i = 0;i<poly.Count;i++)
   {   
    foreach(PointD pt in poly[i])
    {
     if (!vertexFaceRef.ContainsKey(pt))
     {
      vertexFaceRef[pt] = new List<int>();
     }
     vertexFaceRef[pt].Add(i);
    }
   }
   return vertexFaceRef;
  }
  /// <summary>
  /// Intersecting (1∩2) with (2∩3) leaves exactly the faces common to all three lists.
  /// </summary>
  private static List<int> FindCommonFaceIndex(List<int> faceList1, List<int> faceList2, List<int> faceList3)
  {
   List<int> firstPartList = FindCommonFaceIndex(faceList1, faceList2);
   List<int> secondPartList = FindCommonFaceIndex(faceList2, faceList3);
   return FindCommonFaceIndex(firstPartList, secondPartList);
  }
  private List<int> ConstructPoly(PolygonD polygonD)
  {
   return polygonD.Select(polyPt => VertexIndexRef.GetByFirst(polyPt)).ToList();
  }
  /// <summary>
  /// Returns the first candidate polygon whose winding agrees with the triangle, or -1 when none
  /// does.
  /// </summary>
  private int FindCorrectFaceIndex(Element currMeshTriangle, List<int> faceList)
  {
   foreach(int faceIndex in faceList)
   {
    List<int> originalPolyElements = ConstructPoly(Polys[faceIndex]);
    if(IsCorrectFace(currMeshTriangle,originalPolyElements))
    {
     return faceIndex;
    }
   }
   return -1;
  }
  /// <summary>
  /// The caller must pass a point that occurs in the polygon, or the dictionary lookup throws. If
  /// the point occurs more than once, its last position is used.
  /// </summary>
  private static int FindStartIndex(int startPoint, List<int> polygon)
  {
   Dictionary<int, int> polyIndex = new Dictionary<int, int>();
   for(int i = 0;i<polygon.Count;i++)
   {
    polyIndex[polygon[i]] = i;
   }
   return polyIndex[startPoint];
  }
  /// <summary>
  /// Walks the polygon cyclically from the triangle's first vertex and reports whether the second
  /// vertex comes before the third. For polygon [5,7,9,11], triangle (7,9,5) starts at position 1
  /// and meets 9 first, so it returns true. Triangle (7,5,9) also meets 9 first, but 9 is its third
  /// vertex, so it returns false.
  /// </summary>
  private static bool IsCorrectFace(Element element, List<int> polygon)
  {
   int startIndex = FindStartIndex(element[0], polygon);
   for (int i = startIndex + 1; i < startIndex + polygon.Count; i++)
   {
    int i2 = polygon[i % polygon.Count];
    if (i2 == element[1])
     return true;
    if (i2 == element[2])
     return false;
   }
   return false;
  }
  private static List<int> FindCommonFaceIndex(List<int> faceList1,List<int> faceList2)
  {
   return faceList1.Intersect(faceList2).ToList();
  }
  /// <summary>
  /// Position i holds the point numbered i, so the indices stored in each Element address this list
  /// directly.
  /// </summary>
  private List<PointD> FindPtList()
  {
   PointD[] ptArray = new PointD[VertexIndexRef.Count];
   for(int i = 0;i<ptArray.Count();i++)
   {
    ptArray[i] = VertexIndexRef.GetBySecond(i);
   }
   return ptArray.ToList();
  }
  /// <summary>
  /// Rejects triangles that have any vertex which is not a vertex of some input polygon.
  /// </summary>
  private bool ContainsFictitiousPoint(TriangleD triangleD)
  {
   if (!VertexFaceRef.ContainsKey(triangleD.Pt1))
    return true;
   if (!VertexFaceRef.ContainsKey(triangleD.Pt2))
    return true;
   if (!VertexFaceRef.ContainsKey(triangleD.Pt3))
    return true;
   return false;
  }
  public void Compute()
  {
   Compute(Geometry.Epsilon.Value);
  }
  private static bool IsTheTriangle(TriangleD tri)
  {
   PointD pt1 = new PointD(408336675.5, 675583775.5);
   PointD pt2 = new PointD(408366458.5, 675563073.5);
   PointD pt3 = new PointD(408339325.5, 675586775.5);
   if (tri.AtVertex(pt1) && tri.AtVertex(pt2) && tri.AtVertex(pt3))
    return true;
   return false;
  }
  public void Compute(double epsilon)
  {
   // Both lookups must be built before the triangle loop, which reads them for every triangle.
   VertexFaceRef = ConstructVertexFaceRef(Polys);
   VertexIndexRef = ComputeVertexIndexRef(Polys);  
   // The CDT runs with the given epsilon in effect.
   triangles = Geometry.Epsilon.WithValue(epsilon, () => CGAPIInteropWrapper.CreateMeshCDT(Polys));
   List<PointD> pointList = FindPtList();
   List<Element> elementList = new List<Element>();
   MeshElementRefOriginalPolygon = new Dictionary<int, int>();
   foreach(TriangleD triangle in triangles)
   {
    // Filtering here also guarantees that the VertexFaceRef and VertexIndexRef lookups below find
    // all three points.
    if (ContainsFictitiousPoint(triangle))
     continue;
    List<int> commonFaceIndex = FindCommonFaceIndex(VertexFaceRef[triangle.Pt1], VertexFaceRef[triangle.Pt2],
     VertexFaceRef[triangle.Pt3]);
    Element currMeshElement = new Element(new int[] { VertexIndexRef.GetByFirst(triangle.Pt1), VertexIndexRef.GetByFirst(triangle.Pt2),
     VertexIndexRef.GetByFirst(triangle.Pt3)});
    int faceIndex = FindCorrectFaceIndex(currMeshElement, commonFaceIndex);
    if (faceIndex != -1)
    {
     // elementList.Count before the Add is the index the new element receives.
     MeshElementRefOriginalPolygon.Add(elementList.Count, faceIndex);
     elementList.Add(currMeshElement);
    }
   }
   Mesh = new ElementCoordinate2D()
   {
    Coordinates = pointList,
    Elements = elementList
   };
  }
 }
}
