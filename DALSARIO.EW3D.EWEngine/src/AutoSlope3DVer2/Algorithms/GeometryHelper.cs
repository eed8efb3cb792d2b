/*
 * Turns engine geometry into DigitalRune geometric objects and offers 2D angle tests on lines. A
 * face becomes a two-triangle mesh over a projected rectangle, and a terrain becomes one triangle
 * mesh built from its element index lists; every mesh is two-sided with an AabbTree partition.
 * GeneratePointLocation groups lines by the points they share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;
using DPoint = DALSARIO.Geometry.PointD;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms {
    internal static class GeometryHelper {

        /// <summary>
        /// Convert a face in 3D into digitalRune Mesh, with specific point order provided.
        /// Some trickness, the polygon will only have three point / 4 points
        /// </summary>
        /// <param name="pt3D"></param>
        /// <returns></returns>
        public static GeometricObject ConvertPoly3DFace(List<Point3D> pt3D) {
            // Wraps the points in a Polygon3D and defers to the overload below.
            var polygon3D = new Polygon3D(pt3D);
            return ConvertPoly3DFace(polygon3D);
        }

        public static GeometricObject ConvertPoly3DFace(Polygon3D polygon3D) { // Due to concatinate, the same X Y
            var boudingbox = polygon3D.CreateRectBoundOnProjection();
            // Indices (0,1,2) and (0,2,3) split the four vertices of the rectangle from
            // CreateRectBoundOnProjection into two triangles, so the mesh covers that rectangle
            // and not the polygon's own outline.
            TriangleMeshShape geo = new TriangleMeshShape(new TriangleMesh() {
                Indices = new List<int>() { 0, 1, 2, 0, 2, 3 },
                Vertices = boudingbox.Select((Point3D pt3D) => { return StupidConvertor.Convert(pt3D); }).ToList()
            });
            geo.IsTwoSided = true;
            // The AabbTree partition lets DigitalRune test only triangles whose boxes overlap a
            // query.
            geo.Partition = new AabbTree<int>();
            return new GeometricObject(geo);
        }

        public static GeometricObject ConvertTerrain(ElementCoordinate2D terrain) {
            var digTerrain = new TriangleMesh() { Indices = new List<int>() };
            // Element index lists are appended in order into one flat list, which DigitalRune
            // reads three indices per triangle, so each element must hold whole triangles that
            // refer to positions in Coordinates.
            for (int i = 0; i < terrain.Elements.Count; i++) {
                digTerrain.Indices.AddRange(terrain.Elements[i]);
            }
            // Unlike the 3D overload, each point is converted with an extra 0.0 argument.
            digTerrain.Vertices = terrain.Coordinates.Select((pt3D) => { return StupidConvertor.Convert(pt3D, 0.0); }).ToList();
            return new GeometricObject(new TriangleMeshShape(digTerrain) {
                IsTwoSided = true,
                Partition = new AabbTree<int>()
            });
        }

        public static GeometricObjectWithIndex ConvertTerrain(ElementCoordinate3D terrain) {
            var digTerrain = new TriangleMesh() { Indices = new List<int>() };
            for (int i = 0; i < terrain.Elements.Count; i++) {
                digTerrain.Indices.AddRange(terrain.Elements[i]);
            }
            digTerrain.Vertices = terrain.Coordinates.Select((pt3D) => { return StupidConvertor.Convert(pt3D); }).ToList();
            // Tagged as terrain, with index -1 and an empty index list.
            return new GeometricObjectWithIndex(new TriangleMeshShape(digTerrain) {
                IsTwoSided = true,
                Partition = new AabbTree<int>()
            }, TriangleMeshType.Terrain, -1, new List<int>());
        }

        public static  Dictionary<DPoint, List<ConnectedLine>> GeneratePointLocation(
            Dictionary<LineD, CutFillRatio> lineCutFillMap) {
            // Only the dictionary keys are used; the cut/fill ratios take no part in the grouping.
            PointLineMap pointMap = new PointLineMap(lineCutFillMap.Keys.ToList());
            pointMap.Generate();
            return (from kv in pointMap.PointLineConnection
                    select new { Pt = kv.Key, Lines = (from l in kv.Value select new ConnectedLine(l)).ToList() })
                   .ToDictionary(pair => pair.Pt, pair => pair.Lines);
        }

        public static double FindAngleRConterClockWise(LineD l1, LineD l2) {
            if (l1.StartPoint != l2.StartPoint) {
                throw new Exception("The line must share the same start point!!");
            }
            var l1Unit = l1.UnitVector();
            var l2Unit = l2.UnitVector();
            var angle1 = Math.Atan2(l1Unit.Y, l1Unit.X);
            var angle2 = Math.Atan2(l2Unit.Y, l2Unit.X);
            // Adding 2π before the modulo keeps the result in [0, 2π): l1 along +X and l2 along +Y
            // gives π/2, and swapping them gives 3π/2.
            return (Math.PI * 2 + angle2 - angle1) % (2 * Math.PI);
        }
        /// <summary>
        /// True only when the perpendiculars made by GetPerpLine(Length/2, Length) on each line
        /// intersect at positive parameters on both.
        /// </summary>
        public static bool IsAngleLessThan180(LineD l1, LineD l2) {
            var perp1 = l1.GetPerpLine(l1.Length / 2, l1.Length);
            var perp2 = l2.GetPerpLine(l2.Length / 2, l2.Length);
            double r1, r2;
            if (perp1.Intersection(IntersectionType.OnBoth, perp2, out r1, out r2)) {
                if (r1 > 0 && r2 > 0) {
                    return true;
                }
            }
            return false;
        }
     }
}
