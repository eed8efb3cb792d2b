/*
 * Builds vertical wall polygons along the outer boundary edges of a terrain mesh where they meet
 * platform surfaces. Generate indexes every triangle of the platform mesh network in an AABB tree
 * and turns each boundary edge into a thin box spanning z from -1 to 1. It then queries the tree
 * for triangles whose boxes overlap. Overlapping triangles are mapped back through
 * MeshElementRefOriginalPolygon to their platforms. The first platform whose effective polygon
 * contains both edge endpoints supplies the heights for a quad joining the edge to the platform
 * surface. Edges with no overlap or no containing platform produce no wall.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using DigitalRune.Geometry.Shapes;
using System.Linq;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Meshes;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;

namespace DALSARIO.EW3D.EWEngine.WallFront
{
    public class TerrainPlatformWallGeneration
    {
        static TerrainPlatformWallGeneration()
        {
            // Runs once per type before any member of this class uses DigitalRune geometry.
            DigitalRune.Licensing.AddSerialNumber("YOUR_DIGITALRUNE_SERIAL_NUMBER");
        }
        public ElementCoordinate3D XorTerrain { get; private set; }
        public MergePolyIntoMesh PlatformTopo { get; private set; }
        public List<TerrainProposed2.PlatformWithEffectivePolyFace> Platforms { get; private set; }

        public TerrainPlatformWallGeneration(ElementCoordinate3D xorTerrain, MergePolyIntoMesh platformTopo, List<TerrainProposed2.PlatformWithEffectivePolyFace> platforms)
        {
            XorTerrain = xorTerrain;
            PlatformTopo = platformTopo;
            Platforms = platforms;
        }

        static TriangleShape ComputePlanes(TriangleD polygonD)
        {
            return new TriangleShape(polygonD.Pt1.Convert(), polygonD.Pt2.Convert(), polygonD.Pt3.Convert());
        }

        /// <summary>
        /// Serves as the tree's bounding-box callback. The item is a triangle index into
        /// MeshNetwork, and its box is taken from that triangle converted to a DigitalRune shape.
        /// </summary>
        Aabb GetAabbTree(int triangleShape)
        {
            return ComputePlanes(MeshNetwork.FindTriangle(triangleShape)).GetAabb();
        }
        protected ElementCoordinate2D MeshNetwork { get => PlatformTopo.MeshNetwork; }
        AabbTree<int> ComputeMeshAabbTree()
        {
            AabbTree<int> aAbbTree = new AabbTree<int>();
            // Item i is triangle i of MeshNetwork, so the indices returned by GetOverlaps can be
            // used directly as keys into MeshElementRefOriginalPolygon.
            aAbbTree.GetAabbForItem = GetAabbTree;
            for (int i = 0; i < MeshNetwork.Elements.Count; i++)
            {
                aAbbTree.Add(i);
            }
            return aAbbTree;
        }

        static List<Aabb> ComputeAAbb(List<LineD> rayLine)
        {
            return rayLine.Select(ray => ComputeAAbb(ray)).ToList();
        }
        /// <summary>
        /// Extrudes the segment's XY footprint into a vertical quad from z = -1 to z = +1 and
        /// returns that quad's bounding box. A segment from (0,0) to (4,3) gives the box from
        /// (0,0,-1) to (4,3,1), which overlaps any triangle whose own box reaches into that region.
        /// </summary>
        static Aabb ComputeAAbb(LineD rayLine)
        {
            double Interval = 1;
            Polygon3D poly3D = new Polygon3D(
                new Point3D(rayLine.StartPoint.X, rayLine.StartPoint.Y, Interval),
                new Point3D(rayLine.EndPoint.X, rayLine.EndPoint.Y, Interval),
                new Point3D(rayLine.EndPoint.X, rayLine.EndPoint.Y, -Interval),
                new Point3D(rayLine.StartPoint.X, rayLine.StartPoint.Y, -Interval)
                );
            TriangleMeshShape triangleMeshShape = new TriangleMeshShape(new TriangleMesh()
            {
                Indices = new List<int>() { 0, 1, 2, 0, 2, 3 },
                Vertices = poly3D.Select(pt3D => pt3D.Convert()).ToList()
            });
            triangleMeshShape.IsTwoSided = true;
            triangleMeshShape.Partition = new AabbTree<int>();
            return triangleMeshShape.GetAabb();
        }

        /// <summary>
        /// Lifts each endpoint onto the platform surface using the platform's GetZ at that point's
        /// XY. It returns the quad pt1, pt2, the lifted pt2, and the lifted pt1, so the wall spans
        /// from the edge up or down to the platform.
        /// </summary>
        static Polygon3D GetWall3D(Point3D pt1, Point3D pt2, IPlatform platform)
        {
            var column = platform;
            var dTop = column.GetZ((PointD)pt1);
            var dDown = column.GetZ((PointD)pt2);
            Point3D ptTop = new Point3D(pt1.X, pt1.Y, dTop);
            Point3D ptBot = new Point3D(pt2.X, pt2.Y, dDown);
            return new Polygon3D(pt1, pt2, ptBot, ptTop);
        }

        /// <summary>
        /// Returns the first platform, in list order, whose effective polygon, reduced to 2D,
        /// passes Contains with the argument 1 for both edge endpoints. It returns null when none
        /// does.
        /// </summary>
        TerrainProposed2.PlatformWithEffectivePolyFace FindCorrectPlatform(List<TerrainProposed2.PlatformWithEffectivePolyFace> platforms, Line3D edgeLine)
        {
            for (int i = 0; i < platforms.Count; i++)
            {
                PolygonD effectivePolygon = (PolygonD)platforms[i].EffectivePolygon3D;
                bool result1 = effectivePolygon.Contains((PointD)edgeLine.StartPoint, 1);
                bool result2 = effectivePolygon.Contains((PointD)edgeLine.EndPoint, 1);
                if (result1 == true && result2 == true)
                {
                    return platforms[i];
                }
            }
            return null;
        }

        public List<Polygon3D> Generate()
        {
            var aAbbTree = this.ComputeMeshAabbTree();
            #region 求边界线线段相交筛选出相交的平台
            var exterEdge = TerrainWithPlatformEdge.FindEdges(XorTerrain);
            var rayLine = ComputeAAbb(exterEdge.Select(l1 => (LineD)l1).ToList());
            List<Polygon3D> results = new List<Polygon3D>();
            for (int i = 0; i < rayLine.Count; i++)
            {
                // Overlap here compares bounding boxes only, so candidate triangles may not
                // actually meet the edge; FindCorrectPlatform does the containment check that
                // decides.
                var overlapsIndex = aAbbTree.GetOverlaps(rayLine[i]).ToList();
                if (overlapsIndex.Count == 0) continue;
                List<TerrainProposed2.PlatformWithEffectivePolyFace> overlapPlatforms = new List<TerrainProposed2.PlatformWithEffectivePolyFace>();
                foreach (int triIndex in overlapsIndex)
                {
                    // Several triangles of one polygon add that platform more than once.
                    // FindCorrectPlatform returns at the first match, so repeats do not change the
                    // result.
                    int polygonIndex = this.PlatformTopo.MeshElementRefOriginalPolygon[triIndex];
                    overlapPlatforms.Add(Platforms[polygonIndex]);
                }
                var Platform = FindCorrectPlatform(overlapPlatforms, exterEdge[i]);
                if (Platform == null) continue;
                Polygon3D wallPolygon3D = GetWall3D(exterEdge[i].StartPoint, exterEdge[i].EndPoint, Platform.Platform);
                results.Add(wallPolygon3D);
            }
            return results;
            #endregion

        }

        /// <summary>
        /// Orders platform/polygon pairs by how close the platform outline lies to both reference
        /// points together, nearest first.
        /// </summary>
        class PlatformDistanceComparer : IComparer<KeyValuePair<IPlatform, Polygon3D>>
        {
            public Point3D FirstPt;
            public Point3D SecondPt;
            public PlatformDistanceComparer(Point3D pt1, Point3D pt2)
            {
                FirstPt = pt1;
                SecondPt = pt2;
            }

            /// <summary>
            /// Builds one closed edge per consecutive pair of PtList points, wrapping the last
            /// point to the first. It returns the smallest absolute PendDistToLine value from the
            /// point to those edges.
            /// </summary>
            static double Distance(IPlatform platform, Point3D aPoint)
            {
                var pt = platform.PtList;

                Dictionary<int, double> PointToPend = new Dictionary<int, double>();
                for (int i = 0; i < pt.Count; i++)
                {
                    LineD edge = new LineD((PointD)pt[i], (PointD)pt[(i + 1) % pt.Count]);
                    var d = Math.Abs(edge.PendDistToLine((PointD)aPoint));
                    PointToPend.Add(i, d);
                }
                return PointToPend.Values.Min();
            }
            #region 计算设计线y到三维平台X最近距离
            double Distance(IPlatform platform)
            {
                // Combines the two point distances as the square root of their squares' sum. For
                // example, distances 3 and 4 give 5.
                var distance2First = Math.Pow(Distance(platform, FirstPt), 2);
                var distance2Second = Math.Pow(Distance(platform, SecondPt), 2);
                return Math.Sqrt(distance2First + distance2Second);
            }

            #endregion
            public int Compare(KeyValuePair<IPlatform, Polygon3D> x, KeyValuePair<IPlatform, Polygon3D> y)
            {
                // Rounding to 10 decimal places makes distances that differ only by floating-point
                // noise compare as equal.
                var xDist = Math.Round(Distance(x.Key), 10);
                var yDist = Math.Round(Distance(y.Key), 10);
                if (xDist == yDist)
                {
                    return 0;
                }
                return xDist > yDist ? 1 : -1;
            }
        }
    }
}
