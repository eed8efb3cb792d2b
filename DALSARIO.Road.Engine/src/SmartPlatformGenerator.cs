/*
 * Builds 3D pavement platforms for every road string and T-junction, then merges them into one set
 * without overlaps. Each road side is split into offset bands (carriageways, shoulders, cut-side
 * drains, fill-side verges) over the chainage ranges its junctions leave free. Each junction side
 * is built from major-road points, intersection-curve points and minor-road points, then
 * triangulated. Roads are built before junctions because in NetTopologySuite mode the boundaries
 * each offset stores in RangeInner and RangeOuter are read back by later offsets and by junction
 * sides. Generate then snap-rounds everything, splits self-intersecting outlines and re-meshes
 * overlapping platforms so that the pieces keep their source's auxiliary properties.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Engine;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Road.Data;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;
using DALSARIO.Road.Data.Parameters;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Junctions;
using DALSARIO.Road.Engine.Geometry;
using DALSARIO.Road.Engine.Ranges;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Utilities.Extension;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Polygon = NetTopologySuite.Geometries.Polygon;
using Platform = DALSARIO.EW3D.Data.Entities.Platform;
using RoadOffsets = DALSARIO.Road.Data.Entities.RoadWidth.RoadOffsets;
using Median = DALSARIO.Road.Data.Entities.RoadWidth.Median;
using Shoulder = DALSARIO.Road.Data.Entities.RoadWidth.Shoulder;
using DrainReserve = DALSARIO.Road.Data.Entities.RoadWidth.DrainReserve;

namespace DALSARIO.Road.Engine
{
    /// <summary>
    /// The engines, snap rounder and settings are fixed at construction. The offset items reached
    /// through the roads carry state between calls in RangeInner, RangeOuter and IsInnerMostLane,
    /// so the order in which offsets, roads and junctions are processed matters.
    /// </summary>
    public class SmartPlatformGenerator
    {
        readonly IEnumerable<RoadStringEngine> _roads;
        readonly IEnumerable<JunctionTEngine> _junctions;
        readonly PlatformSnapRounder _snapRounder;
        readonly CalculationContext _context;
        readonly PlatformSettings _settings;

        /// <summary>
        /// Chainage step used to sample the ground when deciding where cut-side drains and
        /// fill-side verges apply; GenerateCHInterval walks each valid range in steps of this size.
        /// </summary>
        readonly double DrainInterval;
        /// <summary>
        /// When set, GenerateFillsideVerge also places verge platforms on chainages that are
        /// classed as neither cut nor fill.
        /// </summary>
        readonly bool FillGap;
        /// <summary>
        /// Selects the NetTopologySuite path. Lane edges are read from stored ranges, road
        /// platforms come from NTSPlatformGenerator, and snap rounding uses a fixed width instead
        /// of NaN.
        /// </summary>
        readonly bool _useNTSBuffer;

        /// <summary>
        /// Enables the extra connecting points that are spliced into road and junction edges at
        /// junction, end and cut/fill chainages.
        /// </summary>
        readonly bool _addConnectingPts;

        public bool InMeter { get; set; }
        public bool ZinMeter { get; set; }

        /// <summary>
        /// Scale for plan coordinates used by SimpleTriangulate and PlatformsGenHelper: 1 when
        /// InMeter is set, otherwise 1000. FactorZ does the same for heights, so with the
        /// constructor defaults XY stays at 1 and Z is multiplied by 1000.
        /// </summary>
        double FactorXY => InMeter ? 1 : 1000;
        double FactorZ => ZinMeter ? 1 : 1000;

        /// <summary>
        /// Progress text is written straight into the shared calculation context's description.
        /// </summary>
        void UpdateProgress(string message) => _context.Description = message;

        /// <summary>
        /// The kernel's drain interval and mode flags are copied once, so later changes to the
        /// kernel are not seen by this instance. Plan units default to meters and heights to the
        /// scaled unit.
        /// </summary>
        public SmartPlatformGenerator(IEnumerable<RoadStringEngine> roads, IEnumerable<JunctionTEngine> junctions, PlatformSnapRounder snapRounder, CalculationContext context, PlatformSettings settings, Kernel kernel)
        {
            _roads = roads;
            _junctions = junctions;
            _snapRounder = snapRounder;
            _context = context;
            _settings = settings;
            DrainInterval = kernel.DrainInterval;
            FillGap = kernel.PatchGapWithFillsideVerge;

            _useNTSBuffer = kernel.UseNetTopologySuite;
            _addConnectingPts = kernel.AddManualConnectingPoint;

            InMeter = true;
            ZinMeter = false;
        }

        /// <summary>
        /// Raised by VerifyNonOverlapping with one message listing each pair of entity marks whose
        /// platforms overlap. Overlaps are resolved afterwards whether or not a handler is
        /// attached.
        /// </summary>
        public event Action<string> OverlapsDetected;

        /// <summary>
        /// Roads are added before junctions, so in NetTopologySuite mode the lane ranges stored
        /// while building roads exist when junction sides read them. Each entry is keyed by the
        /// road or junction mark.
        /// </summary>
        public RoadPlatforms Generate()
        {
            var roadPlatforms = new RoadPlatforms();

            foreach (var road in _roads)
                roadPlatforms.Add(road.Road.Mark, GenerateRoad(road));

            foreach (var junction in _junctions)
                roadPlatforms.Add(junction.Junction.Mark, GenerateJunction(junction));

            UpdateProgress("Finalizing platforms . . .");
            // Snap-rounding width used only in NetTopologySuite mode; the other path passes NaN to
            // the snap rounder.
            var width = 0.0000001;
            if (_useNTSBuffer)
            {

                _snapRounder.SnapRoundPlatforms(roadPlatforms, width);
            }
            else
                _snapRounder.SnapRoundPlatforms(roadPlatforms, double.NaN);


            // The non-overlap pass returns either the input dictionary or a new one. Its entries
            // are copied into a fresh RoadPlatforms in the dictionary's enumeration order.
            var nonOverlapping = VerifyNonOverlapping(roadPlatforms.Data);
            var output = new RoadPlatforms();
            foreach (var kvp in nonOverlapping)
            {
                output.Add(kvp.Key, kvp.Value);
            }
            return output;
        }

        [Conditional("DEBUG")]
        void VerifyConsistency(IDictionary<string, IList<Platform>> allPlatforms)
        {
            foreach (var platforms in allPlatforms.Values)
            {
                var overlaps = CGAPIInteropWrapper.OverlappedPolygons(platforms.Select(pl => pl.Shape).ToList());
            }
        }

        /// <summary>
        /// Replaces, in place, each platform whose outline crosses itself with the simple pieces
        /// PolygonSanitizer returns. Each piece takes its heights from the source platform's GetZ
        /// at every vertex and copies its Mark and auxiliary properties. Platforms that yield a
        /// single piece are left untouched.
        /// </summary>
        internal static void SplitSelfIntersectPlatform(IDictionary<string, IList<Platform>> allPlatforms)
        {
            foreach (var platforms in allPlatforms)
            {
                // Additions and removals are collected and applied after the inner loop, because
                // the list being enumerated cannot be changed during enumeration.
                var add = new List<Platform>();
                var remove = new List<Platform>();
                foreach (var platform in platforms.Value)
                {
                    var poly = platform.Shape;
                    var split = PolygonSanitizer.SplitOnSelfIntersections(poly, true);
                    if (split.Count() > 1)
                    {
                        for (int k = 0; k < split.Count(); k++)
                        {
                            Polygon3D newPlatform = new Polygon3D(split.ElementAt(k).PointList.Select(p => new Point3D(p, platform.GetZ(p))).ToList());
                            var platformInPolygon3D = new Platform(newPlatform) { Mark = platform.Mark };
                            platformInPolygon3D.CopyAuxiliaryProperties(platform);
                            add.Add(platformInPolygon3D);
                        }

                        remove.Add(platform);
                    }


                }
                platforms.Value.AddRange(add);
                foreach (var rm in remove)
                    platforms.Value.Remove(rm);

            }
        }

        /// <summary>
        /// Splits self-intersecting platforms, asks CGAPI for overlapping pairs across all
        /// entities, and returns the input dictionary as it is when there are none. Otherwise every
        /// platform is re-meshed by GenerateNonOverlapPolys2. Each output polygon is matched back
        /// to a source platform for its auxiliary properties, degenerate pieces are removed, and a
        /// new dictionary is built with the original keys.
        /// </summary>
        public IDictionary<string, IList<Platform>> VerifyNonOverlapping(IDictionary<string, IList<Platform>> allPlatforms)
        {
            SplitSelfIntersectPlatform(allPlatforms);
            // Polygons are flattened in dictionary order. The indices CGAPI reports refer to this
            // flattened list, and findKey maps them back to a key.
            var allPolies = allPlatforms.Values.SelectMany(l => l.Select(pl => pl.Shape)).ToList();

            var overlaps = CGAPIInteropWrapper.OverlappedPolygons(allPolies);
            // Maps a flat index to its entity key by subtracting each list's count in order until
            // the result goes negative. With lists A of 3 and B of 2, index 4 gives 4 − 3 = 1,
            // then 1 − 2 = −1, so the key is B. An index past the total throws.
            var findKey = new Func<int, string>(i =>
            {
                var ii = i;
                foreach (var pair in allPlatforms)
                {
                    ii -= pair.Value.Count;
                    if (ii < 0)
                        return pair.Key;
                }
                throw new ArgumentOutOfRangeException();
            });

            if (overlaps.Any() && OverlapsDetected != null)
            {

                // Each pair is stored with the greater key first, so (A, B) and (B, A) land on the
                // same set entry and a repeated overlap is listed once.
                var overlapSet = new HashSet<Tuple<string, string>>();
                foreach (var overlap in overlaps)
                {
                    var p1 = findKey(overlap.Key);
                    var p2 = findKey(overlap.Value);
                    if (p1.CompareTo(p2) > 0)
                        overlapSet.Add(new Tuple<string, string>(p1, p2));
                    else
                        overlapSet.Add(new Tuple<string, string>(p2, p1));
                }

                OverlapsDetected(
                    $"Overlapping entities: {string.Join(", ", overlapSet.Select(t => string.Format("({0}, {1})", t.Item1, t.Item2)))}");
            }
            else if (!overlaps.Any())
            {
                return allPlatforms;
            }
            // Snapshot of each entity's platforms as a list, in dictionary order, so output group
            // i of the solver corresponds to input group i.
            var nonOverlapPolygonArg = allPlatforms
                .Select(kv => kv.Value.ToList()).ToList();

            var overlapSolver = new GenerateNonOverlapPolys2(nonOverlapPolygonArg.Select(l => l.Select(rp => new Polygon3D(rp.Points.ToList())).ToList()).ToList()) { WantPoly3DArgForChooseMeshAlgo = false };
            // The solver's choice callback always returns Item1 of the first candidate it is
            // given.
            overlapSolver.ChooseMeshAlgorithm = (List<Tuple<int, Polygon3D>> tuple) => tuple.First().Item1;

            var nonOverlapPolygon = overlapSolver.Compute();

            // One quadtree per entity indexes its pre-merge platforms by bounding rectangle, so
            // each merged piece can look up its source among nearby platforms only.
            List<QuadTree<PlatformQuadObject>> platformTrees = new List<QuadTree<PlatformQuadObject>>();
            foreach (var list in nonOverlapPolygonArg)
            {
                var tree = new QuadTree<PlatformQuadObject>(new Tuple<double, double>(10, 10), 50);
                foreach (var platform in list)
                    tree.Insert(new PlatformQuadObject(platform));

                platformTrees.Add(tree);
            }

            // Merged pieces are created without slope properties and take their auxiliary
            // properties from the source platform found in the same group's tree.
            var resultPlatforms = nonOverlapPolygon.Select((l, i) => l.Select(p =>
            {
                var ori = FindOriginalPlatform(platformTrees[i], p);
                var res = new Platform(p, SlopeProperties.None);
                res.CopyAuxiliaryProperties(ori);
                return res;
            }).ToList()).ToList();

            // Keys and cleaned groups are paired by position, which relies on Compute returning
            // its groups in the order they were supplied.
            var pairKeyValue = allPlatforms.Zip(RemoveRedundantPoints(resultPlatforms));

            return pairKeyValue.ToDictionary(p => p.Item1.Key, p => (IList<Platform>)p.Item2);
        }

        /// <summary>
        /// Narrows candidates by the piece's bounding rectangle and returns the first platform
        /// whose outline contains the piece. When none contains it, the first object of the tree's
        /// first node is returned, so a non-empty tree always yields a platform.
        /// </summary>
        Platform FindOriginalPlatform(QuadTree<PlatformQuadObject> list, Polygon3D p)
        {
            var poly = (PolygonD)p;
            var candidates = list.Query(poly.RectBound());
            foreach (var c in candidates)
            {
                if (c.Poly.Contains(poly))
                    return c.Platform;
            }

            return list.GetAllNodes().First().Objects.First().Platform;
        }

        /// <summary>
        /// Splits each merged polygon at repeated vertices and keeps only pieces that form a valid
        /// plane and have an area of at least 0.01. The survivors copy the source's auxiliary
        /// properties and have height and mark display turned off. Group order and count are kept,
        /// though a group may end up empty.
        /// </summary>
        List<List<Platform>> RemoveRedundantPoints(List<List<Platform>> polygonRaw)
        {
            var output = new List<List<Platform>>();

            for (int i = 0; i < polygonRaw.Count; i++)
            {
                var res = new List<Platform>();
                for (int j = 0; j < polygonRaw[i].Count; j++)
                {
                    var p = polygonRaw[i][j];

                    var poly = new Polygon3D(p.Points.ToList());
                    foreach(Polygon3D newP in GetCleanPolies(poly))
                    {
                        if (!newP.IsAValidPlane(double.NaN) || Math.Abs(newP.Area()) < 0.01)
                             continue;
                        var platform = new Platform(newP, SlopeProperties.None);
                        platform.CopyAuxiliaryProperties(polygonRaw[i][j]);
                        platform.DisplayProperties.ShowHeight = false;
                        platform.DisplayProperties.ShowMark = false;
                        res.Add(platform);
                    }
                    
                }
                output.Add(res);
            }
            return output;
        }

        /// <summary>
        /// Recursively cuts a ring at its first pair of coincident vertices, compared with
        /// Point3D2DComparer at 13 digits. The loop from the first occurrence up to just before the
        /// second, and the remainder, are cleaned separately, and pieces under three vertices are
        /// dropped. For A B C B D, the pair at B gives the loop B C, which is dropped, and A B D,
        /// which is kept.
        /// </summary>
        private IEnumerable<Polygon3D> GetCleanPolies(Polygon3D input)
        {
            var pointCompare = new Point3D2DComparer(13);
            for (int i = 0; i < input.Count(); i++)
            {
                for (int j = i + 1; j < input.Count(); j++)
                {
                    if (pointCompare.Equals(input[i], input[j]))
                    {
                        var poly1 = new Polygon3D(input.Skip(i).Take(j - i).ToList());
                        foreach(var res in GetCleanPolies(poly1))
                        {
                            yield return res;
                        }
                        var poly2 = new Polygon3D(input.Take(i).Concat(input.Skip(j)).ToList());
                        foreach (var res in GetCleanPolies(poly2))
                        {
                            yield return res;
                        }
                        // Both halves have already been yielded in full, so the original ring must
                        // not be returned as well.
                        yield break;
                    }
                }
            }
            if (input.Count() >= 3)
                yield return input;
        }

        /// <summary>
        /// Builds both sides of a junction. The left side starts on the minor road at
        /// GetChainageOnMinor(true) and takes GetChainageOnMinor(false) as its opposite start; the
        /// right side swaps the two.
        /// </summary>
        private IEnumerable<Platform> GenerateJunction(JunctionTEngine jt)
        {
            UpdateProgress($"Generating platforms for junction [{jt.Junction.Mark}]");
            List<Platform> res = new List<Platform>();
            res.AddRange(GenerateJunctionSide(jt, jt.GetLeftGeometries().ToList(), jt.GetChainageOnMinor(true), jt.GetChainageOnMinor(false), false));
            res.AddRange(GenerateJunctionSide(jt, jt.GetRightGeometries().ToList(), jt.GetChainageOnMinor(false), jt.GetChainageOnMinor(true), true));
            return res;
        }
        /// <summary>
        /// Produces the platforms for one side of a junction, one band per geometry element. For
        /// each element an inner chain and an outer chain are assembled from major-road points,
        /// intersection-curve points and minor-road points. The chains are trimmed so they turn one
        /// way round the arc centre. They are then either split into planar pieces or closed into a
        /// ring and Delaunay-triangulated.
        /// </summary>
        private IEnumerable<Platform> GenerateJunctionSide(JunctionTEngine jt, List<JunctionGeometryElement> elements_unfiltered, double minorFrom, double minorFromOpposite, bool rightSide)
        {
            List<Platform> res = new List<Platform>();
            // Exactly one of rightSide and AtLeftOfMajor being true selects the To end of the
            // major chainage range; otherwise From is used. A NaN start means there is nothing to
            // build on this side.
            double majorFrom = rightSide ^ jt.Junction.AtLeftOfMajor ? jt.MajorChainageRange.To : jt.MajorChainageRange.From;
            if (double.IsNaN(majorFrom))
                return Enumerable.Empty<Platform>();
            // Set when the start chainage lies on the opposite side of the intersection chainage
            // from the expected one. GetMajorPoints then splits its major range into a part up to
            // the road's length and a part from zero.
            bool isWrapped = (rightSide ^ jt.Junction.AtLeftOfMajor) ? majorFrom < jt.IntersectionChainage : majorFrom > jt.IntersectionChainage;


            // Most recent element that has a minor or a major item. An element lacking one takes
            // its inner edge from the outside of this earlier lane.
            RoadOffsetItemGroup lastMinor = null;
            RoadOffsetItemGroup lastMajor = null;

            // Drops whichever of the cut-side drain and the fill-side verge does not apply at this
            // side's start chainage.
            var elements = RemoveExtrasNew(elements_unfiltered, jt, rightSide, majorFrom);

            for (int i = 0; i < elements.Count; i++)
            {
                // A kept fill-side verge starts at the inner edge of the preceding element in the
                // unfiltered list when that element is a cut-side drain, which has then been
                // filtered out. Otherwise it starts at that element's outer edge, so no gap opens
                // where the drain was.
                if(elements[i].Type == typeof(FillsideVerge))
                {
                    var fillSideInner = GetFillVergeInner(elements_unfiltered);
                    if(fillSideInner.Type == typeof(CutsideDrainReserve))
                        elements[i].Inner = fillSideInner.Inner;
                    else
                        elements[i].Inner = fillSideInner.Outer;
                }
                var geometryGetterInside = _useNTSBuffer ? (Func<ConstrainedGeometryProvider, RoadOffsetItemGroup, DoubleRange, RoadGeometry>)GetConstrainedInsideGeometryNTS : GetConstrainedInsideGeometry;

                // Inner chain: major-road points first, then the trimmed curve points, then the
                // minor-road points.
                var innerPts = GetMajorPoints(jt, rightSide, majorFrom, lastMajor, elements[i], GetConstrainedInsideGeometry, true, isWrapped);
                var inner = elements[i].Inner as IntersectionCurve;
                var innerCurvePts = new JunctionGeometry(elements[i].Inner, rightSide, FactorXY, FactorZ).GetCurvePoints().ToList();
                // Trailing major points are removed, keeping at least one, while the first curve
                // point lies on the wrong side of the line from the arc centre through the last
                // major point. Leading curve points are then removed while the mismatch remains.
                while (inner != null && innerPts.Skip(1).Any()
                           && !IsValidArcPoint(inner, innerPts.Last().ToPointD(), innerCurvePts.First().ToPointD(), rightSide))
                    innerPts.RemoveAt(innerPts.Count - 1);
                while (inner != null && innerPts.Any() && innerCurvePts.Any()
                           && !IsValidArcPoint(inner, innerPts.Last().ToPointD(), innerCurvePts.First().ToPointD(), rightSide))
                    innerCurvePts.RemoveAt(0);

                var geometryGetterOutside = _useNTSBuffer ? (Func<ConstrainedGeometryProvider, RoadOffsetItemGroup, DoubleRange, RoadGeometry>)GetConstrainedOutsideGeometryNTS : GetConstrainedOutsideGeometry;
                // With connecting points, the curve point lying on the minor road is replaced by
                // one taken from minor-lane geometry at that chainage. This uses the inside getter
                // with this element's minor lane when it has one; otherwise, from the second
                // element on, it uses the outside getter with the nearest earlier minor lane.
                if (_addConnectingPts)
                {
                    if (elements[i].MinorItem != null)
                    {
                        SwitchJunctionCurve(innerCurvePts, inner, geometryGetterInside, jt, elements, i);
                    }
                    else if (i != 0)
                    {
                        SwitchJunctionCurve(innerCurvePts, inner, geometryGetterOutside, jt, elements, i - 1);
                    }
                    innerPts.AddRange(innerCurvePts);
                    AddMinorPoints(jt, minorFrom, rightSide, lastMinor, elements[i], innerPts, inner, geometryGetterInside, true);
                    // Only the first element also receives points from the opposite side's minor
                    // start, and only when that start differs from the junction's minor chainage.
                    // Each of these points is inserted on the segment it lies on.
                    if (minorFromOpposite != jt.ChainageOnMinor && i == 0)
                    {
                        AddJunctionPointFromOpposite(jt, minorFromOpposite, rightSide, elements[i], innerPts, inner, geometryGetterInside, true);
                    }
                }
                else
                {
                    innerPts.AddRange(innerCurvePts);
                    AddMinorPoints(jt, minorFrom, rightSide, lastMinor, elements[i], innerPts, inner, geometryGetterInside, true);
                }



                // The outer chain is built the same way with the outside getter. In
                // connecting-point mode it also receives points from later elements that lack a
                // major or a minor item.
                var outerPts = GetMajorPoints(jt, rightSide, majorFrom, lastMajor, elements[i], geometryGetterOutside, false, isWrapped);
                var outer = elements[i].Outer as IntersectionCurve;
                var outerCurvePts = new JunctionGeometry(elements[i].Outer, rightSide, FactorXY, FactorZ).GetCurvePoints().ToList();
                while (outer != null && outerPts.Skip(1).Any()
                           && !IsValidArcPoint(outer, outerPts.Last().ToPointD(), outerCurvePts.First().ToPointD(), rightSide))
                    outerPts.RemoveAt(outerPts.Count - 1);
                while (outer != null && outerPts.Any() && outerCurvePts.Any()
                           && !IsValidArcPoint(outer, outerPts.Last().ToPointD(), outerCurvePts.First().ToPointD(), rightSide))
                    outerCurvePts.RemoveAt(0);


                if (_addConnectingPts)
                {
                    SwitchJunctionCurve(outerCurvePts, outer, geometryGetterOutside, jt, elements, i);
                    outerPts.AddRange(outerCurvePts);

                    AddOuterItemFirstPoint(outerPts, i, elements, rightSide, geometryGetterOutside, jt, majorFrom, lastMajor, isWrapped);
                    AddOuterItemLastPoint(outerPts, i, elements, rightSide, geometryGetterOutside, jt);
                }
                else
                {
                    outerPts.AddRange(outerCurvePts);
                }
                AddMinorPoints(jt, minorFrom, rightSide, lastMinor, elements[i], outerPts, outer, geometryGetterOutside, false);

                // Ends within the 0.1 tolerance used by WithValue are made identical by copying
                // the inner point, so the ring between the two chains closes exactly.
                if ((0.1).WithValue(() => innerPts.Last().ToPointD() == outerPts.Last().ToPointD()))
                {
                    outerPts[outerPts.Count - 1] = innerPts.Last();
                }
                if ((0.1).WithValue(() => innerPts.First().ToPointD() == outerPts.First().ToPointD()))
                {
                    outerPts[0] = innerPts.First();
                }

                // Chains become geometries with chainage normalised by length. Sanitising is
                // skipped when connecting points were added, so those points are not merged away.
                var in_ = AsGeometry(innerPts, _addConnectingPts);
                var out_ = AsGeometry(outerPts, _addConnectingPts);

                // Updated only after this element's chains are built, so the fallback for the next
                // element refers to this one.
                if (elements[i].MajorItem != null)
                    lastMajor = elements[i].MajorItem;

                if (elements[i].MinorItem != null)
                    lastMinor = elements[i].MinorItem;

                // A band needs at least two inner points and one outer point. If the inner chain
                // ends where the outer chain begins, the inner points alone describe the band and
                // are split into planar pieces. Otherwise the inner chain followed by the reversed
                // outer chain forms a ring that is Delaunay-triangulated, with heights reapplied
                // from both chains and then scaled by 1000.
                if (in_.CountGreaterThan(1) && out_.CountGreaterThan(0))
                {
                    var type = GetPlatformType(elements[i].MajorItem ?? elements[i].MinorItem);
                    var thickness = GetThickness(elements[i].MajorItem ?? elements[i].MinorItem);

                    if ((PointD)in_.Last().Point == (PointD)out_.First().Point)
                    {
                        res.AddRange(SimpleTriangulate(in_.Points, type, thickness));
                    }
                    else
                    {

                        // The ring is built in plan only, and its first coordinate is repeated at
                        // the end because a LinearRing must be closed.
                        var listRingCoord = in_.Points.Concat(out_.Points.Reverse()).Select(p => new Coordinate(p.X, p.Y)).ToList();
                        listRingCoord.Add(listRingCoord[0]);



                        var boundary = new Polygon(new LinearRing(listRingCoord.ToArray()));
                        var delaunayTriangle = NTSPlatformGenerator.DoDelaunayTriangulate(boundary);

                        var triangles = NTSPlatformGenerator.ApplyZOnPolies(delaunayTriangle, out_.Points.ToList(), in_.Points.ToList());
                        foreach (var t in triangles)
                        {
                            res.Add(CreatePlatform(t, thickness, false, "", 1000));
                        }
                    }
                }
            }

            return res;
        }


        /// <summary>
        /// Appends to the outer chain the last curve point of every later element that has no minor
        /// item, with each of those curves' minor points switched as in the main loop. Nothing is
        /// added when this is the last element or when the next element has a minor item.
        /// </summary>
        private void AddOuterItemLastPoint(List<Point3D> outerPts, int current, List<JunctionGeometryElement> elements, bool rightSide, Func<ConstrainedGeometryProvider, RoadOffsetItemGroup, DoubleRange, RoadGeometry> geometryGetterOutside, JunctionTEngine jt)
        {
            if (elements[current] == elements.Last())
                return;

            if (elements[current + 1].MinorItem != null)
                return;

            for (int k = current + 1; k < elements.Count; k++)
            {
                var outer = elements[k].Outer as IntersectionCurve;
                if (elements[k].MinorItem == null)
                {
                    var curvePoints = new JunctionGeometry(elements[k].Outer, rightSide, FactorXY, FactorZ).GetCurvePoints().ToList();

                    if (k != 0)
                    {
                        SwitchJunctionCurve(curvePoints, outer, geometryGetterOutside, jt, elements, k - 1);
                    }
                    outerPts.Add(curvePoints.Last());
                }
            }
        }

        /// <summary>
        /// For every later element with no major item, the first major point of that element's
        /// inner chain is taken, using the nearest earlier major lane, and inserted into the outer
        /// chain on the segment that contains it. Nothing is added when this is the last element or
        /// when the next element has a major item.
        /// </summary>
        private void AddOuterItemFirstPoint(List<Point3D> outerPts, int current, List<JunctionGeometryElement> elements, bool rightSide, Func<ConstrainedGeometryProvider, RoadOffsetItemGroup, DoubleRange, RoadGeometry> geometryGetterOutside, JunctionTEngine jt, double majorFrom, RoadOffsetItemGroup lastMajor, bool isWrapped)
        {
            if (elements[current] == elements.Last())
                return;

            if (elements[current + 1].MajorItem != null)
                return;

            for (int k = current + 1; k < elements.Count; k++)
            {
                var outer = elements[k].Outer as IntersectionCurve;
                if (elements[k].MajorItem == null)
                {
                    var foundLast = GetNearestNonNullItem(elements, k, false);
                    var majorPt = GetMajorPoints(jt, rightSide, majorFrom, foundLast, elements[k], GetConstrainedInsideGeometry, true, isWrapped).First();
                    AddAtIntersect(outerPts, majorPt);
                }
            }
        }

        /// <summary>
        /// With exactly one point in the list, the new point is appended. Otherwise it is inserted
        /// after the first segment it lies on and dropped when it lies on none. An empty list is
        /// left unchanged.
        /// </summary>
        private void AddAtIntersect(List<Point3D> outerPts, Point3D pt)
        {
            if (outerPts.Count == 1)
            {
                outerPts.Add(pt);
                return;
            }
            else
            {
                for (int j = 0; j < outerPts.Count - 1; j++)
                {
                    var l = new LineD((PointD)outerPts[j], (PointD)outerPts[j + 1]);
                    if (l.IsPointOnLine((PointD)pt, out _))
                    {
                        outerPts.Insert(j + 1, pt);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the curve point equal to the curve's point on the minor road. It replaces that
        /// point with the point the given getter produces on the minor road at the same chainage,
        /// using the nearest minor lane at or before index i. The new point is appended at the end,
        /// not at the removed position. Nothing changes when there is no curve, no such lane or no
        /// matching point.
        /// </summary>
        private void SwitchJunctionCurve(List<Point3D> curvePoints, IntersectionCurve curve, Func<ConstrainedGeometryProvider, RoadOffsetItemGroup, DoubleRange, RoadGeometry> geometryGetter, JunctionTEngine jt, List<JunctionGeometryElement> elements, int i)
        {
            var minor = GetNearestNonNullItem(elements, i, true);
            if (curve == null || minor == null)
                return;
            var original = curvePoints.Where(a => a == curve.PointOnMinor).FirstOrDefault();
            if (original.IsEmpty) return;
            curvePoints.Remove(original);
            var cgpMinor = new ConstrainedGeometryProvider(jt.MinorRoad.Geometries);
            // A zero-length range at the curve's minor chainage yields the single point at that
            // chainage.
            var res = geometryGetter.Invoke(cgpMinor, minor, new DoubleRange(curve.ChainageOnMinor, curve.ChainageOnMinor));
            var pt = res.First().Point;
            curvePoints.Add(pt);
        }

        /// <summary>
        /// Walks back from current, inclusive, to the first element whose minor or major item is
        /// set; returns null when there is none.
        /// </summary>
        private RoadOffsetItemGroup GetNearestNonNullItem(List<JunctionGeometryElement> elements, int current, bool isMinor)
        {
            for (int j = current; j >= 0; j--)
            {
                var x = isMinor ? elements[j].MinorItem : elements[j].MajorItem;
                if (x != null)
                    return x;
            }
            return null;
        }

        /// <summary>
        /// Returns the element just before the first fill-side verge in the unfiltered list, or
        /// null when there is no verge.
        /// </summary>
        private JunctionGeometryElement GetFillVergeInner(List<JunctionGeometryElement> elements_unfiltered)
        {
            for (int i = 0; i < elements_unfiltered.Count; i++)
            {
                var x = elements_unfiltered[i];
                if (x.Type == typeof(FillsideVerge))
                {
                    return elements_unfiltered[i - 1];
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps at most one of the cut-side drain and the fill-side verge, judged on the major
        /// road at majorFrom on this side. With both present, the verge is dropped in cut and the
        /// drain otherwise. With only a drain, it is dropped unless the ground is in cut. With only
        /// a verge, the test is redone against the FillVerge item and the verge is dropped when it
        /// reports cut. The input list itself is returned when nothing is removed.
        /// </summary>
        private List<JunctionGeometryElement> RemoveExtrasNew(List<JunctionGeometryElement> elements, JunctionTEngine jt, bool rightSide, double majorFrom)
        {
            var fillSideElement = elements.Where(e => e.Type == typeof(FillsideVerge)).ToList();
            var cutSideElement = elements.Where(e => e.Type == typeof(CutsideDrainReserve)).ToList();
            if (!fillSideElement.Any() && !cutSideElement.Any())
                return elements;
            // Each branch passes the CutDrain item of its own side as the drain, with the
            // matching offsets side and left flag.
            var checkCut = rightSide ? IsCut(jt.MajorRoad, jt.MajorRoad.Road.RoadOffsets.Right, jt.MajorRoad.Road.RoadOffsets.Right.CutDrain, false, majorFrom) : IsCut(jt.MajorRoad, jt.MajorRoad.Road.RoadOffsets.Left, jt.MajorRoad.Road.RoadOffsets.Left.CutDrain, true, majorFrom);

            var list = new List<JunctionGeometryElement>();
            if(fillSideElement.Any() && cutSideElement.Any())
            {
                foreach (var a in elements)
                {
                    if (a.Type == (checkCut ? typeof(FillsideVerge) : typeof(CutsideDrainReserve)))
                        continue;
                    list.Add(a);
                }
            }
            else if(cutSideElement.Any())
            {
                if (checkCut)
                    return elements;
                foreach (var a in elements)
                {
                    if (a.Type == typeof(CutsideDrainReserve))
                        continue;
                    list.Add(a);
                }
            }
            else if(fillSideElement.Any())
            {
                checkCut = rightSide ? IsCut(jt.MajorRoad, jt.MajorRoad.Road.RoadOffsets.Right, jt.MajorRoad.Road.RoadOffsets.Right.FillVerge, false, majorFrom) : IsCut(jt.MajorRoad, jt.MajorRoad.Road.RoadOffsets.Left, jt.MajorRoad.Road.RoadOffsets.Left.FillVerge, true, majorFrom);
                if (!checkCut)
                    return elements;
                foreach (var a in elements)
                {
                    if (a.Type == typeof(FillsideVerge))
                        continue;
                    list.Add(a);
                }
            }

            return list;
        }

        private IEnumerable<Platform> GenerateJunctionPlatforms(JunctionGeometryElement item, bool rightSide, RoadGeometry innerGeom, RoadGeometry outerGeom, double thickness, bool _useNTSBuffer, bool atLeftOfMajor, RoadStringEngine road)
        {
            var midLine = new LineD((PointD)item.Outer.IntersectionPoint, (outerGeom.First().Point.ToPointD() + outerGeom.Last().Point.ToPointD()) / 2);

            var startSide = midLine.Length == 0 ? 1 : Math.Sign(midLine.PendDistToLine(outerGeom.First().Point.ToPointD()));
            var outerCounter = 0;

            var innerCounter = 0;
            while (outerCounter < outerGeom.Items.Count - 1)
            {
                bool isBefore = Math.Sign(midLine.PendDistToLine(outerGeom.Points[outerCounter].ToPointD())) == startSide;
                if (innerCounter < (innerGeom.Items.Count - 1 - (isBefore ? 1 : 0)) && outerGeom.Chainages[outerCounter + (isBefore ? 0 : 1)] >= innerGeom.Chainages[innerCounter + (isBefore ? 0 : 1)] && !ContainingNextGeom(outerGeom, outerCounter, innerGeom, innerCounter))
                {
                    var poly = new Polygon3D(outerGeom.Points[outerCounter], innerGeom.Points[innerCounter], innerGeom.Points[innerCounter++ + 1]);
                    if (_addConnectingPts)
                    {
                        if (item.Type == typeof(CutsideDrainReserve) && outerCounter == 0)
                        {
                            poly = AddPointForCutsideDrain(road, item.MajorItem.Inner as CutsideDrainReserve, item.MajorChainageRange, poly, rightSide, atLeftOfMajor);
                        }
                    }
                    if (_useNTSBuffer)
                    {
                        if (CanFormPlatform(poly, 1e-7))
                            yield return CreatePlatform(poly, thickness, false, "", 1000);
                    }
                    else
                    {
                        if (CanFormPlatform(poly, double.NaN))
                            yield return CreatePlatform(poly, thickness, false, "", 1000);
                    }

                }
                else
                {
                    var poly = new Polygon3D(outerGeom.Points[outerCounter], outerGeom.Points[outerCounter++ + 1], innerGeom.Points[innerCounter]);
                    if (_addConnectingPts)
                    {
                        if (item.Type == typeof(CutsideDrainReserve) && outerCounter == 0)
                        {
                            poly = AddPointForCutsideDrain(road, item.MajorItem.Inner as CutsideDrainReserve, item.MajorChainageRange, poly, rightSide, atLeftOfMajor);
                        }
                    }
                    if (_useNTSBuffer)
                    {
                        if (CanFormPlatform(poly, 1e-7))
                            yield return CreatePlatform(poly, thickness, false, "", 1000);
                    }
                    else
                    {
                        if (CanFormPlatform(poly, double.NaN))
                            yield return CreatePlatform(poly, thickness, false, "", 1000);
                    }
                }
            }
            while (++innerCounter < innerGeom.Items.Count)
            {
                var poly = new Polygon3D(outerGeom.Points[outerGeom.Items.Count - 1], innerGeom.Points[innerCounter], innerGeom.Points[innerCounter - 1]);
                if (CanFormPlatform(poly, double.NaN))
                    yield return CreatePlatform(poly, thickness, false, "", 1000);
            }
        }

        private Polygon3D AddPointForCutsideDrain(RoadStringEngine road, CutsideDrainReserve drain, DoubleRange range, Polygon3D poly, bool rightSide, bool atLeftOfMajor)
        {
            var checkNTS = new ConstrainedGeometryProvider(road.Geometries);
            double distToMaxMin;
            if (!atLeftOfMajor)
                distToMaxMin = rightSide ? Math.Max(range.From, range.To) : Math.Min(range.From, range.To);
            else
                distToMaxMin = rightSide ? Math.Min(range.From, range.To) : Math.Max(range.From, range.To);
            var innerGeom = checkNTS.GetConstrainedInsideGeometry(drain, range);
            var res = GetCutDrainGeometry(road, checkNTS, drain, innerGeom, new DoubleRange(distToMaxMin, distToMaxMin));

            var x = res.Select(a => a.Item2.Last().Point.ToPointD()).ToList();
            x.RemoveAt(x.Count - 1);
            x.Reverse();

            List<Point3D> addPts = new List<Point3D>();
            foreach (var p in x)
            {
                addPts.Add(new Point3D(p, poly.Plane().GetZ(p)));
            }

            var xyz = poly.PtList;
            xyz.InsertRange(1, addPts);
            return new Polygon3D(xyz);
        }

        static bool ContainingNextGeom(RoadGeometry outerGeom, int outerCounter, RoadGeometry innerGeom, int innerCounter)
        {
            var poly = new Polygon3D(outerGeom.Points[outerCounter], innerGeom.Points[innerCounter], innerGeom.Points[innerCounter + 1]);

            var contain = poly.ToPolygonD().FullContain(outerGeom.Points[outerCounter + 1].ToPointD());
            return contain == 1 || contain == 0;
        }

        static bool CanFormPlatform(Polygon3D poly, double tol = double.NaN)
        {
            if (!double.IsNaN(tol))
            {
                if (!poly.IsAValidPlane(tol)) return false;
            }

            if (!poly.IsAValidPlane(double.NaN)) return false;
            if (Math.Abs(poly.Plane().Normal().Z) < 1e-6) return false;
            return true;
        }

        /// <summary>
        /// Wraps a polygon as a road platform. Heights are multiplied by zScale, the ring is turned
        /// counter-clockwise and thickness is multiplied by 1000. GenerateExtras carries the
        /// cut-side drain flag and XProperties the road side label, such as the mark followed by -L
        /// or -R.
        /// </summary>
        static Platform CreatePlatform(Polygon3D poly, double thickness, bool hasCutSideDrain, string xprop, double zScale = 1)
        {
            return new Platform(new Polygon3D(poly.PtList.Select(p => new Point3D(p.ToPointD(), p.Z * zScale)).ToList()).ReturnCounterClockWise(), SlopeProperties.None)
            {
                PavementThickness = thickness * 1000,
                Type = PlatformType.Road,
                GenerateExtras = hasCutSideDrain,
                XProperties = xprop
            };
        }

        /// <summary>
        /// Converts a point chain to a RoadGeometry whose chainage at each point is GetLength(i)
        /// divided by the total plan length. A chain of zero length gives every point chainage 1.
        /// </summary>
        RoadGeometry AsGeometry(List<Point3D> points, bool skipSanitize)
        {
            var res = skipSanitize ? points : Sanitize(points);
            var pointD = res.ConvertTo2D();
            var length = pointD.GetLength();
            var items = new List<GeometryItem>();
            for (int i = 0; i < res.Count; i++)
            {
                var l = pointD.GetLength(i);
                var chainage = length == 0 ? 1 : l / length;
                items.Add(new GeometryItem(chainage, res[i]));
            }
            return new RoadGeometry(items);
        }

        /// <summary>
        /// Collapses a point chain. The first point is kept, then the first point that differs from
        /// it in plan. After that, a point equal in plan to the last kept one replaces it, keeping
        /// the later height. A point for which LineD.Angle between the last-to-previous segment and
        /// the last-to-new segment is exactly zero also replaces it; any other point is added. The
        /// input must hold at least one point.
        /// </summary>
        List<Point3D> Sanitize(List<Point3D> points)
        {
            var res = new List<Point3D>() { points[0] };
            var j = 1;
            for (; j < points.Count; j++)
                if ((PointD)points[j] != ((PointD)points[0]))
                {
                    res.Add(points[j]);
                    break;
                }

            j++;
            for (; j < points.Count; j++)
            {
                if ((PointD)points[j] == (PointD)res.Last())
                {
                    res[res.Count - 1] = points[j];
                }
                else
                {
                    var l1 = new LineD((PointD)res[res.Count - 1], (PointD)res[res.Count - 2]);
                    var l2 = new LineD((PointD)res[res.Count - 1], (PointD)points[j]);
                    if (LineD.Angle(l1, l2) == 0.0)
                        res[res.Count - 1] = points[j];
                    else
                        res.Add(points[j]);
                }
            }
            return res;
        }

        /// <summary>
        /// Fewer than three points cannot form a polygon. Coordinates are scaled by FactorXY and
        /// FactorZ and split into planar pieces, and thickness is stored unscaled, unlike in
        /// CreatePlatform.
        /// </summary>
        IEnumerable<Platform> SimpleTriangulate(IEnumerable<Point3D> pts, RoadPlatform.Type type, double thickness)
        {
            if (pts.Count() <= 2)
                yield break;

            var l = new Polygon3D(pts.Select(pt => new Point3D(pt.X * FactorXY, pt.Y * FactorXY, pt.Z * FactorZ)).ToList());
            var polies = PlatformsGenHelper.GetPlanarPolies(l, false);
            foreach (var p in polies)
            {
                yield return new Platform(p, SlopeProperties.None)
                {
                    PavementThickness = thickness,
                    Type = PlatformType.Road
                };
            }
        }

        /// <summary>
        /// Appends minor-road points to a junction chain. With a minor lane, the lane geometry from
        /// minorFrom to the edge's minor chainage is taken, reversed when the junction is not at
        /// the minor road's start, and its first point is skipped. Without a minor lane, and only
        /// for inner chains, the stretch between the outer and inner minor chainages is taken from
        /// the previous minor lane's outside or, failing that, from the minor road's marked string
        /// line.
        /// </summary>
        void AddMinorPoints(JunctionTEngine jt, double minorFrom, bool rightSide, RoadOffsetItemGroup lastMinor, JunctionGeometryElement item, List<Point3D> points, IntersectionCurve curve, Func<ConstrainedGeometryProvider, RoadOffsetItemGroup, DoubleRange, RoadGeometry> geometryGetter, bool isInner)
        {
            if (item.MinorItem != null)
            {
                var cgpMinor = new ConstrainedGeometryProvider(jt.MinorRoad.Geometries);
                var latest = geometryGetter.Invoke(cgpMinor, item.MinorItem, MakeRange(minorFrom, (isInner ? item.Inner : item.Outer).ChainageOnMinor)).Points;
                if (!jt.Junction.AtStartOfMinor) latest = latest.Reverse().ToList();
                var latestPts = latest.Skip(1).ToList();
                if (points.Any() && curve != null)
                {
                    // The two modes trim differently. The default drops leading minor points on
                    // the wrong side of the arc, while NetTopologySuite mode removes trailing
                    // chain points while the first minor point lies on the opposite side.
                    if (!_useNTSBuffer)
                    {
                        while (latestPts.Any() && !IsValidArcPoint(curve, points.Last().ToPointD(),
                                  latestPts.First().ToPointD(), rightSide))
                            latestPts.RemoveAt(0);
                    }
                    else
                    {
                        while (latestPts.Any() && IsOppositeArcPoint(curve, points.Last().ToPointD(), latestPts.First().ToPointD(), rightSide))
                        {
                            points.Remove(points.Last());
                        }
                    }

                }

                points.AddRange(latestPts);
            }
            else if (isInner)
            {
                var range = MakeRange(item.Outer.ChainageOnMinor, item.Inner.ChainageOnMinor);
                IEnumerable<Point3D> latest;
                var cgpMinor = new ConstrainedGeometryProvider(jt.MinorRoad.Geometries);
                if (lastMinor != null)
                    latest = GetConstrainedOutsideGeometry(cgpMinor, lastMinor, range).Points;
                else
                    latest = cgpMinor.GetConstrainedGeometry(range, jt.MinorRoad.Geometries.MarkedStringLine()).Points;
                if (!jt.Junction.AtStartOfMinor) latest = latest.Reverse();
                var latestPts = latest.Skip(1).ToList();
                if (points.Any() && curve != null)
                {
                    while (latestPts.Any() && !IsValidArcPoint(curve, points.Last().ToPointD(), latestPts.First().ToPointD(), rightSide))
                        latestPts.RemoveAt(0);


                }
                // A lone point equal to the chain's last point is not appended, which avoids a
                // duplicate vertex.
                if (latestPts.Count > 1 || (latestPts.Any() && latestPts.Single().ToPointD() != points.Last().ToPointD()))
                    points.AddRange(latestPts);
            }
        }

        /// <summary>
        /// Uses the same range and trimming as the minor-lane branch of AddMinorPoints, but inserts
        /// each point on the existing segment it falls on instead of appending it. Elements without
        /// a minor lane add nothing.
        /// </summary>
        void AddJunctionPointFromOpposite(JunctionTEngine jt, double minorFrom, bool rightSide, JunctionGeometryElement item, List<Point3D> points, IntersectionCurve curve, Func<ConstrainedGeometryProvider, RoadOffsetItemGroup, DoubleRange, RoadGeometry> geometryGetter, bool isInner)
        {
            if (item.MinorItem != null)
            {
                var cgpMinor = new ConstrainedGeometryProvider(jt.MinorRoad.Geometries);
                var latest = geometryGetter.Invoke(cgpMinor, item.MinorItem, MakeRange(minorFrom, (isInner ? item.Inner : item.Outer).ChainageOnMinor)).Points;
                if (!jt.Junction.AtStartOfMinor) latest = latest.Reverse().ToList();
                var latestPts = latest.Skip(1).ToList();
                if (points.Any() && curve != null)
                {
                    while (latestPts.Any() && !IsValidArcPoint(curve, points.Last().ToPointD(),
                                               latestPts.First().ToPointD(), rightSide))
                        latestPts.RemoveAt(0);
                }
                foreach(var pt in latestPts)
                {
                    AddAtIntersect(points, pt);
                }
            }
        }
        /// <summary>
        /// Returns the major-road points for one chain, ordered by the side test and without their
        /// last point, which the curve points follow. With a major lane, the lane geometry runs
        /// between the edge's major chainage and majorFrom. Without one, an inner chain takes the
        /// stretch between the outer and inner major chainages from the previous major lane's
        /// outside or from the marked string line. Outer chains without a major lane get no points.
        /// </summary>
        List<Point3D> GetMajorPoints(JunctionTEngine jt, bool rightSide, double majorFrom, RoadOffsetItemGroup lastMajor, JunctionGeometryElement item, Func<ConstrainedGeometryProvider, RoadOffsetItemGroup, DoubleRange, RoadGeometry> geometryGetter, bool isInner, bool isWrapped)
        {
            var res = new List<Point3D>();
            if (item.MajorItem != null)
            {
                var cgpMajor = new ConstrainedGeometryProvider(jt.MajorRoad.Geometries);
                var chToCoverSoFar = (isInner ? item.Inner : item.Outer).ChainageOnMajor;
                // When the range crosses the road's end it is built in two parts. For a road of
                // length 1000, majorFrom 990 and edge chainage 20, the parts are [990, 1000] and
                // [0, 20]. The second part skips its first point so the join is not repeated.
                if (isWrapped && (Math.Sign(chToCoverSoFar - jt.IntersectionChainage) != Math.Sign(majorFrom - jt.IntersectionChainage)))
                {
                    var left = chToCoverSoFar;
                    var right = majorFrom;
                    if (chToCoverSoFar < majorFrom)
                    {
                        left = majorFrom;
                        right = chToCoverSoFar;
                    }
                    res.AddRange(geometryGetter.Invoke(cgpMajor, item.MajorItem, MakeRange(left, jt.MajorRoad.Length)).Points);
                    res.AddRange(geometryGetter.Invoke(cgpMajor, item.MajorItem, MakeRange(0, right)).Points.Skip(1));
                }
                else
                {
                    res.AddRange(geometryGetter.Invoke(cgpMajor, item.MajorItem, MakeRange(chToCoverSoFar, majorFrom)).Points);
                }
            }
            else if (isInner)
            {
                var range = MakeRange(item.Outer.ChainageOnMajor, item.Inner.ChainageOnMajor);
                IEnumerable<Point3D> latest;
                var cgpMinor = new ConstrainedGeometryProvider(jt.MajorRoad.Geometries);
                if (lastMajor != null)
                    latest = GetConstrainedOutsideGeometry(cgpMinor, lastMajor, range).Points;
                else
                    latest = cgpMinor.GetConstrainedGeometry(range, jt.MajorRoad.Geometries.MarkedStringLine()).Points;

                res.AddRange(latest);
            }
            // This is the same side test as for majorFrom: exactly one of the two flags being set
            // reverses the points.
            if (jt.Junction.AtLeftOfMajor ^ rightSide)
                res.Reverse();

            if (res.Any())
                res.Remove(res.Last());
            return res;
        }
        /// <summary>
        /// Tests, under WithValue at 0.1, whether toCheck lies on the left (counterClockwise) or
        /// the right of the line from the curve's arc centre through reference. Callers pass the
        /// side flag as counterClockwise.
        /// </summary>
        static bool IsValidArcPoint(IntersectionCurve curve, PointD reference, PointD toCheck, bool counterClockwise) =>
        (0.1).WithValue(
            () =>
                counterClockwise
                    ? new LineD(curve.ArcCenter, reference).IsPtOnLeftSide(toCheck)
                    : new LineD(curve.ArcCenter, reference).IsPtOnRightSide(toCheck));

        /// <summary>
        /// Mirror of IsValidArcPoint with the sides swapped, used to detect a point that falls
        /// behind the last chain point.
        /// </summary>
        static bool IsOppositeArcPoint(IntersectionCurve curve, PointD reference, PointD toCheck, bool counterClockwise) =>
        (0.1).WithValue(
            () =>
                counterClockwise
                    ? new LineD(curve.ArcCenter, reference).IsPtOnRightSide(toCheck)
                    : new LineD(curve.ArcCenter, reference).IsPtOnLeftSide(toCheck));

        /// <summary>
        /// Orders the two ends so the range is ascending: MakeRange(30, 10) gives [10, 30].
        /// </summary>
        DoubleRange MakeRange(double one, double other)
        {
            return new DoubleRange(Math.Min(one, other), Math.Max(one, other));
        }

        /// <summary>
        /// Builds both sides of one road. Stored lane ranges on every offset are cleared first, so
        /// NetTopologySuite mode rebuilds them from this run. A side goes through FilterOverlap
        /// only outside NetTopologySuite mode and only when one of its offsets has a negative width
        /// at either end.
        /// </summary>
        IEnumerable<Platform> GenerateRoad(RoadStringEngine road)
        {
            UpdateProgress($"Generating platforms for road [{road.Mark}]");
            var platforms = new List<Platform>();
            foreach (var o in road.Road.RoadOffsets)
            {
                o.RangeOuter = null;
                o.RangeInner = null;
            }

            // The left side uses the flags as given and the right side negates them, so each side
            // picks its own junction chainages and its own junctions.
            var platforms_left = GenerateSide(road, o => o.Left, b => b, true);
            if (road.Road.RoadOffsets.Left.SelectMany(o => o.Offsets).Any(r => r.From.Width < 0 || r.To.Width < 0) && !_useNTSBuffer)
                FilterOverlap(platforms_left);
            platforms.AddRange(platforms_left);

            var platforms_right = GenerateSide(road, o => o.Right, b => !b, false);
            if (road.Road.RoadOffsets.Right.SelectMany(o => o.Offsets).Any(r => r.From.Width < 0 || r.To.Width < 0) && !_useNTSBuffer)
                FilterOverlap(platforms_right);
            platforms.AddRange(platforms_right);

            return platforms;
        }

        /// <summary>
        /// Does nothing for an empty list or when CGAPI reports no overlaps. Otherwise the
        /// platforms are handed to PlatformNonOverlappingResolver, both as a collection and as a
        /// list.
        /// </summary>
        void FilterOverlap(IEnumerable<Platform> platforms)
        {
            if (!platforms.Any()) return;
            var overlaps =
                CGAPIInteropWrapper.OverlappedPolygons(platforms.Select(pl => pl.Shape).ToList());

            if (!overlaps.Any()) return;

            var newPlatformCollection = new PlatformCollection();
            foreach (var platform in platforms)
            {
                newPlatformCollection.Add(platform);
            }
            var pv = new PlatformNonOverlappingResolver(newPlatformCollection, platforms.ToList());
            pv.Resolve();
        }

        /// <summary>
        /// Generates one side of a road. The usable chainage range starts and ends at the road's
        /// own junction chainages when it is a minor road, then loses each stretch taken by a
        /// junction on this side where it is the major road. Offsets are walked in order:
        /// carriageways form one band, cut-side drains and fill-side verges are delegated, and
        /// every other lane becomes a band between its inside and outside geometry within each
        /// remaining range.
        /// </summary>
        IEnumerable<Platform> GenerateSide(RoadStringEngine road, Func<RoadOffsets, RoadOffsetsSide> offsets, Func<bool, bool> isMinorRoadApplicable, bool isLeft)
        {
            var platforms = new List<Platform>();

            double startRange = 0;
            if (road.JunctionStart != null)
            {
                startRange = road.JunctionStart.GetChainageOnMinor(isMinorRoadApplicable(false));
            }

            double endRange = road.Length;
            if (road.JunctionEnd != null)
            {
                endRange = road.JunctionEnd.GetChainageOnMinor(isMinorRoadApplicable(true));
            }
            // Equal ends mean this side of the road is entirely covered by its junctions.
            if (startRange == endRange) return Enumerable.Empty<Platform>();
            var validRanges = new DoubleRanges(new DoubleRange(startRange, endRange));

            foreach (var junction in _junctions.Where(j => j.MajorRoad.Equals(road) && isMinorRoadApplicable(j.Junction.AtLeftOfMajor)))
            {
                // An empty junction range is treated as wrapping past the road's end. Both the
                // stretch from its From to the road's length and the stretch from zero to its To
                // are removed.
                if (junction.MajorChainageRange.IsEmpty)
                {
                    validRanges.Remove(new DoubleRange(junction.MajorChainageRange.From, road.Length));
                    validRanges.Remove(new DoubleRange(0, junction.MajorChainageRange.To));
                }
                else
                {
                    validRanges.Remove(junction.MajorChainageRange);
                }
            }

            bool hasRemovedFirstCarriageway = false;
            var os = offsets.Invoke(road.Road.RoadOffsets);
            var cgp = new ConstrainedGeometryProvider(road.Geometries);
            var hasCutSideDrain = os.OfType<CutsideDrainReserve>().Count() != 0;
            foreach (var offset in os)
            {
                var useOffset = offset;
                var innerOffset = offset;
                // Outside NetTopologySuite mode only the first carriageway is processed, with the
                // last carriageway as its outer edge, so all carriageways share one band.
                // NetTopologySuite mode processes each carriageway but still takes the outer edge
                // from the last one.
                if (offset is Carriageway)
                {
                    if (hasRemovedFirstCarriageway && !_useNTSBuffer)
                        continue;
                    innerOffset = os.OfType<Carriageway>().Last();
                    hasRemovedFirstCarriageway = true;
                }
                else if (offset is CutsideDrainReserve)
                {
                    platforms.AddRange(GenerateCutsideDrain(road, cgp, offset as CutsideDrainReserve, os, validRanges, isLeft));
                    continue;
                }
                else if (offset is FillsideVerge)
                {
                    platforms.AddRange(GenerateFillsideVerge(road, cgp, offset as FillsideVerge, os, validRanges, isLeft));
                    continue;
                }
                var roadMetaInfo = $"{road.Road.Mark}-{(isLeft ? "L" : "R")}";

                // An offset with no item before it on this side is treated as innermost, and only
                // that case gets extra points on its inner edge.
                var innerLane = GetInnerLane(road, offset);
                foreach (var range in validRanges)
                {
                    var innerGeom = cgp.GetConstrainedInsideGeometry(useOffset, range);
                    // Inserts into the inner edge the points where junctions on the opposite side
                    // meet this road, and the chainages of this road's own end junctions, so the
                    // edge has vertices at those chainages.
                    if (innerLane == null && _addConnectingPts)
                    {
                        var jns = _junctions.Where(j => j.MajorRoad.Equals(road) && !isMinorRoadApplicable(j.Junction.AtLeftOfMajor));
                        if (jns.Any())
                        {
                            innerGeom = AddJunctionPointFromMinor(innerGeom, jns, isLeft, cgp, useOffset);
                        }
                        if (road.JunctionEnd != null)
                        {
                            var ch = road.JunctionEnd.ChainageOnMinor;
                            // Chainages are compared exactly; a chainage already present as a
                            // vertex is not inserted again.
                            if (!innerGeom.Select(i => i.Chainage).Contains(ch))
                            {
                                innerGeom = AddRoadPointFromOpposite(innerGeom, ch, cgp, useOffset);
                            }
                        }
                        if (road.JunctionStart != null)
                        {
                            var ch = road.JunctionStart.ChainageOnMinor;
                            if (!innerGeom.Select(i => i.Chainage).Contains(ch))
                            {
                                innerGeom = AddRoadPointFromOpposite(innerGeom, ch, cgp, useOffset);
                            }
                        }
                    }
                    var outerGeom = cgp.GetConstrainedOutsideGeometry(innerOffset, range);
                    // When the next lane out is a cut-side drain, the outer edge gets vertices at
                    // every cut range boundary. It also gets vertices at every fill range boundary
                    // if a fill-side verge follows the drain. A verge directly outside gives fill
                    // boundaries only.
                    var outerDrain = GetOuterLane(road, offset) as CutsideDrainReserve;
                    if (outerDrain != null && _addConnectingPts)
                    {
                        outerGeom = AddCutFillPoints(road, outerGeom, outerDrain, cgp, useOffset, os, isLeft, range, validRanges, GetAllCutRanges);
                        var outerVerge = GetOuterLane(road, outerDrain) as FillsideVerge;
                        if (outerVerge != null)
                        {
                            outerGeom = AddCutFillPoints(road, outerGeom, outerVerge, cgp, useOffset, os, isLeft, range, validRanges, GetAllFillRanges);
                        }
                    }
                    if (GetOuterLane(road, offset) is FillsideVerge && _addConnectingPts)
                    {
                        outerGeom = AddCutFillPoints(road, outerGeom, (FillsideVerge)GetOuterLane(road, offset), cgp, useOffset, os, isLeft, range, validRanges, GetAllFillRanges);
                    }
                    var thickness = GetThickness(offset);
                    // A closed horizontal alignment is passed to NTSPlatformGenerator as the slope
                    // flag, together with whether junctions split the side into more than one
                    // range.
                    var hasSlope = road.HorizontalAlignment.IsClosed;
                    var hasMoreThanOneRange = validRanges.Count() > 1;
                    if (!_useNTSBuffer)
                    {
                        platforms.AddRange(GeneratePlatformBetween(innerGeom, outerGeom,
                            road.Geometries, GetPlatformType(offset), hasCutSideDrain, roadMetaInfo, thickness,
                            _addConnectingPts));
                    }
                    else
                    {
                        // The innermost lane is built from its own inside geometry and records it
                        // as its inner range. An outer lane starts from the outer range stored by
                        // the lane inside it for the same range start, and is skipped for that
                        // range when none was stored.
                        if (innerLane == null)
                        {
                            offset.IsInnerMostLane = true;
                            StoreInnerRange(offset, innerGeom.Items.ToList(), range);
                            var platformGeneratorNTS = new NTSPlatformGenerator(innerGeom.Items.ToList(), offset, isLeft, road, range, innerGeom.Points, hasSlope, hasMoreThanOneRange);
                            var result = platformGeneratorNTS.Generate();
                            platforms.AddRange(GeneratePlatformUsingPoly(result, GetPlatformType(offset), roadMetaInfo, thickness));
                        }
                        else
                        {
                            offset.IsInnerMostLane = false;

                            var inner = GetOuterOfRange(innerLane, range);
                            if (inner == null || !inner.Any())
                            {
                                continue;
                            }
                            StoreInnerRange(offset, inner, range);
                            // An outer lane's generator also receives the inside geometry of the
                            // side's first offset over the range.
                            var innerGeomOutside = cgp.GetConstrainedInsideGeometry(os.First(), range).Select(l => l.Point);
                            var platformGeneratorNTS = new NTSPlatformGenerator(inner, offset, isLeft, road, range, innerGeomOutside, hasSlope, hasMoreThanOneRange);
                            var result = platformGeneratorNTS.Generate();
                            platforms.AddRange(GeneratePlatformUsingPoly(result, GetPlatformType(offset), roadMetaInfo, thickness));
                        }
                    }
                }

                //store the range information here
                if (_useNTSBuffer)
                {
                    // After all ranges, NetTopologySuite mode records the last inside point and
                    // the last outside point over the whole road, each keyed by its chainage, so
                    // the stored ranges reach the road's end.
                    var range = new DoubleRange(0, road.Length);
                    var inner = cgp.GetConstrainedInsideGeometry(useOffset, range).Last();
                    offset.RangeInner.Add(inner.Chainage, new List<GeometryItem> { inner });
                    var outer = cgp.GetConstrainedOutsideGeometry(useOffset, range).Last();
                    offset.RangeOuter.Add(outer.Chainage, new List<GeometryItem> { outer });
                }
            }
            return platforms;
        }

        /// <summary>
        /// Copies the outer edge and inserts a point at each cut or fill range boundary that falls
        /// strictly between two consecutive vertices, using OuterPointAt of lane1. Each boundary is
        /// used at most once and removed after insertion. Boundaries equal to a vertex chainage or
        /// outside the edge are not added. For vertices at 0 and 50 and a cut range [20, 80], a
        /// vertex at 20 is inserted; 80 is added only if a later pair of vertices brackets it.
        /// </summary>
        private RoadGeometry AddCutFillPoints(RoadStringEngine road, RoadGeometry outer, RoadOffsetItem drain, ConstrainedGeometryProvider constrainedGeoms, RoadOffsetItem lane1, RoadOffsetsSide offsetSide, bool isLeft, DoubleRange range, DoubleRanges ranges, Func<RoadStringEngine, RoadOffsetsSide, RoadOffsetItem, bool, DoubleRanges, double, List<DoubleRange>> getAllCutFillRanges)
        {
            var res = new List<GeometryItem>();
            var allCutRanges = getAllCutFillRanges(road, offsetSide, drain, isLeft, ranges, DrainInterval);
            var chsToApply = allCutRanges.SelectMany(r => new double[] { r.From, r.To }).ToList();
            for (int i = 0; i < outer.Count() - 1; i++)
            {
                res.Add(outer.ElementAt(i));
                for (int j = 0; j < chsToApply.Count(); j++)
                {
                    var ch = chsToApply.ElementAt(j);
                    if (outer.ElementAt(i).Chainage < ch && ch < outer.ElementAt(i + 1).Chainage)
                    {
                        res.Add(new GeometryItem(ch, constrainedGeoms.OuterPointAt(ch, lane1)));
                        chsToApply.RemoveAt(j);
                        j--;
                    }
                }
            }
            res.Add(outer.Last());
            return new RoadGeometry(res);
        }

        /// <summary>
        /// Inserts the inner point of lane1 at chainage ch when ch falls strictly between two
        /// consecutive vertices. Otherwise the edge is rebuilt unchanged.
        /// </summary>
        private RoadGeometry AddRoadPointFromOpposite(RoadGeometry inner, double ch, ConstrainedGeometryProvider constrainedGeoms, RoadOffsetItem lane1)
        {
            var res = new List<GeometryItem>();
            
            for (int i = 0; i < inner.Count() - 1; i++)
            {
                res.Add(inner.ElementAt(i));
                if (inner.ElementAt(i).Chainage < ch && ch < inner.ElementAt(i + 1).Chainage)
                {
                    res.Add(new GeometryItem(ch, constrainedGeoms.InnerPointAt(ch, lane1)));
                }
            }
            res.Add(inner.Last());
            return new RoadGeometry(res);
        }

        /// <summary>
        /// For every given junction, inserts into the inner edge the inner-curve intersection
        /// points of the first left and first right elements, one per major chainage. It also
        /// inserts the inner points at one end of the last left and last right elements' major
        /// chainage ranges, taking the minimum or maximum by side. Only chainages strictly between
        /// two existing vertices are added, and the result is sorted by chainage.
        /// </summary>
        private RoadGeometry AddJunctionPointFromMinor(RoadGeometry inner, IEnumerable<JunctionTEngine> junctions, bool isLeft, ConstrainedGeometryProvider constrainedGeoms, RoadOffsetItem lane1)
        {
            IEnumerable<JunctionGeometryElement> MinorJunctionElementsMax = junctions.Select(a => a.GetLeftGeometries().Last());
            IEnumerable<JunctionGeometryElement> MinorJunctionElementsMin = junctions.Select(a => a.GetRightGeometries().Last());
            var MinorJunctionElementsMinMax = junctions.Select(a => a.GetLeftGeometries().First());
            var MinorJunctionElementsMaxMin = junctions.Select(a => a.GetRightGeometries().First());


            var MinorMajors = MinorJunctionElementsMinMax.Concat(MinorJunctionElementsMaxMin).Select(a => a.Inner).DistinctBy(c => c.ChainageOnMajor);

            var res = new List<GeometryItem>();
            for (int i = 0; i < inner.Count() - 1; i++)
            {
                res.Add(inner.ElementAt(i));
                foreach (var minorMajorItem in MinorMajors)
                {
                    if (inner.ElementAt(i).Chainage < minorMajorItem.ChainageOnMajor && minorMajorItem.ChainageOnMajor < inner.ElementAt(i + 1).Chainage)
                    {
                        res.Add(new GeometryItem(minorMajorItem.ChainageOnMajor, minorMajorItem.IntersectionPoint));
                    }
                }
                var minArg1 = isLeft ? MinorJunctionElementsMax.Select(l => Math.Min(l.MajorChainageRange.From, l.MajorChainageRange.To)) : MinorJunctionElementsMax.Select(l => Math.Max(l.MajorChainageRange.From, l.MajorChainageRange.To));
                foreach (var ch in minArg1)
                {
                    if (inner.ElementAt(i).Chainage < ch && ch < inner.ElementAt(i + 1).Chainage)
                    {
                        res.Add(new GeometryItem(ch, constrainedGeoms.InnerPointAt(ch, lane1)));
                    }
                }
                var minArg2 = isLeft ? MinorJunctionElementsMin.Select(l => Math.Max(l.MajorChainageRange.From, l.MajorChainageRange.To)) : MinorJunctionElementsMin.Select(l => Math.Min(l.MajorChainageRange.From, l.MajorChainageRange.To));
                foreach (var ch in minArg2)
                {
                    if (inner.ElementAt(i).Chainage < ch && ch < inner.ElementAt(i + 1).Chainage)
                    {
                        res.Add(new GeometryItem(ch, constrainedGeoms.InnerPointAt(ch, lane1)));
                    }
                }
            }
            res.Add(inner.Last());
            res.Sort((pt1, pt2) => pt1.Chainage.CompareTo(pt2.Chainage));
            return new RoadGeometry(res);
        }

        /// <summary>
        /// Creates the lane's inner-range dictionary on first use and records the geometry under
        /// the range's start chainage. Dictionary.Add throws if the same start is stored twice.
        /// </summary>
        private void StoreInnerRange(RoadOffsetItem lane, List<GeometryItem> rangeInner, DoubleRange range)
        {
            if (lane.RangeInner == null)
                lane.RangeInner = new Dictionary<double, List<GeometryItem>>();
            lane.RangeInner.Add(range.From, rangeInner);
        }

        /// <summary>
        /// Looks up the lane's stored outer geometry by range start and returns null when there is
        /// no entry for that start.
        /// </summary>
        private List<GeometryItem> GetOuterOfRange(RoadOffsetItem lane, DoubleRange range) // range range of road
        {
            if (lane.RangeOuter.ContainsKey(range.From))
                return lane.RangeOuter[range.From];
            else
                return null;
        }



        /// <summary>
        /// Samples the ranges every drainInterval, classifies each sample with IsCut, and merges
        /// runs of cut samples into ranges with GetAllRange.
        /// </summary>
        public static List<DoubleRange> GetAllCutRanges(RoadStringEngine road, RoadOffsetsSide offsetSide, RoadOffsetItem drain, bool isLeft, DoubleRanges ranges, double drainInterval)
        {
            var chIntervals = GenerateCHInterval(ranges, drainInterval);

            var chIsCut = chIntervals.Select(ch => IsCut(road, offsetSide, drain, isLeft, ch));

            return GetAllRange(chIntervals, chIsCut.ToList());
        }

        /// <summary>
        /// Fill counterpart of GetAllCutRanges: the same sampling, classified with IsFill.
        /// </summary>
        static List<DoubleRange> GetAllFillRanges(RoadStringEngine road, RoadOffsetsSide offsetSide, RoadOffsetItem drain, bool isLeft, DoubleRanges ranges, double drainInterval)
        {
            var chIntervals = GenerateCHInterval(ranges, drainInterval);

            var chIsFill = chIntervals.Select(ch => IsFill(road, offsetSide, drain, isLeft, ch));

            return GetAllRange(chIntervals, chIsFill.ToList());

        }

        /// <summary>
        /// Builds cut-side drain platforms over the stretches where the ground is above the drain's
        /// inner edge, with junction gaps removed. The first layer starts from the drain's inside
        /// edge, or in NetTopologySuite mode from the outer range stored by the lane inside it,
        /// clipped to the range. Each later layer starts from the previous layer's outside.
        /// </summary>
        List<Platform> GenerateCutsideDrain(RoadStringEngine road, ConstrainedGeometryProvider constrainedGeoms, CutsideDrainReserve drain, RoadOffsetsSide offsetSide, DoubleRanges ranges, bool isLeft)
        {
            var roadMetaInfo = $"{road.Road.Mark}-{(isLeft ? "L" : "R")}";
            var platforms = new List<Platform>();

            var allCutRange = GetAllCutRanges(road, offsetSide, drain, isLeft, ranges, DrainInterval);
            var validRanges = FilterJunctionFromCutSideRange(allCutRange, ranges);
            foreach (var range in validRanges)
            {
                var inner = constrainedGeoms.GetConstrainedInsideGeometry(drain, range);
                if (_useNTSBuffer)
                {
                    var innerLane = GetInnerLane(road, drain);
                    var rangeInner = new RoadGeometry(innerLane.RangeOuter.SelectMany(r => r.Value));

                    inner = constrainedGeoms.GetConstrainedGeometry(range, rangeInner);
                }

                var all = GetCutDrainGeometry(road, constrainedGeoms, drain, inner, range);
                foreach (var res in all)
                {
                    platforms.AddRange(GeneratePlatformBetween(res.Item1, res.Item2, road.Geometries, GetPlatformType(drain), true, roadMetaInfo));
                }
            }
            return platforms;
        }

        RoadOffsetItem GetInnerLane(RoadStringEngine road, RoadOffsetItem drain)
        {
            return road.Road.RoadOffsets.GetOffsets(drain).ItemBefore(drain);

        }

        RoadOffsetItem GetOuterLane(RoadStringEngine road, RoadOffsetItem drain)
        {
            return road.Road.RoadOffsets.GetOffsets(drain).ItemAfter(drain);

        }

        /// <summary>
        /// Builds fill-side verge platforms over the stretches where the ground is below the
        /// verge's inner edge, with junction gaps removed. In NetTopologySuite mode the inner edge
        /// comes from the stored outer range of the nearest inner lane that is not a cut-side
        /// drain.
        /// </summary>
        List<Platform> GenerateFillsideVerge(RoadStringEngine road, ConstrainedGeometryProvider constrainedGeoms, FillsideVerge drain, RoadOffsetsSide offsetSide, DoubleRanges ranges, bool isLeft)
        {
            var roadMetaInfo = $"{road.Road.Mark}-{(isLeft ? "L" : "R")}";
            var platforms = new List<Platform>();
            var allFillRanges = GetAllFillRanges(road, offsetSide, drain, isLeft, ranges, DrainInterval);
            var validRanges = FilterJunctionFromCutSideRange(allFillRanges, ranges);


            var hasCutSideDrain = offsetSide.OfType<CutsideDrainReserve>().Count() != 0;
            foreach (var range in validRanges)
            {
                var inner = constrainedGeoms.GetConstrainedInsideGeometry(drain, range);
                if (_useNTSBuffer)
                {
                    var innerLane = GetInnerLane(road, drain);
                    if (innerLane is CutsideDrainReserve)
                        innerLane = GetInnerLane(road, innerLane);
                    var rangeInner = new RoadGeometry(innerLane.RangeOuter.SelectMany(r => r.Value));

                    inner = constrainedGeoms.GetConstrainedGeometry(range, rangeInner);
                }
                var all = GetFillVergeGeometry(road, constrainedGeoms, drain, inner, range);
                foreach (var res in all)
                {
                    platforms.AddRange(GeneratePlatformBetween(res.Item1, res.Item2, road.Geometries, GetPlatformType(drain), hasCutSideDrain, roadMetaInfo));
                }
            }

            // With FillGap set, chainages that lie in neither a cut range nor a fill range also
            // get verge platforms, built from the verge's own inside edge.
            if (FillGap)
            {
                var allCutRanges = GetAllCutRanges(road, offsetSide, drain, isLeft, ranges, DrainInterval);
                var allGapRange = GetAllGapRanges(allCutRanges, allFillRange: allFillRanges, ranges.First().From, ranges.Last().To);
                var validRangesForFillSide = FilterJunctionFromCutSideRange(allGapRange, ranges);


                foreach (var range in validRangesForFillSide)
                {
                    var inner = constrainedGeoms.GetConstrainedInsideGeometry(drain, range);
                    var all = GetFillVergeGeometry(road, constrainedGeoms, drain, inner, range);

                    foreach (var a in all)
                    {
                        platforms.AddRange(GeneratePlatformBetween(a.Item1, a.Item2, road.Geometries, GetPlatformType(drain), hasCutSideDrain, roadMetaInfo));
                    }
                }
            }

            return platforms;
        }

        /// <summary>
        /// Returns what is left of start to end after removing every cut range and every fill
        /// range. For [0, 100] with cut [10, 40] and fill [50, 100], the gaps are [0, 10] and [40,
        /// 50].
        /// </summary>
        List<DoubleRange> GetAllGapRanges(List<DoubleRange> allCutRange, List<DoubleRange> allFillRange, double start, double end)
        {
            var ranges = new DoubleRanges(new DoubleRange(start, end));

            foreach (var r in allCutRange)
                ranges.Remove(r);

            foreach (var r in allFillRange) 
                ranges.Remove(r);

            var resu = new List<DoubleRange>();
            foreach (var gap in ranges)
            {
                resu.Add(gap);
            }

            return resu;
        }
        /// <summary>
        /// Treats the holes between the valid ranges as junction stretches and removes them from
        /// the cut ranges. With valid ranges [0, 40] and [60, 100] the hole is [40, 60], so a cut
        /// range [30, 70] becomes [30, 40] and [60, 70].
        /// </summary>
        internal static DoubleRanges FilterJunctionFromCutSideRange(List<DoubleRange> allCutRange, DoubleRanges ranges)
        {
            var start = ranges.First().From;
            var end = ranges.Last().To;
            var junctionRange = new DoubleRanges(new DoubleRange(start, end));
            foreach (var r in ranges)
                junctionRange.Remove(r);

            var result = new DoubleRanges(allCutRange);
            if(junctionRange.Any())
            {
                foreach (var v in junctionRange)
                    result.Remove(v);
            }
            return result;
        }
        /// <summary>
        /// Builds one boundary for each non-dummy layer of the drain's cut-side dimension and pairs
        /// it with the boundary before it, starting from inner. The last boundary is stored in the
        /// drain's RangeOuter under the range start, unless an entry for that start already exists,
        /// so lanes outside can start from it.
        /// </summary>
        List<Tuple<RoadGeometry, RoadGeometry>> GetCutDrainGeometry(RoadStringEngine road, ConstrainedGeometryProvider constraingeometries, CutsideDrainReserve drain, RoadGeometry inner, DoubleRange range)
        {
            var d = drain.CutSideDimension;
            var widthHelper = new RoadGeometries.WidthHelper(0);
            var width = new CutDrainGeometryWidthGetter(d, widthHelper);
            var height = new CutDrainGeometryHeightGetter(road, d);
            var all = new List<Tuple<RoadGeometry, RoadGeometry>>();
            var prev = inner;
            RoadGeometry res = null;
            for (int i = 0; i < d.TotalLayer; i++)
            {
                if (d.IsLayerDummy(i))
                    continue;

                width.GeometryIndex = i;
                height.GeometryIndex = i;
                res = constraingeometries.GetConstrainedOutsideGeometryCutDrain(drain, i, range, width, height);
                all.Add(new Tuple<RoadGeometry, RoadGeometry>(prev, res));
                prev = res;
            }
            if (drain.RangeOuter == null)
                drain.RangeOuter = new Dictionary<double, List<GeometryItem>>();
            if (!drain.RangeOuter.ContainsKey(range.From))
                drain.RangeOuter.Add(range.From, res.Items.ToList());
            return all;
        }

        /// <summary>
        /// Single-layer counterpart of GetCutDrainGeometry. It builds one boundary outside inner
        /// and records it in the verge's RangeOuter under the range start when that start is not
        /// yet present.
        /// </summary>
        List<Tuple<RoadGeometry, RoadGeometry>> GetFillVergeGeometry(RoadStringEngine road, ConstrainedGeometryProvider constraingeometries, FillsideVerge verge, RoadGeometry inner, DoubleRange range)
        {
            var d = verge.FillSideDimension;
            var widthHelper = new RoadGeometries.WidthHelper(0);
            var width = new FillVergeGeometryWidthGetter(d, widthHelper);
            var height = new FillVergeGeometryHeightGetter(road, d);
            var all = new List<Tuple<RoadGeometry, RoadGeometry>>();
            var prev = inner;


            width.GeometryIndex = 0;
            height.GeometryIndex = 0;
            var res = constraingeometries.GetConstrainedOutsideGeometryFillVerge(verge, range, width, height);
            all.Add(new Tuple<RoadGeometry, RoadGeometry>(prev, res));
            prev = res;

            if (verge.RangeOuter == null)
                verge.RangeOuter = new Dictionary<double, List<GeometryItem>>();
            if (!verge.RangeOuter.ContainsKey(range.From))
                verge.RangeOuter.Add(range.From, res.Items.ToList());
            return all;
        }

        /// <summary>
        /// Merges per-sample flags into ranges running from the first to the last sample of each
        /// run of true values. With chainages 0, 10, 20, 30 and flags F, T, T, F, the run starts at
        /// 10 and closes at 20, giving [10, 20]. A true last sample closes the open run at the last
        /// chainage. If only the last sample is true, that range is removed again, so a single true
        /// sample at the end yields nothing. Fewer than two samples give no ranges.
        /// </summary>
        static List<DoubleRange> GetAllRange(List<double> chIntervals, List<bool> isCut)
        {
            if (chIntervals.Count <= 1) return new List<DoubleRange>();
            var list = new List<DoubleRange>();
            bool isCurrentCut = isCut[0];
            double current = 0;
            if (isCurrentCut)
                current = chIntervals[0];
            for (int i = 1; i < chIntervals.Count; i++)
            {
                if (i == chIntervals.Count - 1 && isCut[i])
                {
                    list.Add(new DoubleRange(current, chIntervals[i]));
                    break;
                }
                if (isCurrentCut && isCut[i]) continue;
                if (!isCurrentCut && !isCut[i]) continue;
                if (isCurrentCut && !isCut[i])
                {
                    list.Add(new DoubleRange(current, chIntervals[i - 1]));
                }
                if (!isCurrentCut && isCut[i])
                {
                    current = chIntervals[i];
                }
                isCurrentCut = isCut[i];

            }
            var second = isCut[isCut.Count() - 2];
            var last = isCut[isCut.Count() - 1];
            if (!second & last) list.RemoveAt(list.Count() - 1);
            return list;
        }

        /// <summary>
        /// Reports cut when the ground is higher than the drain's inner elevation. The test point
        /// is offset from the alignment by the cut-side drain inner width, negatively on the left.
        /// Both that point and the elevation are multiplied by 1000 before the comparison with the
        /// ground Z.
        /// </summary>
        static bool IsCut(RoadStringEngine road, RoadOffsetsSide offsetSide, RoadOffsetItem drain, bool isLeft, double chInterval)
        {
            double d = isLeft ? -1 : 1;

            RoadOffsetDirection direction = isLeft ? RoadOffsetDirection.Left : RoadOffsetDirection.Right;
            var drainwidth = road.CutsideDrainInnerWidth(chInterval, offsetSide, direction);

            var pd = road.HorizontalAlignment.PointAt(chInterval, d * drainwidth) * 1000;
            var mesh = road.GroundLevels.ZFinder.Mesh.GetValue();
            var gl = road.GroundLevels.ZFinder.ZVallueFinderValue.FindZ(pd);
            var drainInnerEl = road.GetInnerElevation(chInterval, drain);
            return gl > drainInnerEl * 1000;
        }

        /// <summary>
        /// Mirror of IsCut that reports fill when the ground is lower than the inner elevation;
        /// equal heights count as neither cut nor fill.
        /// </summary>
        static bool IsFill(RoadStringEngine road, RoadOffsetsSide offsetSide, RoadOffsetItem drain, bool isLeft, double chInterval)
        {
            double d = isLeft ? -1 : 1;

            RoadOffsetDirection direction = isLeft ? RoadOffsetDirection.Left : RoadOffsetDirection.Right;
            var drainwidth = road.CutsideDrainInnerWidth(chInterval, offsetSide, direction);

            var pd = road.HorizontalAlignment.PointAt(chInterval, d * drainwidth) * 1000;
            var mesh = road.GroundLevels.ZFinder.Mesh.GetValue();
            var gl = road.GroundLevels.ZFinder.ZVallueFinderValue.FindZ(pd);
            var drainInnerEl = road.GetInnerElevation(chInterval, drain);
            return gl < drainInnerEl * 1000;
        }


        /// <summary>
        /// Samples from Start in steps of chInterval while not past End, then adds End. For [0, 25]
        /// with a step of 10 this gives 0, 10, 20, 25. The step must be positive for the loop to
        /// end.
        /// </summary>
        static List<double> GenerateCHInterval(DoubleRanges ranges, double chInterval)
        {
            double start = ranges.Start;
            var res = new List<double>();
            while (start <= ranges.End)
            {
                res.Add(start);
                start += chInterval;
            }
            if (ranges.End != start)
            {
                res.Add(ranges.End);
            }
            return res;
        }

        /// <summary>
        /// A lane group is typed, and in GetThickness sized, by its inner item.
        /// </summary>
        RoadPlatform.Type GetPlatformType(RoadOffsetItemGroup lanes) => GetPlatformType(lanes.Inner);

        /// <summary>
        /// Maps a lane to its platform type. Kerbs and drain reserves share one type, and any other
        /// lane kind throws ArgumentException.
        /// </summary>
        RoadPlatform.Type GetPlatformType(RoadOffsetItem lane)
        {
            if (lane is Carriageway)
                return RoadPlatform.Type.CarriageWay;
            if (lane is Shoulder)
                return RoadPlatform.Type.Shoulder;
            if (lane is Verge)
                return RoadPlatform.Type.Verge;
            if (lane is Median)
                return RoadPlatform.Type.Median;
            if (lane is Kerb || lane is DrainReserve)
                return RoadPlatform.Type.DrainReserve;
            if (lane is CutsideDrainReserve)
                return RoadPlatform.Type.CutDrain;
            if (lane is FillsideVerge)
                return RoadPlatform.Type.FillVerge;
            throw new ArgumentException();
        }

        double GetThickness(RoadOffsetItemGroup lanes)
            => GetThickness(lanes.Inner);

        /// <summary>
        /// Carriageways and medians take the carriageway thickness, shoulders the shoulder
        /// thickness, and every other lane 0.
        /// </summary>
        double GetThickness(RoadOffsetItem lane)
        {
            if (lane is Carriageway || lane is Median)
                return _settings.CarriagewayThickness;
            if (lane is Shoulder)
                return _settings.ShoulderThickness;
            return 0;
        }

        RoadGeometry GetConstrainedInsideGeometry(ConstrainedGeometryProvider provider, RoadOffsetItemGroup lane, DoubleRange range) =>
            provider.GetConstrainedInsideGeometry(lane.Inner, range);

        RoadGeometry GetConstrainedOutsideGeometry(ConstrainedGeometryProvider provider, RoadOffsetItemGroup lane, DoubleRange range) =>
            provider.GetConstrainedOutsideGeometry(lane.Outer, range);

        /// <summary>
        /// NetTopologySuite variant of the inside getter. Innermost lanes use their inside geometry
        /// directly; others reuse the inner range stored for the lane, and fall back to the direct
        /// geometry when the requested range starts before the first stored chainage.
        /// </summary>
        RoadGeometry GetConstrainedInsideGeometryNTS(ConstrainedGeometryProvider provider, RoadOffsetItemGroup lane, DoubleRange range)
        {
            if (lane.Inner.IsInnerMostLane)
                return provider.GetConstrainedInsideGeometry(lane.Inner, range);
            else
            {
                var items = lane.Inner.RangeInner.SelectMany(i => i.Value);
                if (range.From < items.First().Chainage) return GetConstrainedInsideGeometry(provider, lane, range);
                return provider.GetConstrainedGeometry(range, new RoadGeometry(items));
            }
        }

        /// <summary>
        /// Reuses the outer range stored for the lane, falling back to the direct outside geometry
        /// when the requested range starts before the first stored chainage.
        /// </summary>
        RoadGeometry GetConstrainedOutsideGeometryNTS(ConstrainedGeometryProvider provider, RoadOffsetItemGroup lane, DoubleRange range)
        {
            var items = lane.Outer.RangeOuter.SelectMany(i => i.Value);
            if (range.From < items.First().Chainage) return GetConstrainedOutsideGeometry(provider, lane, range);
            return provider.GetConstrainedGeometry(range, new RoadGeometry(items));
        }

        /// <summary>
        /// Fills the band between two edges through PlatformsGenHelper, which projects chainages
        /// onto the marked string line. Each piece is then wrapped with CreatePlatform without
        /// scaling Z.
        /// </summary>
        private IList<Platform> GeneratePlatformBetween(RoadGeometry inner, RoadGeometry outer, RoadGeometries geometrySource, RoadPlatform.Type type, bool hasCutsideDrain, string roadSideName, double thickness = 0, bool addConnectingPts = false)
        {
            var generator = new PlatformsGenHelper(FactorXY, FactorZ);
            var res = generator.GeneratePlatformBetween(inner, outer, c => geometrySource.GetPointOnMarkedStringLine(c), type, thickness, _addConnectingPts);
            
            return res.Select(l => CreatePlatform(l.Polygon, l.Thickness, hasCutsideDrain, roadSideName)).ToList();
        }

        /// <summary>
        /// Converts NTSPlatformGenerator output to platforms, multiplying heights and lane
        /// thickness by 1000 and tagging each platform with the road side label.
        /// </summary>
        private IEnumerable<Platform> GeneratePlatformUsingPoly(List<Polygon3D> polys, RoadPlatform.Type type, string roadMetaInfo, double laneThickness)
        {
            var platforms_raw = new List<Platform>();
            // meter to mm
            foreach (var p in polys)
            {
                var pp = new Polygon3D(p.PtList.Select(pt => new Point3D(pt.ToPointD(), pt.Z * 1000)).ToList());
                var platform = new Platform(pp)
                {
                    PavementThickness = laneThickness * 1000,
                    Type = PlatformType.Road,
                    XProperties = roadMetaInfo
                };
                platforms_raw.Add(platform);
            }
            return platforms_raw;
        }

        /// <summary>
        /// Quadtree entry for a platform. It holds the platform's 2D outline for containment tests
        /// and the bounding rectangle used for indexing.
        /// </summary>
        private class PlatformQuadObject : IQuadObject
        {
            public readonly Platform Platform;
            public readonly ImmutablePolygonD Poly;

            public PlatformQuadObject(Platform platform)
            {
                Platform = platform;
                var poly = Platform.Shape;
                Poly = new ImmutablePolygonD(poly);
                Bounds = poly.RectBound();
            }
            public RectangleD Bounds { get; private set; }

            /// <summary>
            /// Bounds are set only in the constructor, so change subscriptions are accepted and
            /// ignored.
            /// </summary>
            public event EventHandler BoundsChanged
            {
                add { }
                remove { }
            }
        }
    }

}
