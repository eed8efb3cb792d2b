/*
 * Computes earthwork cut and fill volumes between a terrain triangle mesh and the planes of one or
 * more platforms. Difference is the entry point: it drops empty or degenerate polygons, picks one
 * of two strategies from CutFillOptions, and returns an entry for every input platform. Both
 * strategies overlay platform outlines on the terrain and lower each overlapped terrain face by
 * the platform's top-soil depth. Each face and both planes then go to GenerateCutPolyhedra, which
 * splits the face where the planes cross, extrudes each piece into a prism between the planes, and
 * labels it cut or fill by the sign of its volume.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Calc;

/// <summary>
/// Cut fill calculation.
/// This class calculates the vlume of earthwork required for constructing the platform. This method uses CG API.
/// </summary>
public class CutFill
{
    /// <summary>
    /// Carries one polygon of a platform with its top-soil depth. PlatformPolygon is the
    /// counter-clockwise 2D form of the 3D polygon. PlatformPolygonParts starts empty, so
    /// MergePolyIntoMeshStrategy falls back to the whole PlatformPolygon.
    /// </summary>
    private class InputPlatformMap<T> where T : IPlatform
    {
        public InputPlatformMap(T platform, Polygon3D platformPoly, double topSoilDepth)
        {
            Platform = platform;
            PlatformPolygon3D = platformPoly;
            TopSoilDepth = topSoilDepth;
            PlatformPolygon = (PolygonD)platformPoly.ReturnCounterClockWise();
            PlatformPolygonParts = new List<PolygonD>();
        }

        public T Platform { get; }
        public Polygon3D PlatformPolygon3D { get; }
        public PolygonD PlatformPolygon { get; }
        public double TopSoilDepth { get; }

        public int InputIndexReference { get; set; }

        public List<PolygonD> PlatformPolygonParts { get; }

        public bool Overlaps { get; set; }
    }

    /// <summary>
    /// Flattens every platform's polygons into one list, resolves overlaps among them with
    /// PolygonOverlapResolver, and builds one InputPlatformMap per result. indexToPlatformMap gives
    /// flat polygon number i back its platform tuple, so the resolver's output must keep the
    /// input's length and order. For platform A with two polygons and B with one, indices 0 and 1
    /// map to A and index 2 maps to B.
    /// </summary>
    private List<InputPlatformMap<T>> HandleOverlappingPolygon<T>(IEnumerable<Tuple<T, IEnumerable<Polygon3D>, double>> platformsWithTopSoilHeight)
        where T : IPlatform
    {

        var listOfPolyLine = platformsWithTopSoilHeight.ToList();
        Dictionary<int, Tuple<T, IEnumerable<Polygon3D>, double>> indexToPlatformMap = new();
        {
            var indexCounter = 0;
            foreach (var polyLine in listOfPolyLine)
            {
                for (var i = 0; i < polyLine.Item2.Count(); i++)
                {
                    indexToPlatformMap.Add(indexCounter++, polyLine);
                }
            }
        }

        // this method creates polygon count to platform map. This is important as ew3d's platform polygon is divided in parts and each parts is registered as InputPlatformMap.

        //lets identify offsetOverlap and give priority in this regard.

        {
            var resultOfOverlapResolution = PolygonOverlapResolver.Resolve(listOfPolyLine.SelectMany(p => p.Item2).ToList(), out var CutterPolyIndexToParentPolyMap);
            return resultOfOverlapResolution.Select((p, i) =>
            {
                // Resolved 2D points are lifted to 3D using the first polygon of the owning
                // platform. A null resolver entry becomes an empty Polygon3D, which the mesh
                // strategy skips because it filters out parts with no points.
                var plane = indexToPlatformMap[i].Item2.First();
                return new InputPlatformMap<T>(indexToPlatformMap[i].Item1, p != null ? new Polygon3D(p.PointList.Select(pt => new Point3D(pt, plane.GetZ(pt))).ToList()) : new Polygon3D(), indexToPlatformMap[i].Item3);

            }).ToList();
        }

    }

    /// <summary>
    /// Difference requires exactly one of MeshPlatformPolygon and UseRawPlatformPolygon.
    /// HandleOverlappingPolygon is read only by the mesh strategy.
    /// </summary>
    [Flags]
    public enum Options
    {
        None = 0,
        MeshPlatformPolygon = 1 << 0,
        UseRawPlatformPolygon = 1 << 1,
        HandleOverlappingPolygon = 1 << 2,
    }
    public CutFill(ElementCoordinate3D terrainMesh)
    {
        TerrainMesh = terrainMesh;
        // Defaults to the mesh strategy with overlap resolution, a combination that Difference
        // accepts.
        CutFillOptions = Options.MeshPlatformPolygon | Options.HandleOverlappingPolygon;
    }

    public ElementCoordinate3D TerrainMesh { get; private set; }
    public List<Point3D>? SurveyPoints { get; private set; }

    public Options CutFillOptions { get; set; }

    /// <summary>
    /// Meshes all platform polygons together, overlays that mesh on the terrain, and turns each
    /// overlap face into cut and fill prisms for the platform that owns it. Ownership is traced in
    /// two steps: mesh element to flat polygon index through MeshElementRefOriginalPolygon, then
    /// flat index to platformData entry through flatIndexToInputPlatformIndex.
    /// </summary>
    private Dictionary<T, List<MeshWithPlatForm>> MergePolyIntoMeshStrategy<T>(IEnumerable<Tuple<T, IEnumerable<Polygon3D>, double>> platformsWithTopSoilHeight)
    where T : IPlatform
    {
        var platformData = (CutFillOptions.HasFlag(Options.HandleOverlappingPolygon)
                ? HandleOverlappingPolygon(platformsWithTopSoilHeight)
                : platformsWithTopSoilHeight.SelectMany((p, idx) => p.Item2.Select(poly => new InputPlatformMap<T>(p.Item1, poly, p.Item3) { InputIndexReference = idx }))).ToList();

        List<PolygonD> polygonUnderInspection = [];
        Dictionary<int, int> flatIndexToInputPlatformIndex = new();

        for (int j = 0; j < platformData.Count; j++)
        {
            InputPlatformMap<T> inputPlatformMap = platformData[j];
            if (inputPlatformMap.PlatformPolygonParts.Count == 0)
            {
                inputPlatformMap.PlatformPolygonParts.Add(inputPlatformMap.PlatformPolygon);
            }
            // Parts are split at self-intersections, so one entry may yield several polygons, and
            // each polygon gets its own flat index.
            var splitPolygons = inputPlatformMap.PlatformPolygonParts
                                            .Where(p => p.PointList.Count > 0)
                                            .SelectMany(p => PolygonSanitizer.SplitOnSelfIntersections(p, true))
                                            .ToList();

            for (int i = 0; i < splitPolygons.Count; i++)
            {
                // Indices continue from the current list size. With 4 polygons already collected
                // and 3 new pieces for entry j, indices 4, 5 and 6 map to j.
                flatIndexToInputPlatformIndex.Add(polygonUnderInspection.Count + i, j);
            }

            polygonUnderInspection.AddRange(splitPolygons);

        }

        var meshMerger = new MeshManipulator.MergePolyIntoMesh(polygonUnderInspection);
        meshMerger.Compute();
        // Pairs where either index is -1 lie outside one of the two meshes and are discarded.
        var overlaps = CGAPIInteropWrapper.MeshOverlay(meshMerger.MeshNetwork, (ElementCoordinate2D)TerrainMesh)
                            .Where(p => p.index1 != -1 && p.index2 != -1)
                            .ToList();
        Dictionary<T, List<MeshWithPlatForm>> tempResult = new();
        var planeMap = new Dictionary<int, Plane3D>();
        //one poly list to polyhedra
        foreach (var overlap in overlaps)
        {
            // Overlap faces whose mesh element has no source polygon are ignored.
            if (meshMerger.MeshElementRefOriginalPolygon.ContainsKey(overlap.index1))
            {
                var pfIndex = flatIndexToInputPlatformIndex[meshMerger.MeshElementRefOriginalPolygon[overlap.index1]];
                var overlapPoly = overlap.face;
                var terrainFace = TerrainMesh.GetTriangle(overlap.index2);
                // Samples the terrain triangle at each vertex, subtracts the top-soil depth, and
                // refits a plane: a terrain height of 100 with a depth of 0.3 gives 99.7. The
                // reassigned terrainFace is also what TerrainPoly records below.
                var tempPoly = new Polygon3D(overlapPoly.PointList.Select(p => new Point3D(p, terrainFace.GetZ(p) - platformData[pfIndex].TopSoilDepth)).ToList());
                terrainFace = tempPoly.Plane();
                var platform = platformData[pfIndex].Platform;
                // Plans are cached per platformData index, so PavementOffsetPlatform and GetPlan
                // run once per entry.
                if (!planeMap.TryGetValue(pfIndex, out var platform1Plan))
                {
                    platform1Plan = platform.PavementOffsetPlatform().GetPlan();
                    planeMap.Add(pfIndex, platform1Plan);
                }

                // The platform gets a list even when the face is skipped below, so it still
                // appears in the result.
                if (!tempResult.ContainsKey(platform))
                {
                    tempResult.Add(platform, new());
                }

                // Faces found self-intersecting at tolerance 1e-20 contribute no volume.
                if (!Epsilon.WithValue(1e-20, overlapPoly.IsSelfIntersect))
                {
                    var resultCutPolyhedra = GenerateCutPolyhedra(platform1Plan, terrainFace, overlapPoly);

                    var pltformWithPolyHedraList = tempResult[platform];
                    foreach (var cutPoly in resultCutPolyhedra)
                    {
                        var pyHedra = new MeshWithPlatForm()
                        {
                            TerrainPoly = new(overlapPoly.PointList.Select(p => new Point3D(p, terrainFace.GetZ(p))).ToList()),
                            Platform = platform1Plan
                        };
                        // Each prism becomes its own record with a single key, cut or fill,
                        // holding the unsigned volume.
                        pyHedra.PolyHedraList[cutPoly.Key.CutOrFill] = Math.Abs(cutPoly.Value);
                        pltformWithPolyHedraList.Add(pyHedra);
                    }
                }
            }
        }

        return tempResult;
    }

    /// <summary>
    /// Overlays only the first polygon of each platform directly on the terrain mesh, without
    /// meshing the platforms together or resolving overlaps. In each overlap face's FaceIndexInfo,
    /// key 0 is the terrain triangle and key k refers to platform k-1.
    /// </summary>
    private Dictionary<T, List<MeshWithPlatForm>> RawPlatformStrategy<T>(List<Tuple<T, IEnumerable<Polygon3D>, double>> platformsWithTopSoilHeight)
        where T : IPlatform
    {
        Dictionary<T, List<MeshWithPlatForm>> tempResult = new();
        var planeMap = new Dictionary<int, Plane3D>();
        var allPlatforms = platformsWithTopSoilHeight.Select(p => ((PolygonD)p.Item2.First()).ReturnCounterClockWise()).ToList();
        var overlaps = CGAPIInteropWrapper.MeshOverlay((ElementCoordinate2D)TerrainMesh, allPlatforms);
        for (int i = 0; i < overlaps.Count; i++)
        {

            // Only faces that lie on the terrain and on at least one platform are used.
            if (overlaps[i].FaceIndexInfo.Count >= 2 && overlaps[i].FaceIndexInfo.ContainsKey(0))
            {
                var ptmap = overlaps[i].FaceIndexInfo.Keys.Where(p => p != 0).ToList();
                var overlapPoly = overlaps[i].Poly;
                // When several platforms cover a face, the lowest index wins: keys 0, 2 and 3 give
                // pfIndex 1.
                var pfIndex = ptmap.Min() - 1;
                var terrainFace = TerrainMesh.GetTriangle(overlaps[i].FaceIndexInfo[0]);
                var tempPoly = new Polygon3D(overlapPoly.PointList.Select(p => new Point3D(p, terrainFace.GetZ(p) - platformsWithTopSoilHeight[pfIndex].Item3)).ToList());
                terrainFace = tempPoly.Plane();

                var platform = platformsWithTopSoilHeight[pfIndex].Item1;
                if (!planeMap.TryGetValue(pfIndex, out var platform1Plan))
                {
                    platform1Plan = platform.PavementOffsetPlatform().GetPlan();
                    planeMap.Add(pfIndex, platform1Plan);
                }

                if (!tempResult.ContainsKey(platform))
                {
                    tempResult.Add(platform, new List<MeshWithPlatForm>());
                }

                if (!Epsilon.WithValue(1e-20, overlapPoly.IsSelfIntersect))
                {
                    var resultCutPolyhedra = GenerateCutPolyhedra(platform1Plan, terrainFace, overlapPoly);

                    var pltformWithPolyHedraList = tempResult[platform];
                    foreach (var cutPoly in resultCutPolyhedra)
                    {
                        var pyHedra = new MeshWithPlatForm()
                        {
                            TerrainPoly = new(overlapPoly.PointList.Select(p => new Point3D(p, terrainFace.GetZ(p))).ToList()),
                            Platform = platform1Plan
                        };
                        pyHedra.PolyHedraList[cutPoly.Key.CutOrFill] = Math.Abs(cutPoly.Value);
                        pltformWithPolyHedraList.Add(pyHedra);
                    }
                }
            }
        }

        return tempResult;
    }

    /// <summary>
    /// Returns one CondensedMeshWithPlatForm per input platform, which is empty when nothing
    /// overlapped or every polygon was filtered out. Polygons with no points or that are degenerate
    /// are removed first, and platforms left without polygons never reach a strategy. Each platform
    /// must appear only once in the input, because the final Dictionary.Add throws on a repeated
    /// key.
    /// </summary>
    public Dictionary<T, CondensedMeshWithPlatForm> Difference<T>(List<Tuple<T, IEnumerable<Polygon3D>, double>> platformsWithTopSoilHeight)
        where T : IPlatform
    {

        var result = new Dictionary<T, CondensedMeshWithPlatForm>(platformsWithTopSoilHeight.Count);
        var filteredPlatforms = platformsWithTopSoilHeight
                                .Select(p => new Tuple<T, IEnumerable<Polygon3D>, double>(p.Item1, p.Item2.Where(pg => pg.PtList.Count != 0 && !pg.IsDenegerated()), p.Item3))
                                .Where(p => p.Item2.Any())
                                .ToList();
        // Throws when both flags are set or both are clear, so exactly one strategy runs.
        if (CutFillOptions.HasFlag(Options.MeshPlatformPolygon) == CutFillOptions.HasFlag(Options.UseRawPlatformPolygon))
        {
            throw new InvalidEnumArgumentException("Invalid/no strategy chosen");
        }

        var tempResult = CutFillOptions.HasFlag(Options.MeshPlatformPolygon)
                            ? MergePolyIntoMeshStrategy(filteredPlatforms)
                            : RawPlatformStrategy(filteredPlatforms);

        // Iterates the unfiltered input so that platforms dropped by the filter still get an
        // entry.
        platformsWithTopSoilHeight.Aggregate(result, (dictionary, tuple) =>
        {
            result.Add(tuple.Item1, tempResult.ContainsKey(tuple.Item1) ? new CondensedMeshWithPlatForm(tempResult[tuple.Item1]) : new CondensedMeshWithPlatForm());
            return result;
        });
        return result;
    }

    /// <summary>
    /// Classifies each prism by its signed volume: positive is fill, and zero or negative is cut.
    /// Callers store the absolute value. Argument order fixes the sign: comparisonSurface becomes
    /// the prism face with forward vertex order and baseFace the face with reversed order.
    /// </summary>
    private static IEnumerable<KeyValuePair<CutPolyhedra, double>> GenerateCutPolyhedra(Plane3D comparisonSurface, Plane3D baseFace, PolygonD overlapFace)
    {
        foreach (var p in GeneratePolyHedrons(overlapFace, comparisonSurface, baseFace))
        {
            var volume = p.Volume();
            var item = new CutPolyhedra()
            {
                CutOrFill = volume > 0 ? PlatFormCondition.FillType : PlatFormCondition.CutType,
                PolyFace = p.FaceList,
                PointList = p.PtList,
            };
            yield return new KeyValuePair<CutPolyhedra, double>(item, volume);
        }
    }

    /// <summary>
    /// Lifts each 2D vertex onto the plane, using the plane's Z at that X and Y, and keeps the
    /// vertex order.
    /// </summary>
    private static Polygon3D GeneratePoly3D(PolygonD poly, Plane3D pl1)
    {
        Polygon3D poly1 = new();
        for (var i = 0; i < poly.Count(); i++)
        {
            var z1 = pl1.GetZ(poly[i]);
            poly1.PtList.Add(new Point3D(poly[i].X, poly[i].Y, z1));
        }

        return poly1;
    }

    /// <summary>
    /// Builds a prism over poly with vertices 0..n-1 on pl1 and n..2n-1 on pl2. The pl1 face keeps
    /// the polygon's order, the pl2 face is reversed, and each side is a quad, so all faces share
    /// one orientation and the signed volume is meaningful. For a triangle the faces are 0,1,2 and
    /// 5,4,3, and the last side is 5,3,0,2.
    /// </summary>
    private static PolyHedronCompute.PolyHedron? GeneratePolyHedron(PolygonD poly, Plane3D pl1, Plane3D pl2)
    {
        var poly1 = GeneratePoly3D(poly, pl1);

        var poly2 = GeneratePoly3D(poly, pl2);

        // If a plane gives a NaN or infinite height at any vertex, no prism is built, and callers
        // skip the null.
        if ((poly1.Concat(poly2)).Any(pt => double.IsNaN(pt.Z) || double.IsInfinity(pt.Z)))
        {
            return null;
        }

        List<Point3D> pl = new List<Point3D>(poly1.PtList);
        pl.AddRange(poly2.PtList);
        List<FaceIndex> face = new();

        FaceIndex f1 = new(Enumerable.Range(0, poly.Count()).ToList());
        face.Add(f1);
        FaceIndex f2 = new(Enumerable.Range(poly.Count(), poly.Count()).Reverse().ToList());
        face.Add(f2);

        for (var i = 0; i < poly.Count(); i++)
        {
            FaceIndex t1 = new(new int[] { poly.Count() + i, poly.Count() + (i + 1) % poly.Count(), (i + 1) % poly.Count(), i });
            face.Add(t1);
        }
        return new PolyHedronCompute.PolyHedron(pl, face);
    }

    /// <summary>
    /// When the two planes cross inside the face, the face is cut along the crossing line, so each
    /// piece lies wholly on one side and its prism is purely cut or purely fill. Crossing points
    /// come from intersecting every edge of the face, lifted onto plane2, with plane1.
    /// </summary>
    private static IEnumerable<PolyHedronCompute.PolyHedron> GeneratePolyHedrons(PolygonD poly, Plane3D plane1, Plane3D plane2)
    {
        //plane1 - ground-level/terrain/natural surface of ground
        //plane2 - proposed ground lin (of the platform)
        //poly - polygon........ overlap between proposed platform and natural surface.

        //in this user can provide the pavement-finsh-line level
        var poly1 = GeneratePoly3D(poly, plane2);
        //Here lets check plane1 and plane2 are parallel -
        if (plane1.Intersect(plane2, out _, out _))
        {
            var lineIip = new List<Point3D>(2);
            foreach (var li in poly1.GetPolyLines())
            {
                // Edges shorter than 1 are skipped.
                if (li.Length >= 1 && plane1.Intersect(li, Plane3DSegmentIntersectionType.OnSegment, out var inter2))
                {
                    lineIip.Add(inter2);
                }
            }

            // A crossing at a vertex is hit by both adjacent edges, so nearly equal points are
            // merged before counting.
            var uniq = lineIip.Distinct(new Point3DEqualityComparer(3)).ToArray();
            // Only exactly two distinct crossings define a cut line. Zero, one or more than two
            // crossings, or parallel planes, fall through to a single prism for the whole face.
            if (uniq.Length == 2)
            {
                var line5 = new LineD(uniq[0].X, uniq[0].Y, uniq[1].X, uniq[1].Y);
                var cp = new CGAPINet.CutPolygon(poly, line5);
                var cutPieces = cp.GetAllPolygons();

                for (var i = 0; i < cutPieces.Length; i++)
                {
                    var items = cutPieces[i];
                    if (items.Count == 0)
                    {
                        continue;
                    }

                    // Only the exterior of the first polygon in each piece is used.
                    var polyHedra = GeneratePolyHedron(items.First().Exterior, plane1, plane2);
                    if (polyHedra != null)
                    {
                        yield return polyHedra;
                    }
                }

                // Stops here so the uncut face is not also emitted.
                yield break;

            }
        }
        var item = GeneratePolyHedron(poly, plane1, plane2);
        if (item != null)
        {
            yield return item;
        }
    }
}
