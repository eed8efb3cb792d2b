/*
 * Finds where 2D lines cross a triangle mesh and groups the hits per line by rounded key, each
 * with the indices of the faces hit there. The mesh's triangles go into a bounding-box tree once
 * at construction, with triangle indices as items. Each line becomes a box used to query that
 * tree. Only overlapping triangles are tested exactly, and the grouped result replaces
 * PointsWithFaceIndex on every ComputeIntersection call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Geometry.Shapes;

using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.EW3D.EWEngine.Convertor;
using DALSARIO.Geometry;
using ElementCoordinate2D = DALSARIO.CGAPINet.ElementCoordinate2D;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    internal class DigitalRuneMeshRayIntersection2: IMeshRayIntersection
    {
        /// <summary>
        /// Runs before any instance exists, registering a serial number with the library ahead of
        /// its first use.
        /// </summary>
        static DigitalRuneMeshRayIntersection2()
        {
            DigitalRune.Licensing.AddSerialNumber(
                "DIGITALRUNE-SERIAL-NUMBER-PLACEHOLDER");
        }

        private AabbTree<int> aabbTree;
        /// <summary>
        /// The chained constructor runs first and sets Lines to an empty list, and this body then
        /// replaces it with the caller's list, which is used as is.
        /// </summary>
        public DigitalRuneMeshRayIntersection2(List<LineD> rayLine, ElementCoordinate2D elementCoordinate3D):this(elementCoordinate3D)
        {
            Lines = rayLine;
        }
        public DigitalRuneMeshRayIntersection2(ElementCoordinate2D mesh)
        {
            MeshNetwork = mesh;
            aabbTree = new AabbTree<int>();
            // The tree is built only here, so later changes to the mesh are not reflected in query
            // results.
            ComputeMeshAabbTree(aabbTree);

            if (Lines == null)
            {
                Lines = new List<LineD>();
            }
        }
        public List<LineD> Lines { get; private set; }
        public ElementCoordinate2D MeshNetwork { get; private set; }
        public void ComputeIntersection()
        {
            var allCutPlaneObjects = ComputeAAbb(Lines);
            var ptsWithFaceIndex = ComputeIntersectingPtsWithFaceIndex(aabbTree, allCutPlaneObjects);
            PointsWithFaceIndex = GroupPtsList(ptsWithFaceIndex);
        }
        public void ComputeIntersection(List<LineD> lines)
        {
            // The argument is copied before Lines is cleared, so passing Lines itself still works
            // instead of leaving an empty list.
            var newLines = lines.ToList();
            Lines.Clear();
            Lines.AddRange(newLines);
            var allCutPlaneObjects = ComputeAAbb(Lines);
            var ptsWithFaceIndex = ComputeIntersectingPtsWithFaceIndex(aabbTree, allCutPlaneObjects);
            PointsWithFaceIndex = GroupPtsList(ptsWithFaceIndex);
        }
        public void ComputeIntersection(LineD line)
        {
            Lines.Clear();
            Lines.Add(line);
            var allCutPlaneObjects = ComputeAAbb(line);
            var ptsWithFaceIndex = ComputeIntersectingPtsWithFaceIndex(aabbTree, new List<Aabb> { allCutPlaneObjects });
            PointsWithFaceIndex = GroupPtsList(ptsWithFaceIndex);
        }
        private void ComputeMeshAabbTree(AabbTree<int> aabbTree)
        {
            // The tree calls GetAabbTree to get each item's box; items are 0 to Count-1, so
            // FindTriangle must accept those indices.
            aabbTree.GetAabbForItem = GetAabbTree;
            for (var i = 0; i < MeshNetwork.Elements.Count; i++)
            {
                aabbTree.Add(i);
            }
        }
        private List<List<KeyValuePair<double, int>>> ComputeIntersectingPtsWithFaceIndex(
            AabbTree<int> aabbTree, List<Aabb> allCutPlaneObjects)
        {
            var allRes = new List<List<KeyValuePair<double, int>>>();
            for (var i = 0; i < allCutPlaneObjects.Count; i++)
            {
                // Box i was built from Lines[i], so the box list and Lines must keep the same
                // order and length.
                var ptsFaceIndex = ComputeIntersectingPtsWithFaceIndex(aabbTree, allCutPlaneObjects[i], Lines[i]);
                allRes.Add(ptsFaceIndex);
            }
            return allRes;
        }

        private List<KeyValuePair<double, int>> ComputeIntersectingPtsWithFaceIndex(AabbTree<int> aabbTree,
            Aabb allCutPlaneObject, LineD theCutLine)
        {
            var ptsFaceIndex = new List<KeyValuePair<double, int>>();
            foreach (var planeIndex in aabbTree.GetOverlaps(allCutPlaneObject).ToList())
            {
                var findIncidentInfo = new FindIncidentInfo(MeshNetwork.FindTriangle(planeIndex), theCutLine);
                // Keys are rounded to 10 decimals so that near-equal values from neighbouring
                // triangles, such as 0.50000000001 and 0.49999999999, share the key 0.5 when
                // grouped.
                var indexedPts = findIncidentInfo.IntersectingPoints().Select(res => new KeyValuePair<double, int>(Math.Round(res.Key, 10), planeIndex)).ToList();
                ptsFaceIndex.AddRange(indexedPts);
            }
            return ptsFaceIndex;
        }
        private static List<SortedDictionary<double, FaceIndexList>> GroupPtsList(List<List<KeyValuePair<double, int>>> ptsFaceIndex)
        {
            var allRes = new List<SortedDictionary<double, FaceIndexList>>();
            foreach (var theCurve in ptsFaceIndex)
            {
                // The sorted dictionary orders hits by ascending key, and a key hit by several
                // faces, such as a point on a shared edge, collects every face index.
                var PointIndexLists = new SortedDictionary<double, FaceIndexList>();
                foreach (var pair in theCurve)
                {
                    if (!PointIndexLists.ContainsKey(pair.Key))
                        PointIndexLists[pair.Key] = new FaceIndexList();
                    PointIndexLists[pair.Key].Add(pair.Value);
                }

                allRes.Add(PointIndexLists);
            }

            return allRes;
        }
        public List<SortedDictionary<double, FaceIndexList>> PointsWithFaceIndex { get; private set; }
        private static List<Aabb> ComputeAAbb(List<LineD> rayLine)
        {
            return rayLine.Select(ray => ComputeAAbb(ray)).ToList();
        }
        private static Aabb ComputeAAbb(LineD rayLine)
        {
            // Builds a vertical rectangle over the line from z=1 down to z=-1; its box covers the
            // line's XY extent with Z between -1 and 1.
            var pts = new Polygon3D(new[]
                                                    {
                new Point3D(rayLine.StartPoint.X, rayLine.StartPoint.Y, 1),
                new Point3D(rayLine.EndPoint.X, rayLine.EndPoint.Y, 1), 
                new Point3D(rayLine.EndPoint.X, rayLine.EndPoint.Y, -1), 
				new  Point3D(rayLine.StartPoint.X, rayLine.StartPoint.Y, -1)
            });

            var triangleShape = new TriangleMeshShape(new TriangleMesh
            {
                Indices = new List<int> { 0, 1, 2, 0, 2, 3 },
                Vertices = pts.Select(pt3D => StupidConvertor.Convert(pt3D)).ToList()
            })
            { IsTwoSided = true, Partition = new AabbTree<int>() };
            return triangleShape.GetAabb();
        }
        private Aabb GetAabbTree(int triangleShape)
        {
            var plane = ComputePlanes(MeshNetwork.FindTriangle(triangleShape));
            return plane.GetAabb();
        }
        private static TriangleShape ComputePlanes(TriangleD polygonD)
        {
            return new TriangleShape(StupidConvertor.Convert(polygonD.Pt1), StupidConvertor.Convert(polygonD.Pt2), StupidConvertor.Convert(polygonD.Pt3));
        }
    }
}
