/*
 * Builds the proposed terrain for a cut/fill zone by merging platforms and their sub-platforms
 * into a triangulated existing terrain, and builds the vertical wall polygons where the two meet.
 * The constructor either takes a triangulation or builds one from the zone's scattered points, and
 * maps each platform to its sub-platforms (empty lists when no cut/fill result exists). Generate
 * must run before TerrainRegion, WallRegion or StepPlatform are read. It XOR-combines all platform
 * outlines with the terrain, then preprocesses the sub-platforms into a mesh whose edges map back
 * to polygon indices. From that mesh it forms walls along terrain edges and along inner edges
 * shared by polygons, and records which polygons flank each valley segment.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.CutSection2;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.EW3D.EWEngine.WallFront;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine
{
    public class TerrainProposed2 : ITerrainProposed<ISubPlatform>
    {
        /// <summary>
        /// Collects the step information for one valley polyline, one entry per segment that was
        /// found in the platform mesh, so it can be shorter than the polyline or empty.
        /// </summary>
        public class SubPlatformCompleteEdgeInfo
        {
            public List<SubPlatformSubEdgeInfo> AllLineInfo;
            public SubPlatformCompleteEdgeInfo()
                : this(new List<SubPlatformSubEdgeInfo>())
            {

            }
            public SubPlatformCompleteEdgeInfo(List<SubPlatformSubEdgeInfo> allLineInfo)
            {
                AllLineInfo = allLineInfo;
            }
        }
        /// <summary>
        /// One valley segment with the polygons on either side of it; PlatformIndex2 is null when
        /// the matching mesh edge belongs to a single polygon.
        /// </summary>
        public class SubPlatformSubEdgeInfo
        {
            public PlatformWithEffectivePolyFace PlatformIndex1;
            public PlatformWithEffectivePolyFace PlatformIndex2;
            public LineD SubPlatformLine;
        }
        /// <summary>
        /// Pairs a platform with the 3D polygon face that stands for it in the merged platform
        /// mesh.
        /// </summary>
        public class PlatformWithEffectivePolyFace
        {
            public Polygon3D EffectivePolygon3D;
            public IPlatform Platform;
            public PlatformWithEffectivePolyFace(IPlatform platform, Polygon3D poly)
            {
                Platform = platform;
                EffectivePolygon3D = poly;
            }
        }

        /// <summary>
        /// Valley polylines from the cut/fill result, one inner list per polyline; empty when the
        /// zone has no result.
        /// </summary>
        private readonly List<List<LineD>> valleyLines;
        /// <summary>
        /// Builds the terrain triangulation from the zone's own survey settings before delegating
        /// to the main constructor.
        /// </summary>
        public TerrainProposed2(Calc.ZoneCutFill zone) : this(zone,
            GetElementCoordinate3D(zone.Zone, zone.CutFillMethod, zone.GridStep, zone.MaxSurveyorPoint, zone.InterpolateTech))
        {

        }

        public TerrainProposed2(Calc.ZoneCutFill zone, ElementCoordinate3D elementCoordinate3D)
        {
            ZoneCutFill = zone;
            TerrainElements = elementCoordinate3D;
            if (ZoneCutFill != null && ZoneCutFill.CutFillRes != null)
            {
                // Sub-platforms are cast to ISubPlatform so every platform maps to the same list
                // type whichever branch runs.
                PlatformWithSubPlatforms = ZoneCutFill.CutFillRes.PlatformWithSubPlatforms
                    .ToDictionary(t => t.Key, t => t.Value.Cast<ISubPlatform>().ToList());
            }
            else
            {
                // Without a cut/fill result each platform still gets an entry, with no
                // sub-platforms, so Generate sees every platform.
                PlatformWithSubPlatforms = ZoneCutFill.Zone.Platforms
                    .ToDictionary(t => t, t => new List<ISubPlatform>());
            }
            valleyLines = zone.CutFillRes != null ? zone.CutFillRes.VallyLines : new List<List<LineD>>();
        }
        /// <summary>
        /// Orders platforms by how close their outline lies to both ends of an edge, so sorting
        /// with it puts the nearest platform first.
        /// </summary>
        private class PlatformDistanceComparer : IComparer<KeyValuePair<IPlatform, Polygon3D>>
        {
            public readonly Point3D FirstPt;
            public readonly Point3D SecondPt;

            public PlatformDistanceComparer(Point3D pt1, Point3D pt2)
            {
                FirstPt = pt1;
                SecondPt = pt2;
            }

            public int Compare(KeyValuePair<IPlatform, Polygon3D> x, KeyValuePair<IPlatform, Polygon3D> y)
            {
                // Distances are rounded to 10 decimal places so values that differ only by
                // floating-point noise compare as equal.
                var xDist = Math.Round(Distance(x.Key), 10);
                var yDist = Math.Round(Distance(y.Key), 10);
                if (xDist == yDist)
                    return 0;
                if (xDist > yDist)
                    return 1;
                else
                    return -1;
            }

            /// <summary>
            /// Returns the smallest PendDistToLine value from aPoint to any outline edge; the
            /// modulo index adds the closing edge from the last vertex back to the first. An
            /// outline with no points leaves the dictionary empty and Min throws.
            /// </summary>
            private static double Distance(IPlatform platform, Point3D aPoint)
            {
                var list = platform.PtList;
                var dictionary = new Dictionary<int, double>();
                for (int i = 0; i < list.Count; i++)
                {
                    var line = new LineD((PointD)list[i], (PointD)list[(i + 1) % list.Count]);
                    var distPlatform = Math.Abs(line.PendDistToLine((PointD)aPoint));
                    dictionary.Add(i, distPlatform);
                }
                return dictionary.Values.Min();
            }

            /// <summary>
            /// Combines both endpoint distances as the root of their sum of squares, for example 3
            /// and 4 give 5, so a platform near only one end ranks behind one near both.
            /// </summary>
            private double Distance(IPlatform platform)
            {
                var distance2First = Math.Pow(Distance(platform, FirstPt), 2);
                var distance2Second = Math.Pow(Distance(platform, SecondPt), 2);
                return Math.Sqrt(distance2First + distance2Second);
            }
        }

        public Calc.ZoneCutFill ZoneCutFill { get; private set; }

        public ElementCoordinate3D TerrainElements { get; private set; }

        public List<SubPlatformCompleteEdgeInfo> StepPlatform { get; private set; }
        public List<ElementCoordinate3D> TerrainRegion { get; set; }
        public List<Polygon3D> WallRegion { get; set; }

        public Dictionary<Platform, List<ISubPlatform>> PlatformWithSubPlatforms { get; }

        /// <summary>
        /// Platforms are listed before sub-platforms for the XOR step; only the first surface it
        /// returns is used for walls, so an empty result throws.
        /// </summary>
        public void Generate()
        {
            var platforms = PlatformWithSubPlatforms.Keys.Cast<IPlatform>().ToList();
            var allSubPlatforms = PlatformWithSubPlatforms.Values.SelectMany(val => val)
                .Cast<IPlatform>().ToList();

            platforms.AddRange(allSubPlatforms);
            var xorTerrainGeneration = new DALSARIO.EW3D.EWEngine.Controller.XORTerrainGeneration(platforms, TerrainElements);
            TerrainRegion = xorTerrainGeneration.GenSurface();
            GenerateWallRegion(TerrainRegion[0]);
        }

        /// <summary>
        /// Adds one SubPlatformCompleteEdgeInfo per valley polyline even when none of its segments
        /// match, so the result lines up with valleyLines by position.
        /// </summary>
        private static List<SubPlatformCompleteEdgeInfo> ComputeStepPlatform(MergePolyIntoMesh platformTopo, List<List<LineD>> vallyLines,
            List<PlatformWithEffectivePolyFace> originalPolys)
        {
            var result = new List<SubPlatformCompleteEdgeInfo>();
            foreach (var valLines in vallyLines)
            {
                var item = new SubPlatformCompleteEdgeInfo();
                foreach (var valLine in valLines)
                {
                    var subEdgeInfo = ComputeStepPlatform(platformTopo, valLine, originalPolys);
                    if (subEdgeInfo == null)
                        continue;
                    item.AllLineInfo.Add(subEdgeInfo);
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Maps both segment ends to mesh vertex ids through CoordinateReference and looks up the
        /// edge between them; returns null when either end or the edge is not in the mesh.
        /// </summary>
        private static SubPlatformSubEdgeInfo ComputeStepPlatform(MergePolyIntoMesh platformTopo, LineD vallyLine,
            List<PlatformWithEffectivePolyFace> originalPolys)
        {
            if (!platformTopo.CoordinateReference.TryGetBySecond(vallyLine.StartPoint))
                return null;
            var p1 = platformTopo.CoordinateReference.GetBySecond(vallyLine.StartPoint);
            if (!platformTopo.CoordinateReference.TryGetBySecond(vallyLine.EndPoint))
                return null;
            var p2 = platformTopo.CoordinateReference.GetBySecond(vallyLine.EndPoint);
            var edge = new GraphAlgorithm.Edge(p1, p2);
            if (!platformTopo.EdgePropReference.ContainsKey(edge))
                return null;
            // PolygonIndex refers to the position in AllPoliesIn3D, the list the mesh was built
            // from, which is why that list is passed in here. An edge shared by two polygons
            // yields the step between neighbouring sub-platforms.
            var indices = platformTopo.EdgePropReference[edge].Select(edgeProp => edgeProp.PolygonIndex).ToList();
            var edgePoly = indices.Select(index => originalPolys[index]).ToList();
            // The first polygon listed for the edge becomes PlatformIndex1 and a second, if any,
            // PlatformIndex2; any further polygons are dropped.
            var subEdgeInfo = new SubPlatformSubEdgeInfo
            {
                PlatformIndex1 = edgePoly.First(),
                PlatformIndex2 = edgePoly.Count > 1 ? edgePoly[1] : null,
                SubPlatformLine = vallyLine
            };
            return subEdgeInfo;
        }

        /// <summary>
        /// Preprocess must run before PlatformTopoInformation and AllPoliesIn3D are read. Walls
        /// along terrain edges come first, then walls along inner mesh edges are appended, and the
        /// step information is computed last from the same mesh.
        /// </summary>
        private void GenerateWallRegion(ElementCoordinate3D xorTerrain)
        {
            var subPlatformDataPreprocessers = new SubPlatformDataPreprocessors(PlatformWithSubPlatforms);
            subPlatformDataPreprocessers.Preprocess();
            WallRegion = GetWallRegionsVer4(xorTerrain, subPlatformDataPreprocessers.PlatformTopoInformation,
                subPlatformDataPreprocessers.AllPoliesIn3D);
            var auxMethod = new MeshAuxilaryMethod(subPlatformDataPreprocessers.PlatformTopoInformation.MeshNetwork);
            var innerEdgeIndices = auxMethod.FindInnerEdgeIndex();
            // AllPoliesIn3D holds only the polygons the mesh was built from, so PolygonIndex
            // refers to its positions.
            var lineOnPlatform = FindLineOnPlatform(subPlatformDataPreprocessers.PlatformTopoInformation,
                subPlatformDataPreprocessers.AllPoliesIn3D, innerEdgeIndices);
            WallRegion.AddRange(FormWalls(lineOnPlatform));
            StepPlatform = ComputeStepPlatform(subPlatformDataPreprocessers.PlatformTopoInformation, valleyLines,
                subPlatformDataPreprocessers.AllPoliesIn3D);
        }

        private static void CheckForPolygonHealth(List<PolygonD> pols)
        {
            foreach (var platformPoly in pols)
            {

            }
        }

        private static void CheckGotOverlap(ElementCoordinate2D elementCoordinate2D)
        {
            CGAPIInteropWrapper.OverlappedPolygons(elementCoordinate2D.PolygonList());
        }

        /// <summary>
        /// Returns a vertical quadrilateral whose first two corners are the given points at their
        /// own heights and whose other two are the same XY positions at the platform's height. For
        /// example, (0,0,5) and (10,0,5) under a platform at height 8 give (0,0,5), (10,0,5),
        /// (10,0,8), (0,0,8).
        /// </summary>
        private static Polygon3D GetWall3D(Point3D pt1, Point3D pt2, IPlatform platform)
        {
            var platform1 = platform;
            var z1 = platform1.GetZ((PointD)pt1);
            var z2 = platform1.GetZ((PointD)pt2);
            var pt1New = new Point3D(pt1.X, pt1.Y, z1);
            var pt2New = new Point3D(pt2.X, pt2.Y, z2);
            var rectPoly = new Polygon3D(new[] { pt1, pt2, pt2New, pt1New });
            return rectPoly;
        }

        /// <summary>
        /// True when pt lies on any outline edge within a tolerance of 10 * Epsilon.Value times
        /// that edge's length, so longer edges allow more slack; zero-length edges are skipped.
        /// </summary>
        private static bool Contains2D(List<Point3D> ptList, Point3D pt)
        {
            for (int i = 0; i < ptList.Count; ++i)
            {
                var j = (i + 1) % ptList.Count;
                var a = new LineD((PointD)ptList[i], (PointD)ptList[j]);
                if (a.Length == 0)
                    continue;
                if (a.IsPointOnLine((PointD)pt, 10 * Epsilon.Value * a.Length))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Delegates terrain-edge wall building to TerrainPlatformWallGeneration, which works from
        /// the preprocessed mesh and its polygon list.
        /// </summary>
        private static List<Polygon3D> GetWallRegionsVer4(ElementCoordinate3D xorTerrain, MergePolyIntoMesh platformTopo, List<PlatformWithEffectivePolyFace> allPoliesIn3D)
        {
            var platformWallGenerationMethod = new TerrainPlatformWallGeneration(xorTerrain, platformTopo, allPoliesIn3D);
            return platformWallGenerationMethod.Generate();
        }

        /// <summary>
        /// For each terrain edge it finds the candidate heights and polygon indices at both ends
        /// and skips the edge if either end has none. When the ends share no polygon, the first
        /// height at each end is used; otherwise the shared platform nearest to both ends, per
        /// PlatformDistanceComparer, sets the wall top.
        /// </summary>
        private static List<Polygon3D> GetWallRegionsVer3(ElementCoordinate3D xorTerrain, MergePolyIntoMesh platformTopo, List<KeyValuePair<IPlatform, Polygon3D>> allPoliesIn3D)
        {
            var platformZValueFinder = new PlatformZValueFinder(platformTopo, i => allPoliesIn3D[i].Key);
            var wallRegion = new List<Polygon3D>();
            var terrainEdges = TerrainWithPlatformEdge.FindEdges(xorTerrain);
            for (int i = 0; i < terrainEdges.Count; ++i)
            {
                var p1 = terrainEdges[i].StartPoint;
                List<int> indices1;
                var p2 = terrainEdges[i].EndPoint;
                List<int> indices2;
                var z1 = platformZValueFinder.FindZMultiple((PointD)p1, out indices1);
                var z2 = platformZValueFinder.FindZMultiple((PointD)p2, out indices2);
                if (z1.Count == 0 || z2.Count == 0)
                    continue;
                var indexCommon = indices1.Intersect(indices2).ToList();
                if (indexCommon.Count == 0)
                {
                    var firstZ1 = z1[0];
                    var firstZ2 = z2[0];
                    var p1New = new Point3D(p1.X, p1.Y, firstZ1);
                    var p2New = new Point3D(p2.X, p2.Y, firstZ2);
                    wallRegion.Add(new Polygon3D(new[] { p1, p2, p2New, p1New }));
                }
                else
                {
                    var pairs = indexCommon.Select(platformIndex => allPoliesIn3D[platformIndex]).ToList();
                    pairs.Sort(new PlatformDistanceComparer(p1, p2));
                    var pl = pairs[0];
                    var polyWall = GetWall3D(p1, p2, pl.Key);
                    wallRegion.Add(polyWall);
                }
            }
            return wallRegion;
        }

        /// <summary>
        /// Keeps only platforms whose outline passes through both edge endpoints, then builds the
        /// wall against the nearest of them.
        /// </summary>
        private static List<Polygon3D> GetWallRegionsVer2(ElementCoordinate3D xorTerrain, Dictionary<IPlatform, Polygon3D> platforms)
        {
            var walls = new List<Polygon3D>();
            var terrainEdges = TerrainWithPlatformEdge.FindEdges(xorTerrain);
            for (int i = 0; i < terrainEdges.Count; ++i)
            {
                var pt1 = terrainEdges[i].StartPoint;
                var pt2 = terrainEdges[i].EndPoint;
                var pls = platforms.Where(pl => Contains2D(pl.Value.PtList, pt1) && Contains2D(pl.Value.PtList, pt2)).ToList();
                if (pls.Count == 0)
                    continue;
                pls.Sort(new PlatformDistanceComparer(pt1, pt2));

                var pair = pls[0];
                var polyWall = GetWall3D(pt1, pt2, pair.Key);
                walls.Add(polyWall);
            }

            return walls;
        }

        /// <summary>
        /// Builds a wall between the first two platform lines found on each inner edge.
        /// ConstructPoly drops repeated points, so two polygons at equal heights give fewer than
        /// three points and no wall. For example, (0,0,2)-(5,0,2) against (0,0,2)-(5,0,6) leaves
        /// three distinct points and a triangle.
        /// </summary>
        private static List<Polygon3D> FormWalls(List<List<Line3D>> lineOnPlatform)
        {
            var result = new List<Polygon3D>();
            for (int i = 0; i < lineOnPlatform.Count; ++i)
            {
                if (lineOnPlatform[i].Count <= 1)
                    continue;
                var l1 = lineOnPlatform[i][0];
                var l2 = lineOnPlatform[i][1];
                var pts = ConstructPoly(l1, l2);
                if (pts.Count >= 3)
                    result.Add(new Polygon3D(pts));
            }
            return result;
        }

        /// <summary>
        /// Pairs each terrain line with the platform line at the same index; Single throws unless
        /// that entry holds exactly one line.
        /// </summary>
        private static List<Polygon3D> FormWalls(List<List<Line3D>> lineOnPlatform, List<Line3D> lineOnTerrain)
        {
            var result = new List<Polygon3D>();
            for (int i = 0; i < lineOnTerrain.Count; ++i)
            {
                var lPlat = lineOnPlatform[i].Single();
                var pts = ConstructPoly(lineOnTerrain[i], lPlat);
                if (pts.Count >= 3)
                    result.Add(new Polygon3D(pts));
            }
            return result;
        }

        /// <summary>
        /// Corner order start, start, end, end forms a closed loop only when both lines run the
        /// same way, which GetTheRightDirection ensures for platform lines.
        /// </summary>
        private static List<Point3D> ConstructPoly(Line3D lineTr, Line3D linePlt)
        {
            var poly = new List<Point3D> { lineTr.StartPoint, linePlt.StartPoint, linePlt.EndPoint, lineTr.EndPoint };
            return poly.Distinct().ToList();
        }

        /// <summary>
        /// Keeps the line if its 2D start equals the reference start, otherwise reverses it, so
        /// lines taken from different polygons share one direction.
        /// </summary>
        private static Line3D GetTheRightDirection(Line3D line3D, LineD referenceLine)
        {
            if ((PointD)line3D.StartPoint == referenceLine.StartPoint)
                return line3D;
            return line3D.Reverse();
        }

        /// <summary>
        /// For each inner edge present in the mesh, the 2D edge is lifted once per polygon that
        /// holds it, using that polygon's own 3D vertices, so adjacent polygons at different
        /// heights give differently raised copies. Polygons lacking either endpoint are skipped,
        /// and an edge with no matches still adds an empty list.
        /// </summary>
        private static List<List<Line3D>> FindLineOnPlatform(MergePolyIntoMesh mergePolyIntoMesh,
            List<PlatformWithEffectivePolyFace> originalPoly, List<CGAPINet.EdgeIndex> edgeIndices)
        {
            var idx = new List<List<Line3D>>();
            foreach (var edIndex in edgeIndices)
            {
                var edge = new GraphAlgorithm.Edge(edIndex.e1, edIndex.e2);
                if (!mergePolyIntoMesh.EdgePropReference.ContainsKey(edge))
                    continue;
                var line = new LineD(mergePolyIntoMesh.CoordinateReference.GetByFirst(edIndex.e1),
                    mergePolyIntoMesh.CoordinateReference.GetByFirst(edIndex.e2));
                var res = mergePolyIntoMesh.EdgePropReference[edge];
                var platformIndices = new List<Line3D>();
                foreach (var stAndEnd in res)
                {
                    var stPolyPtDict = CreatePolyPoly3D(originalPoly[stAndEnd.PolygonIndex].EffectivePolygon3D);
                    if (!stPolyPtDict.ContainsKey(line.StartPoint) || !stPolyPtDict.ContainsKey(line.EndPoint))
                        continue;
                    var st = stPolyPtDict[line.StartPoint];
                    var end = stPolyPtDict[line.EndPoint];
                    var line3D = GetTheRightDirection(new Line3D(st, end), line);
                    platformIndices.Add(line3D);
                }
                idx.Add(platformIndices);
            }
            return idx;
        }

        /// <summary>
        /// All endpoints are sent to FindZ in one batch, start then end per line, so line k reads
        /// its heights at positions 2k and 2k+1, for example 2 and 3 for the second line.
        /// </summary>
        private List<Line3D> FindLineOnTerrain(List<LineD> lines)
        {
            var zFinder = new ElementCoordZValueFinder(TerrainElements);
            var allPts = lines.SelectMany(line => new List<PointD> { line.StartPoint, line.EndPoint }).ToList();
            var firstZRes = zFinder.FindZ(allPts);
            var valleyLines = new List<Line3D>();
            for (int k = 0; k < lines.Count; ++k)
            {
                var first = 2 * k;
                var second = 2 * k + 1;
                valleyLines.Add(new Line3D(lines[k].StartPoint.X, lines[k].StartPoint.Y, firstZRes[first],
                    lines[k].EndPoint.X, lines[k].EndPoint.Y, firstZRes[second]));
            }
            return valleyLines;
        }

        /// <summary>
        /// The grid step and interpolation settings are applied only for NormalMeshMethod; other
        /// methods triangulate with the defaults of ElementCoordinateCompute.
        /// </summary>
        private static ElementCoordinate3D GetElementCoordinate3D(Zone zone,
            Calc.ZoneCutFill.CalculationMethod calculationMethod, int gridStep, int maxSurveyorPoint,
            Interpolation.InterpolationParams interpolationTechniques)
        {
            var elementCoordinateCsharp = new Controller.ElementCoordinateCompute(zone.ScatteredPoints,
                calculationMethod, maxSurveyorPoint, false);
            if (calculationMethod == Calc.ZoneCutFill.CalculationMethod.NormalMeshMethod)
            {
                elementCoordinateCsharp.GridStep = gridStep;
                elementCoordinateCsharp.InterpolationTech = interpolationTechniques;
            }
            var terrainElements = elementCoordinateCsharp.GenerateTriangulation();
            return terrainElements;
        }

        /// <summary>
        /// Returns one list per platform of XY-to-3D lookups, one for each sub-platform outline and
        /// remaining polygon; a platform missing from platformsSubPlatforms throws.
        /// </summary>
        private static List<List<Dictionary<PointD, Point3D>>> GetAllPlatformPolies(
            Dictionary<Platform, IEnumerable<Polygon3D>> remainingPolies,
            Dictionary<Platform, List<SubPlatform2>> platformsSubPlatforms)
        {
            var result = new List<List<Dictionary<PointD, Point3D>>>();
            foreach (var remainingPoly in remainingPolies)
            {
                var res = new List<Dictionary<PointD, Point3D>>();
                foreach (var polygon3D in remainingPoly.Value)
                {
                    var p = GetAllPlatformPolies(polygon3D, platformsSubPlatforms[remainingPoly.Key]);
                    res.AddRange(p);
                }
                result.Add(res);
            }

            return result;
        }

        /// <summary>
        /// Sub-platform outlines come first and the remaining polygon is appended only when it has
        /// points.
        /// </summary>
        private static List<Dictionary<PointD, Point3D>> GetAllPlatformPolies(Polygon3D remainingPoly,
            List<SubPlatform2> subPlatform2s)
        {
            var polyList = subPlatform2s.Select(sub => new Polygon3D(sub.PtList)).ToList();
            if (remainingPoly.PtList.Count != 0)
                polyList.Add(remainingPoly);
            return polyList.Select(subPoly => CreatePolyPoly3D(subPoly)).ToList();
        }

        /// <summary>
        /// Maps each vertex's XY position to the vertex itself; when two vertices share an XY
        /// position the later one overwrites the earlier.
        /// </summary>
        private static Dictionary<PointD, Point3D> CreatePolyPoly3D(Polygon3D poly3D)
        {
            var dictionary = new Dictionary<PointD, Point3D>();
            foreach (var pt in poly3D)
            {
                dictionary[(PointD)pt] = pt;
            }
            return dictionary;
        }
    }
}
