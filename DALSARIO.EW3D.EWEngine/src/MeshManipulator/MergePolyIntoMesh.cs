/*
 * Meshes a list of 2D polygons into one shared triangle network and records its boundary edges
 * together with the polygon edges they come from. Compute must run its three steps in order.
 * First, the topology step numbers every distinct vertex and maps each vertex-pair edge to the
 * polygon edges that use it. Second, ConstructMeshCDT builds MeshNetwork. Third, the edges
 * bordering only one triangle become GetOuterEdges, and each vertex is linked to the outer edges
 * that touch it. The ConstructMeshCDT numbering matches CoordinateReference because both number
 * points in the same first-appearance order over the polygons.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.Contours;
using DALSARIO.Geometry;
using DALSARIO.GraphAlgorithm;
using DALSARIO.Utilities.DataStructures;
using System;
using System.Collections.Generic;
using System.Linq;
namespace DALSARIO.EW3D.EWEngine.MeshManipulator
{
 public class MergePolyIntoMesh
 {
  public List<PolygonD> PolyList { get; private set; }
  public Dictionary<int, int> MeshElementRefOriginalPolygon { get; private set; }
  public MergePolyIntoMesh(params PolygonD[] polygonDs)
   :this(polygonDs.ToList())
  { }
  public MergePolyIntoMesh(List<PolygonD> polygonds)
  {
   PolyList = polygonds;
  }
  /// <summary>
  /// Resolves a reference back to the segment that GetPolyLines returns for that polygon at that
  /// edge position.
  /// </summary>
  public LineD FindLine(EdgePropertyReference edgePropertyReference)
  {
   return PolyList[edgePropertyReference.PolygonIndex].GetPolyLines()[edgePropertyReference.EdgeIndex];
  }
  public BiDictionary<int, PointD> CoordinateReference { get; set; }
  public Dictionary<Edge, List<EdgePropertyReference>> EdgePropReference { get; set; }
  public ElementCoordinate2D MeshNetwork { get; private set; }
  public Dictionary<int, List<Edge>> VertConnectionWithOuterEdgeOnly { get; private set; }
  public List<Edge> GetOuterEdges { get; private set; }
  /// <summary>
  /// Throws unless exactly one polygon edge maps to this outer edge, because Single() requires one
  /// match.
  /// </summary>
  public EdgePropertyReference GetOriginalEdgeReference(int outerEdgeIndex)
  {
   Edge edge = GetOuterEdges[outerEdgeIndex];
   return EdgePropReference[edge].Single();
  }
  /// <summary>
  /// Builds a new dictionary on every read by turning each outer edge's node marks back into
  /// coordinate indices. It requires Compute to have run first.
  /// </summary>
  public BiDictionary<int, LineD> GetOuterLines
  {
   get
   {
    // key is the index of outerLine
    BiDictionary<int, LineD> outerLineDict = new BiDictionary<int, LineD>();
    var outerEdges = GetOuterEdges;
    for (int i = 0; i < outerEdges.Count; i++)
    {
     var edge = outerEdges[i];
     outerLineDict.Add(i,
      new LineD(CoordinateReference.GetByFirst(int.Parse(edge.StartNode.Mark)),
      CoordinateReference.GetByFirst(int.Parse(edge.EndNode.Mark))));
    }
    return outerLineDict;
   }
  }
  public void Compute()
  {
   ComputeTopologicalProperties();
   ComputeMeshNetwork2();
   ComputeVertexConnection();
  }
  internal static void CompareMeshPolyWithOriginalPolyArea(List<PolygonD> polList,
    MergePolyIntoMesh mergePolyIntoMesh)
  {
   Dictionary<int,double> polyAreaDict = new Dictionary<int,double>();
   for(int i = 0;i<mergePolyIntoMesh.MeshNetwork.Elements.Count;i++)
   {
    int originalPolyIndex = mergePolyIntoMesh.MeshElementRefOriginalPolygon[i];
    if (!polyAreaDict.ContainsKey(originalPolyIndex))
     polyAreaDict[originalPolyIndex] = 0;
    polyAreaDict[originalPolyIndex] += mergePolyIntoMesh.MeshNetwork.ElementArea(i);
   }
  }
  private void ComputeMeshNetwork2()
  {
   MeshNetwork = new ElementCoordinate2D();
   ConstructMeshCDT constructMeshCDT = new ConstructMeshCDT(PolyList);
   constructMeshCDT.Compute();
   MeshNetwork = constructMeshCDT.Mesh;
   MeshElementRefOriginalPolygon = constructMeshCDT.MeshElementRefOriginalPolygon;
   CompareMeshPolyWithOriginalPolyArea(PolyList, this);
  }
  private void ComputeMeshNetwork()
  {
   MeshNetwork = new ElementCoordinate2D(); 
   PointD[] pointArray = new PointD[CoordinateReference.Count];
   List<Element> elementList = new List<Element>();
   foreach (PolygonD poly in PolyList)
   {
    List<PolygonD> newPolies = new List<PolygonD>();
    if(poly.PCount >= 3)
    {

     Polygon2DMesher polygon2DMesher = new Polygon2DMesher(poly);
     polygon2DMesher.Triangulation();
     newPolies = polygon2DMesher.ElementCoord.PolygonList();
    }
    else
    {
     newPolies.Add(poly);
    }
    foreach (PolygonD newPoly in newPolies)
    {
     PointD pt1 = newPoly[0];
     PointD pt2 = newPoly[1];
     PointD pt3 = newPoly[2];
     int indexPt1 = CoordinateReference.GetBySecond(pt1);
     int indexPt2 = CoordinateReference.GetBySecond(pt2);
     int indexPt3 = CoordinateReference.GetBySecond(pt3);
     pointArray[indexPt1] = pt1;
     pointArray[indexPt2] = pt2;
     pointArray[indexPt3] = pt3;
     elementList.Add(new Element(new int[] { indexPt1, indexPt2, indexPt3 }));
    }
   }
   MeshNetwork.Coordinates = pointArray.ToList();
   MeshNetwork.Elements = elementList;
  }
  private static bool IsTheSameLine(KeyValuePair<int, int> line1, KeyValuePair<int, int> line2)
  {
   if (line1.Key == line2.Key && line1.Value == line2.Value)
   {
    return true;
   }
   if (line1.Key == line2.Value && line1.Value == line2.Key)
   {
    return true;
   }
   return false;
  }
  /// <summary>
  /// Returns the element's own directed edge that matches the unordered pair. If the first two
  /// edges do not match, it returns the third without checking it.
  /// </summary>
  private static Edge FindOuterLine(Element element, KeyValuePair<int, int> refLine)
  {
   KeyValuePair<int, int> line1 = new KeyValuePair<int, int>(element[0], element[1]);
   if (IsTheSameLine(line1, refLine))
   {
    return new Edge(line1.Key, line1.Value);
   }
   KeyValuePair<int, int> line2 = new KeyValuePair<int, int>(element[1], element[2]);
   if (IsTheSameLine(line2, refLine))
   {
    return new Edge(line2.Key, line2.Value);
   }
   KeyValuePair<int, int> line3 = new KeyValuePair<int, int>(element[2], element[0]);
   return new Edge(line3.Key, line3.Value);
  }
  /// <summary>
  /// The adjacency lists hold each outer edge once per endpoint, so a vertex on one simple boundary
  /// loop gets two edges.
  /// </summary>
  private void ComputeVertexConnection2()
  {
   ComputeOtherEdges();
   var outerEdges = GetOuterEdges;
   VertConnectionWithOuterEdgeOnly = new Dictionary<int, List<Edge>>();
   for (var i = 0; i < outerEdges.Count; i++)
   {
    var edge = outerEdges[i];
    var startNodeIndex = edge.StartNode.Index;
    var endNodeIndex = edge.EndNode.Index;
    if (!VertConnectionWithOuterEdgeOnly.ContainsKey(startNodeIndex))
    {
     VertConnectionWithOuterEdgeOnly[startNodeIndex] = new List<Edge>();
    }
    if (!VertConnectionWithOuterEdgeOnly.ContainsKey(endNodeIndex))
    {
     VertConnectionWithOuterEdgeOnly[endNodeIndex] = new List<Edge>();
    }
    VertConnectionWithOuterEdgeOnly[startNodeIndex].Add(outerEdges[i]);
    VertConnectionWithOuterEdgeOnly[endNodeIndex].Add(outerEdges[i]);
   }
  }
  void ComputeOtherEdges()
  {
   var meshElementCoord = MeshNetwork;
   int[,] polygonIndexArray = GetPolyIndex(meshElementCoord);
   GetOuterEdges = new List<Edge>();
   LinkedList<devDept.Geometry.SharedEdge>[] edgesDetail;
   // Rows whose fourth column is -1 are treated as edges that belong to only one element. The
   // third column gives that element.
   var edgesArray = devDept.Geometry.Utility.GetEdgesWithoutDuplicates(
    polygonIndexArray, meshElementCoord.Coordinates.Count,out edgesDetail);
   for (int i = 0; i < edgesArray.GetLength(0); i++)
   {
    if (edgesArray[i, 3] == -1)
    {
     int index = edgesArray[i, 2];
     Element element = meshElementCoord.Elements[index];
     // finding the outside edge
     GetOuterEdges.Add(FindOuterLine(element,
      new KeyValuePair<int, int>(edgesArray[i, 0], edgesArray[i, 1])));
    }
   }
  }
  private void ComputeVertexConnection()
  {
   ComputeVertexConnection2();
  }
  /// <summary>
  /// Copies each element's three vertex indices into one row of the array that the edge routine
  /// expects.
  /// </summary>
  private static int[,] GetPolyIndex(ElementCoordinate2D elementCoordinate2D)
  {
   int[,] connection = new int[elementCoordinate2D.Elements.Count, 3];
   for (int i = 0; i < elementCoordinate2D.Elements.Count; i++)
   {
    for (int j = 0; j < 3; j++)
    {
     connection[i, j] = elementCoordinate2D.Elements[i][j];
    }
   }
   return connection;
  }
  private void ComputeTopologicalProperties()
  {
   CoordinateReference = new BiDictionary<int, PointD>();
   EdgePropReference = new Dictionary<Edge, List<EdgePropertyReference>>(PolyList.Count);
   int currentCoordIndex = 0;
   for (int polyIndex = 0; polyIndex < PolyList.Count; polyIndex++)
   {
    var polygonD = PolyList[polyIndex];
    for (int edgeIndex = 0; edgeIndex < polygonD.PCount; edgeIndex++)
    {
     ComputeEdgeAndVertexProperty(polyIndex, edgeIndex, polygonD, ref currentCoordIndex);
    }
   }
  }
  /// <summary>
  /// The closing edge wraps to vertex 0 through the modulo. A quad therefore yields edges 0-1, 1-2,
  /// 2-3 and 3-0.
  /// </summary>
  private void ComputeEdgeAndVertexProperty(int polyIndex, int edgeIndex, PolygonD poly, ref int currCoordIndex)
  {
   int index1 = GetCoordIndex(poly[edgeIndex],ref currCoordIndex);
   int index2 = GetCoordIndex(poly[(edgeIndex + 1) % poly.PCount], ref currCoordIndex);
   Edge edge = new Edge(index1, index2);
   List<EdgePropertyReference> edgePropertyReferenceList;
   // An edge shared by two polygons collects one reference from each polygon.
   if (!EdgePropReference.TryGetValue(edge, out edgePropertyReferenceList))
   {
    edgePropertyReferenceList = new List<EdgePropertyReference>();
    EdgePropReference[edge] = edgePropertyReferenceList;
   }
   EdgePropertyReference edgeProperty = new EdgePropertyReference(polyIndex, edgeIndex);
   edgePropertyReferenceList.Add(edgeProperty);
  }
  /// <summary>
  /// New points receive the next free index, and a point that is already known returns its existing
  /// index.
  /// </summary>
  private int GetCoordIndex(PointD pt,ref int currCoordIndex)
  {
   int coordIndex;
   if (!CoordinateReference.TryGetBySecond(pt, out coordIndex))
   {
    coordIndex = currCoordIndex;
    CoordinateReference.Add(currCoordIndex++, pt);
   }
   return coordIndex;
  }
  public struct EdgePropertyReference
  {
   public int PolygonIndex, EdgeIndex;
   public EdgePropertyReference(int polygonIndex, int edgeIndex)
   {
    PolygonIndex = polygonIndex;
    EdgeIndex = edgeIndex;
   }     
  }
 }
}
