/*
 * Splits two sets of 3D polygons into pieces that do not overlap in plan. Each set is triangulated
 * in a 2D projection and the two meshes are overlaid. Each overlay face is then sorted by which
 * meshes cover it: the first set only, the second set only, or both. Each face is lifted back to
 * 3D using the plane of the triangle it came from. Compute must run before CheckForOverlap or the
 * result properties are used, because the mesh fields are filled only there.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine
{
    [Obsolete("No one is using this??")]
    public class GenerateNonOverlapPolys
    {
        /// <summary>
        /// The meshers are kept after Compute so the Get methods can look up the source triangle
        /// for each overlay face by element index.
        /// </summary>
        private ConstructMeshCDT3DProjected2D constructMeshCdt3DProjected2D1;
        private ConstructMeshCDT3DProjected2D constructMeshCdt3DProjected2D2;
        public List<Polygon3D> Polies1 { get; set; }
        public List<Polygon3D> Polies2 { get; set; }
        public List<Polygon3D> Polies1Res { get; private set; }
        public List<Polygon3D> Polies2Res { get; private set; }
        public List<Polygon3D> PoliesCombRes { get; private set; }

        public GenerateNonOverlapPolys(List<Polygon3D> polies1, List<Polygon3D> polies2)
        {
            Polies1 = polies1;
            Polies2 = polies2;
        }

        public void Compute()
        {
            constructMeshCdt3DProjected2D1 = new ConstructMeshCDT3DProjected2D(Polies1);
            constructMeshCdt3DProjected2D2 = new ConstructMeshCDT3DProjected2D(Polies2);
            constructMeshCdt3DProjected2D1.Compute();
            constructMeshCdt3DProjected2D2.Compute();
            // The planar overlay works on the 2D view of each mesh's element coordinates.
            ElementCoordinate2D elementCoord1 = (ElementCoordinate2D) constructMeshCdt3DProjected2D1.ElementCoord;
            ElementCoordinate2D elementCoord2 = (ElementCoordinate2D) constructMeshCdt3DProjected2D2.ElementCoord;
            // In each FaceInfo, index1 and index2 are triangle indices in the first and second
            // mesh, and -1 means that mesh does not cover the face.
            List<FaceInfo> faceInfos = CGAPIInteropWrapper.MeshOverlay(elementCoord1, elementCoord2);
            Polies1Res = GetPoly1(faceInfos);
            Polies2Res = GetPoly2(faceInfos);
            PoliesCombRes = GetCombinedPolygon(faceInfos);
        }

        /// <summary>
        /// Needs Compute to have run first, or the result lists are null and Sum throws. Only the
        /// count of overlapping polygons is returned. It is counted across all three result sets
        /// after each polygon is made counter-clockwise, so 0 means the split produced no overlaps.
        /// </summary>
        public int CheckForOverlap()
        {
            double sum = Polies1.Sum(pol => ((PolygonD) pol).Area);
            double num = Polies2.Sum(pol => ((PolygonD) pol).Area);
            double newSum = Polies1Res.Sum(pol => ((PolygonD) pol).Area);
            double num1 = Polies2Res.Sum(pol => ((PolygonD) pol).Area);
            double num2 = PoliesCombRes.Sum(pol => ((PolygonD) pol).Area);
            List<Polygon3D> list1 = Polies1Res.Where((pol => !pol.IsAValidPlane())).ToList();
            List<Polygon3D> list2 = Polies2Res.Where((pol => !pol.IsAValidPlane())).ToList();
            List<Polygon3D> list3 = PoliesCombRes.Where((pol => !pol.IsAValidPlane())).ToList();
            List<PolygonD> polygonDList = new List<PolygonD>();
            polygonDList.AddRange(Polies1Res.Select((pol => ((PolygonD) pol).ReturnCounterClockWise())).ToList());
            polygonDList.AddRange(Polies2Res.Select((pol => ((PolygonD) pol).ReturnCounterClockWise())).ToList());
            polygonDList.AddRange(PoliesCombRes.Select((pol => ((PolygonD) pol).ReturnCounterClockWise())).ToList());
            List<PolygonD> list4 = polygonDList.Where((pol => pol.Area == 0.0)).ToList();
            List<PolygonD> list5 = polygonDList.Where((pol => pol.IsSelfIntersect())).ToList();
            return CGAPIInteropWrapper.OverlappedPolygons(polygonDList).Count;
        }

        /// <summary>
        /// Out-of-range element indices are skipped without error. A piece is kept only if its
        /// absolute area is above 0.1 and it has at least three points, so for example a sliver of
        /// area 0.05 is dropped.
        /// </summary>
        private static void AddPoly3D(
          ElementCoordinate3D elementCoordinate3D,
          FaceInfo faceInfo,
          int elementIndex,
          List<Polygon3D> polyResult)
        {
            if (elementIndex >= elementCoordinate3D.Elements.Count)
                return;
            Plane3D triangle = elementCoordinate3D.GetTriangle(elementIndex);
            Polygon3D poly = GenerateNonOverlapPolys.RetrievePoly3D(faceInfo, triangle);
            if (Math.Abs(poly.Area()) <= 0.1 || poly.Count() <= 2)
                return;
            polyResult.Add(poly);
        }

        private List<Polygon3D> GetPoly1(List<FaceInfo> faceInfos)
        {
            // Faces covered by the first mesh only.
            List<FaceInfo> list = faceInfos.Where((faceInfo => faceInfo.index2 == -1 && faceInfo.index1 != -1)).ToList();
            List<Polygon3D> poly3D = new List<Polygon3D>();
            foreach (FaceInfo faceInfo2 in list)
                GenerateNonOverlapPolys.AddPoly3D(constructMeshCdt3DProjected2D1.ElementCoord, faceInfo2, faceInfo2.index1, poly3D);
            return poly3D;
        }

        private List<Polygon3D> GetPoly2(List<FaceInfo> faceInfos)
        {
            // Faces covered by the second mesh only, lifted with the second mesh's triangles.
            List<FaceInfo> list = faceInfos.Where((faceInfo => faceInfo.index2 != -1 && faceInfo.index1 == -1)).ToList();
            List<Polygon3D> poly3D = new List<Polygon3D>();
            foreach (FaceInfo faceInfo2 in list)
                GenerateNonOverlapPolys.AddPoly3D(constructMeshCdt3DProjected2D2.ElementCoord, faceInfo2, faceInfo2.index2, poly3D);
            return poly3D;
        }

        private List<Polygon3D> GetCombinedPolygon(List<FaceInfo> faceInfos)
        {
            // Faces covered by both meshes take their Z from the first mesh's triangle, so the
            // second set's heights are not used for shared areas.
            List<FaceInfo> list = faceInfos.Where((faceInfo => faceInfo.index2 != -1 && faceInfo.index1 != -1)).ToList();
            List<Polygon3D> poly3D = new List<Polygon3D>();
            foreach (FaceInfo faceInfo2 in list)
                GenerateNonOverlapPolys.AddPoly3D(constructMeshCdt3DProjected2D1.ElementCoord, faceInfo2, faceInfo2.index1, poly3D);
            return poly3D;
        }

        /// <summary>
        /// Each 2D face point gets the Z of the source triangle's plane at that XY. A point is
        /// skipped when its XY equals the previous kept point, so (0,0),(0,0),(1,0) gives two
        /// points. A duplicate first and last point is not removed.
        /// </summary>
        private static Polygon3D RetrievePoly3D(
          FaceInfo twoFaceIndex,
          Plane3D originalPolyPlane)
        {
            Polygon3D polygon3D = new Polygon3D();
            for (int index = 0; index < twoFaceIndex.face.PCount; ++index)
            {
                PointD point = twoFaceIndex.face[index];
                double z = originalPolyPlane.GetZ(point);
                Point3D pointOnPlane = new Point3D(point.X, point.Y, z);
                if (index == 0)
                    polygon3D.PtList.Add(pointOnPlane);
                else if (polygon3D.PtList.Last().X != point.X || polygon3D.PtList.Last().Y != point.Y)
                    polygon3D.PtList.Add(pointOnPlane);
            }
            ((PolygonD) polygon3D).GetPolyLines();
            return polygon3D;
        }
    }
}
