/*
 * Generalizes the two-set split to any number of polygon lists. All lists are triangulated in 2D
 * projection and overlaid in one call. For each overlay face, ChooseMeshAlgorithm picks which
 * covering list owns it. The face is then lifted onto that list's source triangle and added to
 * that list's output, so every face lands in at most one output list. Output list i matches input
 * list i.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine
{
    public class GenerateNonOverlapPolys2
    {
        private List<ConstructMeshCDT3DProjected2D> constructMeshCdt3DProjected2Ds;

        public GenerateNonOverlapPolys2(List<List<Polygon3D>> inputPolyList)
        {
            InputPolyList = inputPolyList;
            // The default owner is the lowest list index covering the face, so a face covered by
            // lists 1 and 3 goes to list 1.
            ChooseMeshAlgorithm = indexes =>
            {
                return indexes.Min(i => i.Item1);
            };
        }

        public GenerateNonOverlapPolys2(
          List<List<Polygon3D>> inputPolyList,
          Func<List<Tuple<int, Polygon3D>>, int> chooseMeshAlgorithm)
        {
            InputPolyList = inputPolyList;
            ChooseMeshAlgorithm = chooseMeshAlgorithm;
        }

        /// <summary>
        /// Lifts each point onto the plane by its XY and drops consecutive points with the same XY.
        /// A repeated closing point is not removed.
        /// </summary>
        private static Polygon3D RetrievePoly3D(PolygonD poly, Plane3D originalPolyPlane)
        {
            Polygon3D polygon3D = new Polygon3D();
            for (int index = 0; index < poly.PCount; ++index)
            {
                PointD point = poly[index];
                double z = originalPolyPlane.GetZ(point);
                Point3D pointOnPlane = new Point3D(point.X, point.Y, z);
                if (index == 0)
                    polygon3D.PtList.Add(pointOnPlane);
                else if (polygon3D.PtList.Last().X != point.X || polygon3D.PtList.Last().Y != point.Y)
                    polygon3D.PtList.Add(pointOnPlane);
            }
            return polygon3D;
        }

        /// <summary>
        /// Skips element indices past the end of the mesh, and drops pieces with absolute area at
        /// most 0.1 or fewer than three points.
        /// </summary>
        private static void AddPoly3D(
          ElementCoordinate3D elementCoordinate3D,
          PolygonD polygonD,
          int elementIndex,
          List<Polygon3D> polyResult)
        {
            if (elementIndex >= elementCoordinate3D.Elements.Count)
                return;
            Plane3D triangle = elementCoordinate3D.GetTriangle(elementIndex);
            Polygon3D poly = GenerateNonOverlapPolys2.RetrievePoly3D(polygonD, triangle);
            if (Math.Abs(poly.Area()) <= 0.1 || poly.Count() <= 2)
                return;
            polyResult.Add(poly);
        }

        public List<List<Polygon3D>> InputPolyList { get; private set; }

        /// <summary>
        /// Receives one tuple per covering list, holding the list index and the polygon or null. It
        /// must return one of those list indices, or the lookup in Compute throws
        /// KeyNotFoundException.
        /// </summary>
        public Func<List<Tuple<int, Polygon3D>>, int> ChooseMeshAlgorithm { get; set; }

        /// <summary>
        /// When true, each tuple carries the input polygon that contains the source triangle's
        /// centroid. When false, the polygon slot is null.
        /// </summary>
        public bool WantPoly3DArgForChooseMeshAlgo { get; set; } = true;

        /// <summary>
        /// Key 0 holds index1 and key 1 holds index2, and -1 entries are left out.
        /// </summary>
        private static List<FaceInfo2> FaceInfoConversion(List<FaceInfo> faceInfo)
        {
            List<FaceInfo2> faceInfo2List = new List<FaceInfo2>();
            foreach (FaceInfo faceInfo1 in faceInfo)
            {
                SortedDictionary<int, int> faceIndexInfo = new SortedDictionary<int, int>();
                if (faceInfo1.index1 != -1)
                    faceIndexInfo.Add(0, faceInfo1.index1);
                if (faceInfo1.index2 != -1)
                    faceIndexInfo.Add(1, faceInfo1.index2);
                faceInfo2List.Add(new FaceInfo2()
                {
                    Poly = faceInfo1.face,
                    FaceIndexInfo = faceIndexInfo
                });
            }
            return faceInfo2List;
        }

        /// <summary>
        /// Only valid after Compute has built the meshers, because polygonListIndex selects one of
        /// them.
        /// </summary>
        public void RecoveredPolygon3D(
          PolygonD polygonD,
          int polygonListIndex,
          int elementIndex,
          List<Polygon3D> allPolies)
        {
            GenerateNonOverlapPolys2.AddPoly3D(constructMeshCdt3DProjected2Ds[polygonListIndex].ElementCoord, polygonD, elementIndex, allPolies);
        }

        public List<List<Polygon3D>> Compute()
        {
            // A single list cannot overlap with another list, so it is returned as a new list
            // holding the same polygon objects, without meshing.
            if (InputPolyList.Count == 1)
                return new List<List<Polygon3D>>()
        {
           new List<Polygon3D>(InputPolyList.Single<List<Polygon3D>>())
        };
            constructMeshCdt3DProjected2Ds = new List<ConstructMeshCDT3DProjected2D>();
            int index1;
            for (index1 = 0; index1 < InputPolyList.Count; ++index1)
                constructMeshCdt3DProjected2Ds.Add(new ConstructMeshCDT3DProjected2D(InputPolyList[index1]));
            // Every list is meshed before the overlay, because MeshOverlay needs all element
            // coordinates at once.
            for (index1 = 0; index1 < InputPolyList.Count; ++index1)
                constructMeshCdt3DProjected2Ds[index1].Compute();
            List<FaceInfo2> faceInfo2List = CGAPIInteropWrapper.MeshOverlay(constructMeshCdt3DProjected2Ds.Select<ConstructMeshCDT3DProjected2D, ElementCoordinate2D>(conste => (ElementCoordinate2D) conste.ElementCoord).ToList<ElementCoordinate2D>());
            // One output list per input list, so lists that own no faces come back empty rather
            // than missing.
            List<Polygon3D>[] array = new List<Polygon3D>[InputPolyList.Count];
            for (index1 = 0; index1 < array.Length; ++index1)
                array[index1] = new List<Polygon3D>();
            foreach (FaceInfo2 faceInfo in faceInfo2List)
            {
                // Negative triangle indices mean the list does not cover this face. Faces that no
                // list covers are skipped.
                var source = faceInfo.FaceIndexInfo.Where<KeyValuePair<int, int>>((i => i.Value >= 0));
                if (source.Any())
                {
                    List<Tuple<int, Polygon3D>> indexes = new List<Tuple<int, Polygon3D>>();
                    foreach (var keyValuePair in source)
                    {
                        if (WantPoly3DArgForChooseMeshAlgo)
                        {
                            // The centroid of a mesh triangle is used to find which input polygon
                            // the triangle came from. First throws if no polygon in that list
                            // contains it.
                            PointD point = (PointD) constructMeshCdt3DProjected2Ds[keyValuePair.Key].ElementCoord.GetTriangle(keyValuePair.Value).Centroid;
                            Polygon3D item2 = InputPolyList[keyValuePair.Key].First<Polygon3D>((p => ((PolygonD) p).Contains(point)));
                            indexes.Add(new Tuple<int, Polygon3D>(keyValuePair.Key, item2));
                        }
                        else
                        {
                            int key = keyValuePair.Key;
                            indexes.Add(new Tuple<int, Polygon3D>(key, null));
                        }
                    }
                    int num = ChooseMeshAlgorithm(indexes);
                    // The chosen list index doubles as the dictionary key and as the output slot.
                    int elementIndex = faceInfo.FaceIndexInfo[num];
                    RecoveredPolygon3D(faceInfo.Poly, num, elementIndex, array[num]);
                }
            }
            return array.ToList<List<Polygon3D>>();
        }
    }
}
