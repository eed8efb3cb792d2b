/*
 * Generates inward slopes ("slope in") along the edges of a set of platform polygons and stores,
 * for each platform, a list of 3D polygon layers per edge. GenerateSubPlatform runs three passes
 * in a fixed order, and all of them share the Result dictionary. The conventional pass builds
 * composite planes per edge and clips them with a TriangleCollisionDomain. The reorder pass hands
 * platforms listed in the effective-platform map to a SlopeOutComputation subclass. The split pass
 * then divides slopes on edges where both adjacent platforms slope in. Edge adjacency comes from
 * PlatformTopologyInformation: CoordinateReference turns a point into a vertex index, and
 * EdgePropReference lists the polygons that share the edge between two vertex indices.
 */
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Shapes;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using System;
using DALSARIO.EW3D.EWData.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using static DALSARIO.EW3D.EWEngine.CutSection2.CutSectionResult;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using DALSARIO.Utilities.DataStructures;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeInV2
{
    /// <summary>
    /// Result is filled only by GenerateSubPlatform, so it is null until that call and every call
    /// replaces it with a new dictionary.
    /// </summary>
    class SlopeInComputation : ISlopeComputation
    {
        /// <summary>
        /// Keys are indices into Platforms. A platform whose index appears here goes through the
        /// reorder path and is skipped by the conventional and split passes. A null map means no
        /// platform is reordered.
        /// </summary>
        private readonly SortedDictionary<int, List<EffectivePlatform>> _effectivePlatform;
        /// <summary>
        /// Snap angle used by the joint-slope path and by both GeneratPlanes overloads; the plain
        /// per-edge path in CreatePlanesForLine uses the SnapToPlatformAngleR property instead.
        /// </summary>
        private const double DefaultSnapAngleR = 70;

        public bool ShouldOffset { get; }
        public BoxShapeStruct BoxShapeInfo { get; private set; }
        public List<Platform> Platforms { get; private set; }
        public ITerrainZValueFinder TerrainZValueFinder { get; private set; }
        /// <summary>
        /// Filled by the conventional and reorder passes, then rewritten per edge by SplitSlopes;
        /// each platform gets one entry, added with Add.
        /// </summary>
        public Dictionary<Platform, PlatformSlopeResult> Result { get; private set; }
        public MergePolyIntoMesh PlatformTopologyInformation { get; private set; }
        public double RayInterval { get; set; }
        public int MaxRayNumber { get; set; }
        public int MaxSlopeLength { get; set; }
        /// <summary>
        /// The constructor does not set this value; only CreatePlanesForLine copies it into the
        /// generator it builds.
        /// </summary>
        public double SnapToPlatformAngleR { get; set; }

        /// <summary>
        /// Returns the same precomputed range list for every line it is asked about and ignores the
        /// line's geometry, so ranges worked out once per edge stay fixed.
        /// </summary>
        class StaticRangeCalculator : ICompositePlaneRangeCalculator
        {
            private readonly List<CompositePlaneRange> _list;

            public StaticRangeCalculator(IEnumerable<CompositePlaneRange> list)
            {
                // The input is copied once into a list, so enumerating GetRanges results does not
                // re-run the source sequence.
                _list = list.ToList();
            }

            public StaticRangeCalculator(params CompositePlaneRange[] list)
                : this(list.ToList())
            {
            }

            public Dictionary<LineD, List<CompositePlaneRange>> GetRanges(List<Line3D> lines)
            {
                // Every key shares the same list instance, and two lines that cast to equal LineD
                // keys would make ToDictionary throw.
                return lines.ToDictionary(l => (LineD) l, l => _list);
            }
        }

        /// <summary>
        /// Runs the slope-out algorithm with this platform's outline as the only original polygon
        /// and its effective platforms as the inner polygons; its only change to the base is
        /// forcing SlopeSamePlaneAtPtEnd to true.
        /// </summary>
        class ReorderSlopeComputation : SlopeOutComputation
        {
            public ReorderSlopeComputation(BoxShapeStruct boxShapeInfo, PolygonD originalPlatform,
                List<EffectivePlatform> smallerPlatform, double rayInterval, int maxRayNumber, int maxSlopeLength,
                bool shouldOffset)
                : base(
                    boxShapeInfo, new List<PolygonD> { originalPlatform },
                    smallerPlatform.Select(plat => plat.Convert()).ToList(),
                    rayInterval, maxRayNumber, maxSlopeLength, shouldOffset)
            {
            }

            protected override bool SlopeSamePlaneAtPtEnd => true;
        }

        /// <summary>
        /// Re-expresses another calculator's ranges for the same edge walked in the opposite
        /// direction, so the joint-slope code can generate from the neighbour's side of a shared
        /// line.
        /// </summary>
        class InverseRangeCalc : ICompositePlaneRangeCalculator
        {
            private readonly ICompositePlaneRangeCalculator _inner;

            public InverseRangeCalc(ICompositePlaneRangeCalculator inner)
            {
                _inner = inner;
            }

            public Dictionary<LineD, List<CompositePlaneRange>> GetRanges(List<Line3D> lines)
            {
                // Each parameter t becomes 1 - t and the two ends swap so that start stays below
                // end, and the cut flag is inverted. Example: a cut range [0.2, 0.6] becomes a
                // non-cut range [0.4, 0.8].
                return _inner.GetRanges(lines).ToDictionary(kv => kv.Key,
                    kv => kv.Value.Select(r => new CompositePlaneRange(1 - r.tEnd, 1 - r.tStart, !r.IsCut)).ToList());
            }
        }

        /// <summary>
        /// The constructor only stores its inputs. CentralizeJointSlopes and SnapToPlatformAngleR
        /// are set through their properties, and nothing is computed until GenerateSubPlatform.
        /// </summary>
        public SlopeInComputation(BoxShapeStruct boxShapeStruct, ITerrainZValueFinder terrainZValueFinder,
            List<Platform> platforms,
            SortedDictionary<int, List<EffectivePlatform>> effectivePlatform, MergePolyIntoMesh polyTopoInfo,
            double rayInterval, int maxRayNumber, int maxSlopeLength, bool shouldOffset)
        {
            ShouldOffset = shouldOffset;
            RayInterval = rayInterval;
            MaxRayNumber = maxRayNumber;
            PlatformTopologyInformation = polyTopoInfo;
            Platforms = platforms;
            _effectivePlatform = effectivePlatform;
            BoxShapeInfo = boxShapeStruct;
            TerrainZValueFinder = terrainZValueFinder;
            MaxSlopeLength = maxSlopeLength;
        }

        /// <summary>
        /// Builds a range calculator only for edges that slope in with auto-slope on. Every other
        /// edge has no entry, which is why CreatePlanesForLine returns before reading calcs[line]
        /// for such edges.
        /// </summary>
        private Dictionary<LineD, ICompositePlaneRangeCalculator> GetCalcPerLine(PolygonD platformPoly, int selfIndex)
        {
            var lines = platformPoly.GetPolyLines();

            // Lazy, so the terrain calculator is built only if some edge lies on the outer
            // boundary. When ShouldOffset is set, it receives the terrain mesh's inner point;
            // otherwise it receives the origin.
            var terrainRanges = new Lazy<TerrainRangeCalculator>(() => new TerrainRangeCalculator(TerrainZValueFinder, ShouldOffset ? (PointD)StupidConvertor.Convert(TerrainZValueFinder.TriangleMeshGeoObject.Shape.InnerPoint) : new PointD()));
            var res = new Dictionary<LineD, ICompositePlaneRangeCalculator>();
            foreach (var line in lines)
            {
                var ratio = Platforms[selfIndex].CutFillRatioDic[line];
                if (ratio.SlopeDirection != Direction.In || ratio.AutoSlope == AutoSlope.No)
                {
                    continue;
                }

                // The two vertex indices form the key into EdgePropReference, which lists every
                // polygon containing this edge.
                var idxA = PlatformTopologyInformation.CoordinateReference.GetBySecond(line.StartPoint);
                var idxB = PlatformTopologyInformation.CoordinateReference.GetBySecond(line.EndPoint);

                // find index of neighbouring polygon
                var tup = PlatformTopologyInformation.EdgePropReference[new(idxA, idxB)];
                // A single entry means only this platform owns the edge, so the slope meets the
                // terrain; otherwise the edge is shared with exactly one neighbour.
                if (tup.Count == 1)
                {
                    // only one neighbour:
                    // boundary line
                    var groundLines = terrainRanges.Value.GetGroundLines(line);
                    res.Add(line, GetCalculatorForGround(Platforms[selfIndex], groundLines, line));
                }
                else
                {
                    // two neighbours
                    res.Add(line,
                        GetCalculatorForNeighbours(selfIndex, tup.Select(edgeInfo => edgeInfo.PolygonIndex).ToList(),
                            line));
                }
            }

            return res;
        }

        /// <summary>
        /// Splits the edge into the terrain ground lines along it. For each piece it compares the
        /// slope-start profile with the platform profile, and it returns the collected ranges in
        /// edge parameter space as a fixed calculator.
        /// </summary>
        private ICompositePlaneRangeCalculator GetCalculatorForGround(Platform platform, List<Line3D> groundLines,
            LineD line)
        {
            List<CompositePlaneRange> ranges = new List<CompositePlaneRange>();

            var gInfo = platform.WallHeightDict[line];
            foreach (var groundLine in groundLines)
            {
                var h = platform.GetZ(groundLine.StartPoint.ToPointD());
                var h1 = platform.GetZ(groundLine.EndPoint.ToPointD());
                // UseNeigbor takes the start height from the terrain point itself; any other
                // setting asks PlatformZFinder for the retaining-wall height at that point.
                var startWllH =
                    gInfo.SlopeStartHeight == SlopeStartHeightConfig.UseNeigbor ? groundLine.StartPoint.Z :
                    new PlatformZFinder(platform, line).GetZRetainingWall(groundLine.StartPoint.ToPointD());
                var endWllH =
                    gInfo.SlopeStartHeight == SlopeStartHeightConfig.UseNeigbor ? groundLine.EndPoint.Z :
                    new PlatformZFinder(platform, line).GetZRetainingWall(groundLine.EndPoint.ToPointD());
                // Position of the ground segment's start along the edge, as a fraction of the edge
                // length. Example: on an edge of length 100, a start point 25 away from the edge
                // start gives t = 0.25.
                var t = groundLine.StartPoint.ToPointD().Distance(line.StartPoint) / line.EndPoint.Distance(line.StartPoint);
                var t1 = groundLine.EndPoint.ToPointD().Distance(line.StartPoint) / line.EndPoint.Distance(line.StartPoint);
                // Both profiles run in local x from 0 to 1 over this ground segment; CreateRanges
                // maps their crossing x back into [t, t1] on the edge.
                var wallProfile = new LineD(new PointD(0, startWllH), new PointD(1, endWllH));
                var platformProfile = new LineD(new PointD(0, h), new PointD(1, h1));
                // False because the terrain side never slopes back toward the platform, so both
                // sides of a crossing may produce ranges.
                ranges.AddRange(CreateRanges(startWllH, endWllH, h, h1,
                    wallProfile, platformProfile, t, t1, false));
            }

            return new StaticRangeCalculator(ranges);
        }

        /// <summary>
        /// Handles an edge shared with one neighbour over the whole edge (t from 0 to 1). It
        /// compares this platform's heights with the slope-start heights, which are the neighbour's
        /// surface under UseNeigbor and the retaining wall otherwise.
        /// </summary>
        private ICompositePlaneRangeCalculator GetCalculatorForNeighbours(int selfIndex, List<int> connectedPlatformIndex,
            LineD line)
        {
            var relatedPlatformIndex = -1;
            // The topology entry holds two polygon indices; whichever one is not selfIndex is the
            // neighbour.
            if (connectedPlatformIndex[0] == selfIndex)
            {
                relatedPlatformIndex = connectedPlatformIndex[1];
            }
            else
            {
                relatedPlatformIndex = connectedPlatformIndex[0];
            }

            var mainPlatform = Platforms[selfIndex];
            var secondPlatform = Platforms[relatedPlatformIndex];

            // profiles of platform from calculated mesh
            var h = mainPlatform.GetZ(line.StartPoint);
            var h1 = mainPlatform.GetZ(line.EndPoint);
            // profiles of second slope
            var gInfo = mainPlatform.WallHeightDict[line];
            var g = gInfo.SlopeStartHeight == SlopeStartHeightConfig.UseNeigbor ? secondPlatform.GetZ(line.StartPoint) : new PlatformZFinder(mainPlatform, line).GetZRetainingWall(line.StartPoint);
            var g1 = gInfo.SlopeStartHeight == SlopeStartHeightConfig.UseNeigbor ? secondPlatform.GetZ(line.EndPoint) : new PlatformZFinder(mainPlatform, line).GetZRetainingWall(line.EndPoint);
            var wallProfile = new LineD(new PointD(0, g), new PointD(1, g1));
            var platformProfile = new LineD(new PointD(0, h), new PointD(1, h1));

            // Tells CreateRanges whether the neighbour also slopes in on this line, which limits
            // the result to a single range.
            var isSlopeIn = IsSlopeIn(Platforms[relatedPlatformIndex].CutFillRatioDic[line]);
            return new StaticRangeCalculator(CreateRanges(g, g1, h, h1, wallProfile,
                platformProfile, 0, 1, isSlopeIn));
        }

        /// <summary>
        /// h1 and h2 are slope-start heights at the span's ends, and startH and endH are platform
        /// heights there. Each range is marked cut when the start height lies below the platform.
        /// </summary>
        private IEnumerable<CompositePlaneRange> CreateRanges(double h1, double h2, double startH, double endH,
            LineD l1, LineD l2, double t0, double t1, bool otherSlopeIn)
        {
            // An end only counts when its height difference exceeds 10. If neither end qualifies,
            // no range is produced and the edge gets no slope.
            var hasStart = Math.Abs(startH - h1) > 10;
            var canHaveEnd = Math.Abs(endH - h2) > 10;
            if (!hasStart && !canHaveEnd)
            {
                yield break;
            }

            PointD intersection = default;
            // The test runs under an epsilon value of 2. When it fails, one range covers the whole
            // span, with its cut flag taken from the start heights.
            if (Epsilon.WithValue(2, () => l1.Intersect(l2, out intersection)))
            {
                // Maps the crossing's local x into the span. Example: t0 = 0.2, t1 = 0.6 and x =
                // 0.5 give t = 0.4. With h1 = 0, startH = 20, h2 = 40 and endH = 20, the ranges
                // are [t0, t] cut and [t, t1] not cut.
                var t = t0 + intersection.X * (t1 - t0);
                var c = new CompositePlaneRange(t0, t,h1 < startH);
                var b = new CompositePlaneRange(t, t1,h2 < endH);
                // When both sides slope in, only one half is kept: the end half if the start
                // height is above the platform at the start, otherwise the start half. In the
                // example above, h1 = 0 < 20 keeps the start half.
                if (otherSlopeIn)
                {
                    if (h1 > startH)
                    {
                        yield return b;
                    }
                    else
                    {
                        yield return c;
                    }
                }
                else
                {
                    // Without a sloping-in neighbour, each half is emitted only if the height
                    // difference at its own end exceeds 10.
                    if (hasStart)
                        yield return c;
                    if (canHaveEnd)
                        yield return b;
                }
            }
            else
            {
                yield return new CompositePlaneRange(t0, t1, h1 < startH);
            }
        }
        /// <summary>
        /// True only when auto-slope is Yes and the direction is In; either condition alone is not
        /// enough.
        /// </summary>
        private static bool IsSlopeIn(CutFillRatio ratio)
        {
            return ratio.AutoSlope == AutoSlope.Yes && ratio.SlopeDirection == Direction.In;
        }
        /// <summary>
        /// The order matters. The reorder pass adds results for the indices the conventional pass
        /// skipped, and the split pass needs both sides' entries already in Result before it
        /// rewrites shared edges.
        /// </summary>
        public void GenerateSubPlatform()
        {
            Result = new Dictionary<Platform, PlatformSlopeResult>();

            ConventionalSlopeGeneration();
            ReorderSlopeGeneration();
            // this function distribute the slope ratio of mutually sloped planes
            SplitSlopeHalfAlgorithm();
        }

        /// <summary>
        /// Gives heights along one platform edge by parameter t (0 at the line's start, 1 at its
        /// end). GetZ returns the platform surface, and GetZRetainingWall returns the height where
        /// the slope starts.
        /// </summary>
        internal class PlatformZFinder : ILineZValueProvider
        {
            private readonly LineD _line;
            public Platform Platform { get; }

            public PlatformZFinder(Platform platform, LineD line)
            {
                Platform = platform;
                _line = line;
            }

            public double GetZRetainingWall(PointD pt)
            {
                // The point is projected to a line parameter first, so points slightly off the
                // edge still get a height.
                var t = _line.MapPointToLinePos(pt);
                return GetZRetainingWall(t);
            }

            public double GetZRetainingWall(double t)
            {
                // The wall settings are rebuilt from the platform outline on every call, and _line
                // must be one of its keys.
                var g = PlatformHelper.WallHeightDict(Platform.PolyBound(), Platform.WallHeight)[_line];
                switch (g.SlopeStartHeight)
                {
                    case SlopeStartHeightConfig.UseNeigbor:
                        return Platform.GetZ(_line.Interpolate(t));
                    // Relative height is added to the surface height at the same t. Example: a
                    // surface at 100 plus a relative ZLevel of 2 gives 102.
                    case SlopeStartHeightConfig.UseRelativeHeight:
                        return Platform.GetZ(_line.Interpolate(t)) + g.RelativeHeight.ZLevel(t);
                    // Any other setting uses the absolute profile alone, independent of the
                    // platform surface.
                    default:
                        return g.AbsoluteHeight.ZLevel(t);
                }
            }

            public double GetZ(double t)
            {
                return Platform.GetZ(_line.Interpolate(t));
            }
        }
        /// <summary>
        /// For each platform with effective platforms, it runs the slope-out variant against the
        /// platform outline and stores the first result that computation produced (the default
        /// value if it produced none).
        /// </summary>
        private void ReorderSlopeGeneration()
        {
            if (_effectivePlatform == null)
                return;

            foreach (var plat in _effectivePlatform)
            {
                var idx = plat.Key;
                var effPlats = plat.Value;
                var platform = Platforms[idx];
                var slopeInCom =
                    new ReorderSlopeComputation(BoxShapeInfo, platform.PolyBound(), effPlats, RayInterval, MaxRayNumber,
                        MaxSlopeLength, ShouldOffset);
                slopeInCom.GenerateSubPlatform();
                var res = slopeInCom.Result;
                // The SortedDictionary is walked in ascending platform index order.
                Result.Add(platform, res.Values.FirstOrDefault());
            }
        }

        /// <summary>
        /// Generates slopes for every platform that is not handled by the reorder pass.
        /// </summary>
        private void ConventionalSlopeGeneration()
        {
            // slope out
            for (var i = 0; i < Platforms.Count; i++)
            {
                if (_effectivePlatform == null || !_effectivePlatform.ContainsKey(i))
                {
                    var platform = Platforms[i];
                    // The per-edge maps below (calculators, point-line map, index reference) are
                    // all built from this clockwise polygon, so their LineD keys agree with one
                    // another.
                    var platformPoly = platform.PolyBound().ReturnClockWise();
                    var polyLines = platformPoly.GetPolyLines();
                    var calcs = GetCalcPerLine(platformPoly, i);
                    var planes = new List<CompositePlane>();
                    var pointLineMap = CreatePointLineMap(platformPoly);
                    // Edge position j maps to its line both ways; that index becomes the LineIndex
                    // used to regroup clipped pieces in GenerateSlopes.
                    var lineIndexReference = new BiDictionary<int, LineD>();
                    for (var j = 0; j < polyLines.Count; j++)
                    {
                        lineIndexReference.Add(j, polyLines[j]);
                    }

                    for (var j = 0; j < polyLines.Count; j++)
                    {
                        var line = polyLines[j];
                        var linePlanes = CreatePlanesForLine(line, platform, calcs, pointLineMap, lineIndexReference, j, i);
                        planes.AddRange(linePlanes);
                    }

                    // An empty result is still recorded so later lookups of Result[platform]
                    // succeed even when no edge produced planes.
                    if (!planes.Any())
                    {
                        var r = new PlatformSlopeResult(platform,
                            new Dictionary<LineD, SlopePerPlatformLineInfo>());
                        Result.Add(platform, r);
                        continue;
                    }

                    GenerateSlopes(platform, planes, pointLineMap, lineIndexReference);
                }
            }
        }

        /// <summary>
        /// Runs only when CentralizeJointSlopes is set. For every edge where both adjacent
        /// platforms slope in, it divides the stored slope between the two platforms' outlines.
        /// </summary>
        private void SplitSlopeHalfAlgorithm()
        {
            // Split Slope half algorithm
            for (int i = 0; i < Platforms.Count; i++)
            {
                if (_effectivePlatform == null || !_effectivePlatform.ContainsKey(i))
                {
                    var platform = Platforms[i];
                    foreach (var line in platform.PolyBound().ReturnClockWise().GetPolyLines())
                    {
                        var related = GetRelatedPlatform(line, i, out int relIndex);
                        // The related platform is looked up before the flag is checked, and null
                        // means a boundary edge, which is never split.
                        if (CentralizeJointSlopes && related != null && IsSlopeIn(platform.CutFillRatioDic[line]) &&
                            IsSlopeIn(related.CutFillRatioDic[line]))
                        {
                            SplitSlopes(line, platform, related);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clips each layer's polygons once against this platform and once against the neighbour.
        /// Layers that end up empty are dropped, and an entry is replaced only when at least one
        /// layer survives.
        /// </summary>
        private void SplitSlopes(LineD line, Platform platform, Platform related)
        {
            // Edges without a stored slope, such as ones that produced no planes, are left alone.
            if (!Result[platform].LineSlopeInfo.ContainsKey(line))
            {
                return;
            }
            var main = Result[platform].LineSlopeInfo[line];
            var p1 = new SlopePerPlatformLineInfo(main.BaseLineDirectionRef, new List<List<Polygon3D>>());
            var p2 = new SlopePerPlatformLineInfo(main.BaseLineDirectionRef, new List<List<Polygon3D>>());
            // Layer order is kept, so layer k in each result comes from layer k of the original,
            // minus any layers that emptied.
            for (int k = 0; k < main.Count; k++)
            {
                var layerInMain = new List<Polygon3D>();
                var layerInRelated = new List<Polygon3D>();
                foreach (var plane in main[k])
                {
                    GetOverlappedPolies(platform, layerInMain, plane);
                    GetOverlappedPolies(related, layerInRelated, plane);
                }

                if (layerInMain.Any())
                {
                    p1.Layers.Add(layerInMain);
                }

                if (layerInRelated.Any())
                {
                    p2.Layers.Add(layerInRelated);
                }
            }

            if (p1.Layers.Any())
            {
                Result[platform].LineSlopeInfo[line] = p1;
            }

            if (p2.Layers.Any())
            {
                // The neighbour's entry for this line is replaced by the part of this slope that
                // lies over the neighbour's outline.
                Result[related].LineSlopeInfo[line] = p2;
            }
        }

        /// <summary>
        /// Overlays the platform outline with the 2D projection of one slope polygon, then lifts
        /// each resulting face back to 3D by evaluating the slope polygon's GetZ at its points.
        /// </summary>
        private static void GetOverlappedPolies(Platform platform, List<Polygon3D> polies, Polygon3D poly)
        {
            var plane = poly;
            var faces = CGAPIInteropWrapper.GetFaces(new List<PolygonD> { platform.PolyBound(), (PolygonD)poly });
            // Only faces whose FaceIndexInfo lists two entries are kept.
            foreach (var face in faces.Where(f => f.FaceIndexInfo.Count == 2))
            {
                var sl = face.Poly.Select(p => new Point3D(p, plane.GetZ(p)));
                polies.AddRange(PolygonSanitizer.Sanitize(new Polygon3D(sl.ToList())));
            }
        }

        /// <summary>
        /// Same topology lookup as GetCalcPerLine. A boundary edge returns null with relatedIndex
        /// -1; otherwise it returns the platform at the other index on the edge.
        /// </summary>
        private Platform GetRelatedPlatform(LineD line, int platformIndex, out int relatedIndex)
        {
            var idxA = PlatformTopologyInformation.CoordinateReference.GetBySecond(line.StartPoint);
            var idxB = PlatformTopologyInformation.CoordinateReference.GetBySecond(line.EndPoint);

            // find index of neighbouring polygon
            var tup = PlatformTopologyInformation.EdgePropReference[new(idxA, idxB)];
            if (tup.Count == 1)
            {
                relatedIndex = -1;
                return null;
            }

            if (tup[0].PolygonIndex == platformIndex)
            {
                relatedIndex = tup[1].PolygonIndex;
            }
            else
            {
                relatedIndex = tup[0].PolygonIndex;
            }

            return Platforms[relatedIndex];
        }

        /// <summary>
        /// Maps each vertex to the outline edges that touch it; edges are added at both their start
        /// and end points.
        /// </summary>
        private Dictionary<PointD, List<ConnectedLine>> CreatePointLineMap(PolygonD poly2D)
        {
            var pointLineMap = new Dictionary<PointD, List<ConnectedLine>>();
            // Distinct keeps a repeated vertex from making Add throw on a duplicate key.
            foreach (var point in poly2D.Distinct())
            {
                pointLineMap.Add(point, new List<ConnectedLine>());
            }

            foreach (var polyLine in poly2D.GetPolyLines())
            {
                pointLineMap[polyLine.StartPoint].Add(new ConnectedLine(polyLine));
                pointLineMap[polyLine.EndPoint].Add(new ConnectedLine(polyLine));
            }

            return pointLineMap;
        }

        /// <summary>
        /// When set, shared edges where both sides slope in go through HandleJointSlope, and
        /// SplitSlopeHalfAlgorithm divides the result.
        /// </summary>
        public bool CentralizeJointSlopes { get; set; }

        /// <summary>
        /// Produces planes for edge j of platform i. It returns nothing for edges that are not
        /// slope-in, uses the terrain as ground on boundary edges, takes the joint path for
        /// two-sided slope-in edges, and otherwise uses the neighbour's surface as ground.
        /// </summary>
        private IEnumerable<CompositePlane> CreatePlanesForLine(LineD line, Platform platform,
            Dictionary<LineD, ICompositePlaneRangeCalculator> calcs,
            Dictionary<PointD, List<ConnectedLine>> pointLineMap, BiDictionary<int, LineD> lineIndexReference, int j, int i)
        {
            var cutfillInfo = platform.CutFillRatioDic[line];

            if (cutfillInfo.SlopeDirection != Direction.In || cutfillInfo.AutoSlope == AutoSlope.No)
            {
                return Enumerable.Empty<CompositePlane>();
            }
            
            // line height profile
            Dictionary<LineD, ILineZValueProvider> platformZValueFinder = new()
            {
                { line, new PlatformZFinder(platform, line) }
            };

            // relatedIdx is only used by the joint path.
            var relatedPlatform = GetRelatedPlatform(line, i, out var relatedIdx);
            var groundZValueFinder = new Dictionary<LineD, IZValueFinder>();
            if (relatedPlatform == null)
            {
                // there's no polygon neighbouring the edge
                // the slope stands above ground
                groundZValueFinder.Add(line, TerrainZValueFinder);
            }
            else
            {
                // The joint path replaces the whole generation for this edge and returns its
                // planes directly.
                if (CentralizeJointSlopes && IsSlopeIn(relatedPlatform.CutFillRatioDic[line]))
                {
                    return HandleJointSlope(line, platform, relatedPlatform, calcs, pointLineMap,
                        lineIndexReference, i, relatedIdx, j);
                }
                else
                {
                    // the slope stands above neighbouring polygon
                    groundZValueFinder.Add(line, new PlatformZValueFinder(relatedPlatform));
                }
            }

            // Shared edges whose heights match the neighbour's are switched off before generation;
            // see PreprocessRatios.
            var ratios = PreprocessRatios(platform.CutFillRatioDic, i);
            var generator = new CutFillCompositePlaneGenerator(platform.EdgeSlopeDesign, groundZValueFinder,
                platformZValueFinder, ratios, pointLineMap,
                lineIndexReference, Direction.In, calcs[line])
            {
                SnapToPlatformAngleR = SnapToPlatformAngleR
            };

            // Only this edge is requested from the generator, while the full ratio, point-line and
            // index maps are still passed for the whole outline.
            var linesDict = new BiDictionary<int, LineD>();
            linesDict.Add(j , line);
            return generator.Generate(linesDict, RayInterval, MaxRayNumber, false);
        }

        /// <summary>
        /// Builds the slope first from the neighbour's side along the reversed line, with
        /// BisectionZValueFinder as ground, and clips it against the neighbour's constraints. The
        /// clipped vertices lying on the neighbour's surface fix a mid line, and this platform's
        /// planes are then generated from that mid line.
        /// </summary>
        private IEnumerable<CompositePlane> HandleJointSlope(LineD line, Platform platform, Platform other,
            Dictionary<LineD, ICompositePlaneRangeCalculator> calcs, Dictionary<PointD, List<ConnectedLine>> pointLineMap,
            BiDictionary<int, LineD> lineIndexReference, int i, int relatedIdx, int j)
        {
            // Keyed by the reversed line because generation runs along the neighbour's orientation
            // of the shared edge.
            var pos = new Dictionary<LineD, ILineZValueProvider>()
            {
                { line.Reverse(), new PlatformZFinder(other, line.Reverse()) }
            };
            // BisectionZValueFinder is built from both platforms and acts as the ground for the
            // mirrored slope.
            var groundZValueFinder = new Dictionary<LineD, IZValueFinder>()
            {
                { line.Reverse(), new BisectionZValueFinder(platform, other) }
            };

            var otherBound = other.PolyBound().ReturnClockWise();
            var otherBoundLines = otherBound.GetPolyLines();
            var otherPointLineMap = CreatePointLineMap(otherBound);
            var otherLineIndexReference = new BiDictionary<int, LineD>();
            for (var index = 0; index < otherBoundLines.Count; index++)
            {
                otherLineIndexReference.Add(index, otherBoundLines[index]);
            }

            var cutFillInfo = platform.CutFillRatioDic[line];
            var slopeDesign = new CutFillRatio(cutFillInfo.FillRatio, cutFillInfo.CutRatio, cutFillInfo.SlopeInRatio,
                cutFillInfo.AutoSlope, cutFillInfo.SlopeDirection);
            var ratios = PreprocessRatios(other.CutFillRatioDic, relatedIdx);
            // The neighbour's ratio for the shared edge, matched in either direction, is swapped
            // for one built from this platform's ratio, so the mirrored slope uses this side's
            // design.
            var replacedRatios = Replace(line, line, slopeDesign, ratios);
            // The shared edge is found in the neighbour's outline in whichever orientation it
            // appears. The missing orientation gives -1, so Max picks the real index, or -1 if
            // neither is found.
            var indexOnOther = Math.Max(otherBoundLines.IndexOf(line), otherBoundLines.IndexOf(line.Reverse()));
            var mainSlopes =
                GeneratPlanes(line.Reverse(), other.EdgeSlopeDesign, replacedRatios,
                    new InverseRangeCalc(calcs[line]), pos, groundZValueFinder,
                    otherPointLineMap, otherLineIndexReference, indexOnOther);

            // Clips the mirrored slope against an outline three times the size of the neighbour's
            // outline plus the neighbour's boundary constraints; no result means the joint slope
            // vanished.
            var dom = new TriangleCollisionDomain(
                CreateConstraints(ExpandPlatform(other.PolyBound3D()), otherLineIndexReference, otherPointLineMap),
                mainSlopes, ShouldOffset);
            var otherSlopeInfo = dom.GeneratePlanes();
            if (!otherSlopeInfo.Any())
            {
                // clipped
                return Enumerable.Empty<CompositePlane>();
            }

            // Keeps only clipped vertices whose height is within 0.01 of the neighbour's surface,
            // meaning the places where the mirrored slope reaches that platform.
            var endPoints = otherSlopeInfo.Values.SelectMany(v => v.SelectMany(p => p.SelectMany(pt => pt))).Where(p =>
                Math.Abs(new PlatformZValueFinder(other).FindZ(p.ToPointD()) - p.Z) < 0.01);
            if (!endPoints.Any())
            {
                // clipped again
                return Enumerable.Empty<CompositePlane>();
            }

            // The mid line is derived from those contact points and this edge's ranges; see
            // FindMidLine.
            var idealLine = FindMidLine(line, calcs, endPoints);
            var otherProfile = new PlatformZValueFinder(platform);
            List<LineWithPositionZ> otherProfilingDirection = new List<LineWithPositionZ>()
            {
                new LineWithPositionZ(new(0, otherProfile.FindZ(line.EndPoint)), new(0, 0), null),
                new LineWithPositionZ(new(0, 0), new(0, otherProfile.FindZ(line.StartPoint)), null),
            };
            // End directions are computed on the neighbour's side with the replaced ratios and the
            // inverted ranges, then reversed before being handed on as the end directions for this
            // platform's side.
            var endPointCalculation = new EndPointCalculation(replacedRatios, otherPointLineMap, otherLineIndexReference,
                DefaultSnapAngleR, Direction.In, false);
            var otherPlatformZFind = new PlatformZFinder(other, line.Reverse());
            // Runs from this edge's end to its start, with heights taken at t = 0 and t = 1 of the
            // reversed line on the neighbour.
            var line3D = new Line3D(new Point3D(line.EndPoint, otherPlatformZFind.GetZ(0)),
                new Point3D(line.StartPoint, otherPlatformZFind.GetZ(1)));
            var ranges = new InverseRangeCalc(calcs[line]).GetRanges(new List<Line3D>(){ line3D }).Values.Single();
            endPointCalculation.Calculate(line.Reverse(), line.Reverse().NormalVector, replacedRatios[line.Reverse()],
                otherPlatformZFind, indexOnOther,
                ranges, other.EdgeSlopeDesign[line.Reverse()], otherProfile);
            endPointCalculation.Reverse();
           
            
            return GeneratePlansFromMidLine(line, platform, other, calcs, pointLineMap, lineIndexReference, i, j,
                idealLine, endPointCalculation);
        }

        /// <summary>
        /// Substitutes midLine for line in every per-edge map (height providers, ground, designs,
        /// ratios, index reference and point-line map), so the generator treats the mid line as the
        /// edge. Both end calculations are aligned to one plane before generation.
        /// </summary>
        private IEnumerable<CompositePlane> GeneratePlansFromMidLine(LineD line, Platform platform, Platform other,
            Dictionary<LineD, ICompositePlaneRangeCalculator> calcs, Dictionary<PointD, List<ConnectedLine>> pointLineMap,
            BiDictionary<int, LineD> lineIndexReference, int i, int j, LineD midLine,
            EndPointCalculation endDirections)
        {
            var zFind = new PlatformZFinder(platform, line);
            var line3D = new Line3D(new Point3D(line.StartPoint, zFind.GetZ(0)), new Point3D(line.EndPoint, zFind.GetZ(1)));
            
            var ranges = calcs[line].GetRanges(new List<Line3D>(){ line3D }).Values.Single();
            // End directions for this platform are computed on the original line before the
            // substitution.
            var endPtCalcs = new EndPointCalculation(PreprocessRatios(platform.CutFillRatioDic, i), pointLineMap,
                lineIndexReference, DefaultSnapAngleR, Direction.In, false);
            endPtCalcs.Calculate(line, line.NormalVector, PreprocessRatios(platform.CutFillRatioDic, i)[line],
                new PlatformZFinder(platform, line), j,
                ranges, platform.EdgeSlopeDesign[line], new PlatformZValueFinder(other));
            Dictionary<LineD, ILineZValueProvider> platformZValueFinder = new()
            {
                { midLine, new PlatformZFinder(platform, line) }
            };
            Dictionary<LineD, IZValueFinder> groundZValueFinder = new()
            {
                { midLine, new PlatformZValueFinder(other) }
            };
            // Replace matches the original edge in either direction and rekeys it to midLine; all
            // other edges keep their values.
            Dictionary<LineD, AutoSlopeLimitingInfo> slopeDesigns =
                Replace(line, midLine, platform.EdgeSlopeDesign[line], platform.EdgeSlopeDesign);
            Dictionary<LineD, CutFillRatio> ratios =
                Replace(line, midLine, platform.CutFillRatioDic[line], PreprocessRatios(platform.CutFillRatioDic, i));
            BiDictionary<int, LineD> indexReference = new BiDictionary<int, LineD>();
            // Edge index j now points to midLine, so the clipped results are still grouped under
            // the same LineIndex.
            foreach (var pairs in lineIndexReference)
            {
                if (pairs.Value == line)
                {
                    indexReference.Add(pairs.Key, midLine);
                }
                else
                {
                    indexReference.Add(pairs.Key, pairs.Value);
                }
            }

            var pMap = new Dictionary<PointD, List<ConnectedLine>>();

            foreach (var kp in pointLineMap)
            {
                var newKp = new List<ConnectedLine>();
                foreach (var l in kp.Value)
                {
                    if(l.Line == line)
                    {
                        // The start flag is tested against the original line's start point even
                        // when midLine is stored.
                        newKp.Add(new ConnectedLine(midLine, kp.Key == l.Line.StartPoint));
                    }
                    else
                    {
                        newKp.Add(new ConnectedLine(l.Line, kp.Key == l.Line.StartPoint));
                    }
                }
                pMap.Add(kp.Key, newKp);
                // midLine's endpoints are also registered with the same connection list, so
                // lookups by the mid line's ends find the original corner's neighbours.
                if (kp.Key == line.StartPoint)
                {
                    pMap[midLine.StartPoint] = newKp;
                }else if (kp.Key == line.EndPoint)
                {
                    pMap[midLine.EndPoint] = newKp;
                }
                
            }

            var groundFinder = groundZValueFinder[midLine];
            var clippingProfiler = new List<LineWithPositionZ>()
            {
                new LineWithPositionZ(new(0,groundFinder.FindZ(line.StartPoint)),new(0,0),null),
                new LineWithPositionZ(new(0,0),new(0, groundFinder.FindZ(line.EndPoint)),null),
            };  
            // With isCut true and a slope-in ratio, the pointer faces direction -1; see
            // GetPointersDirection.
            var endDirection = GetPointersDirection(midLine.NormalVector, true, ratios[midLine],
                slopeDesigns[midLine], 1);
            // The plane is built from the mid line's 3D direction (end heights taken from
            // BisectionZValueFinder) and the end pointer vector scaled to its length. Both end
            // calculations are then adjusted to this same plane.
            var vec = new DALSARIO.Geometry.Plane3D(new Point3D(midLine.EndPoint, new BisectionZValueFinder(platform, other).FindZ(midLine.EndPoint)) - new Point3D(midLine.StartPoint, new BisectionZValueFinder(platform, other).FindZ(midLine.StartPoint)),new Point3D(), endDirection.Current.Direction * endDirection.Current.Length);
            endDirections.AdjustToTargetPlane(vec);
            endPtCalcs.AdjustToTargetPlane(vec);
            return GeneratPlanes(midLine, slopeDesigns, ratios, calcs[line], platformZValueFinder,
                groundZValueFinder, pMap, indexReference, j, endDirections, endPtCalcs);
        }

        /// <summary>
        /// directionToMerge is fixed at 0, so directionOfSlope is +1 when exactly one of "slope
        /// goes in" and isCut holds, and -1 otherwise. Example: In with isCut true gives -1.
        /// </summary>
        private PointersDirection GetPointersDirection(PointD normal, bool isCut, CutFillRatio ratio, AutoSlopeLimitingInfo slopeDesign, double modifyingFactor)
        {
            var directionToMerge = 0d;
            var directionOfSlope = directionToMerge + ((ratio.SlopeDirection == Direction.In) ^ isCut ? 1 : -1);
            return RayPointerDirection.GetPointersDirection(
                new CutFillInfo(ratio.CutRatio, ratio.FillRatio, ratio.SlopeInRatio), slopeDesign, normal, directionToMerge, directionOfSlope, Direction.In, modifyingFactor);
        }

        /// <summary>
        /// Copies the ratios for one platform. On a shared edge where this platform and its
        /// neighbour differ in height by less than 1 at both endpoints, the ratio is replaced by
        /// one with AutoSlope.No, so no slope is generated there.
        /// </summary>
        private Dictionary<LineD, CutFillRatio> PreprocessRatios(Dictionary<LineD, CutFillRatio> input,
            int platformIndex)
        {
            // The undirected comparer lets later lookups find an edge by either orientation.
            var res = new Dictionary<LineD, CutFillRatio>(LineUnDirectionEqualityComparer.Create());
            foreach (var kv in input)
            {
                var l = kv.Key;
                var other = GetRelatedPlatform(l, platformIndex, out int otherIndex);
                if (other == null)
                {
                    res.Add(l, kv.Value);
                    continue;
                }

                var platform = Platforms[platformIndex];
                // Example: heights 10.0 and 10.5 at both ends disable the slope, while 10 against
                // 11.2 at one end keeps the original ratio.
                var definitely = (Math.Abs(platform.GetPt3D(l.StartPoint).Z - other.GetPt3D(l.StartPoint).Z) < 1);
                if (definitely)
                {
                    definitely = (Math.Abs(platform.GetPt3D(l.EndPoint).Z - other.GetPt3D(l.EndPoint).Z) < 1);
                    if (definitely)
                    {
                        // The 2 values are placeholders only; with AutoSlope.No the edge is
                        // skipped.
                        res.Add(l, new CutFillRatio(2, 2, 2, AutoSlope.No, Direction.In));
                        continue;
                    }
                }

                res.Add(l, kv.Value);
            }

            return res;
        }

        /// <summary>
        /// Works out ranges for the edge from its own height provider. It returns no planes when
        /// there are none; otherwise it computes one end-point calculation and passes it as both
        /// the end points and the bounds.
        /// </summary>
        List<CompositePlane> GeneratPlanes(LineD line,
            Dictionary<LineD, AutoSlopeLimitingInfo> edgeSlopeDesign, Dictionary<LineD, CutFillRatio> ratios,
            ICompositePlaneRangeCalculator calc, Dictionary<LineD, ILineZValueProvider> platformZValueFinder,
            Dictionary<LineD, IZValueFinder> groundZValueFinder, Dictionary<PointD, List<ConnectedLine>> pointLineMap,
            BiDictionary<int, LineD> lineIndexReference, int idx)
        {
            var generator = new CutFillCompositePlaneGenerator(edgeSlopeDesign,
                groundZValueFinder, platformZValueFinder, ratios, pointLineMap,
                lineIndexReference, Direction.In, calc)
            {
                SnapToPlatformAngleR = DefaultSnapAngleR
            };

            var endLine = new Line3D(new Point3D(line.StartPoint, platformZValueFinder[line].GetZ(0)),
                new Point3D(line.EndPoint, platformZValueFinder[line].GetZ(1)));
            // The line key here is a cast from this Line3D, and Single requires exactly one entry
            // back.
            var ranges = calc.GetRanges(new List<Line3D>(){ endLine }).Values.Single();
            if (!ranges.Any())
            {
                return new List<CompositePlane>();
            }

            var endPoints = new EndPointCalculation(ratios, pointLineMap, lineIndexReference, DefaultSnapAngleR,
                Direction.In, false);
            endPoints.Calculate(line, line.NormalVector, ratios[line], platformZValueFinder[line], idx, ranges,
                edgeSlopeDesign[line], groundZValueFinder[line]);
            return GeneratPlanes(line, edgeSlopeDesign, ratios, calc, platformZValueFinder,
                groundZValueFinder, pointLineMap, lineIndexReference, idx, endPoints, endPoints);
        }

        /// <summary>
        /// Same range check as the other overload, but the end points and the bounds may come from
        /// different calculations; a null bounds argument falls back to the end points.
        /// </summary>
        List<CompositePlane> GeneratPlanes(LineD line,
            Dictionary<LineD, AutoSlopeLimitingInfo> edgeSlopeDesign, Dictionary<LineD, CutFillRatio> ratios,
            ICompositePlaneRangeCalculator calc, Dictionary<LineD, ILineZValueProvider> platformZValueFinder,
            Dictionary<LineD, IZValueFinder> groundZValueFinder, Dictionary<PointD, List<ConnectedLine>> pointLineMap,
            BiDictionary<int, LineD> lineIndexReference, int idx, EndPointCalculation endPoints, EndPointCalculation bounds)
        {
            var generator = new CutFillCompositePlaneGenerator(edgeSlopeDesign,
                groundZValueFinder, platformZValueFinder, ratios, pointLineMap,
                lineIndexReference, Direction.In, calc)
            {
                SnapToPlatformAngleR = DefaultSnapAngleR
            };

            var endLine = new Line3D(new Point3D(line.StartPoint, platformZValueFinder[line].GetZ(0)),
                new Point3D(line.EndPoint, platformZValueFinder[line].GetZ(1)));
            var ranges = calc.GetRanges(new List<Line3D>(){ endLine }).Values.Single();
            if (!ranges.Any())
            {
                return new List<CompositePlane>();
            }

            // Only ratios, designs and providers stored under this exact line are used, so callers
            // must have rekeyed them to the line passed in.
            return generator.GenerateCompositePlane(line, line.NormalVector, ratios[line], platformZValueFinder[line], idx, ranges,
                edgeSlopeDesign[line], endPoints, bounds ?? endPoints).ToList();
        }

        /// <summary>
        /// Builds a rectangle three times the size of the projected bounding rectangle, with the
        /// same centre.
        /// </summary>
        internal static Polygon3D ExpandPlatform(Polygon3D platform)
        {
            var center = platform.Centroid();
            var rect = platform.CreateRectBoundOnProjection();
            // Each corner p becomes p + 2(p - center). Example: with the centre at (0,0), corner
            // (1,1) moves to (3,3).
            return new Polygon3D(rect.Select(p => p - (center - p) * 2).ToList());
        }

        /// <summary>
        /// Clips all planes together and groups the pieces by the edge they came from. It merges
        /// layer k of every group entry into one layer k and stores the layers per edge with a 3D
        /// base line taken from the platform heights.
        /// </summary>
        private void GenerateSlopes(Platform platform, List<CompositePlane> planes, Dictionary<PointD, List<ConnectedLine>> pointLineMap, BiDictionary<int, LineD> lineIndexReference)
        {
            var phase2 = new TriangleCollisionDomain(
                CreateConstraints(ExpandPlatform(platform.PolyBound3D()), lineIndexReference, pointLineMap), planes,
                ShouldOffset);
            var constructed = phase2.GeneratePlanes();

            var linesWithRef = new Dictionary<int, List<List<Polygon3D>>>();
            // LineIndex is the position from lineIndexReference, which maps back to the edge
            // further down.
            foreach (var comp in constructed.GroupBy(r => r.Key.LineIndex))
            {
                var angle = new List<List<Polygon3D>>();
                foreach (var el in comp.Select(g => g.Value))
                {
                    for (var index = 0; index < el.Count; index++)
                    {
                        var current = el[index];
                        // Grows the layer list so index k exists even when an earlier entry had
                        // fewer layers.
                        while (index >= angle.Count)
                        {
                            angle.Add(new List<Polygon3D>());
                        }

                        angle[index].AddRange(current);
                    }
                }

                linesWithRef.Add(comp.Key, angle);
            }

            // dictionary of planes of platform in 3d
            var resultDict = linesWithRef.ToDictionary(comp => lineIndexReference.GetByFirst(comp.Key), comp =>
            {
                // The base line runs from the edge's start to its end, with the platform's height
                // at each endpoint.
                var line = lineIndexReference.GetByFirst(comp.Key);
                var s = platform.GetZ(line.StartPoint);
                var b = platform.GetZ(line.EndPoint);
                return new SlopePerPlatformLineInfo(new Line3D(line.StartPoint.X, line.StartPoint.Y, s, line.EndPoint.X, line.EndPoint.Y, b), comp.Value);
            });
            // Add throws if this platform already has a result.
            this.Result.Add(platform, new PlatformSlopeResult(platform, resultDict));
        }

        /// <summary>
        /// Combines the boundary constraints built for the outline (with no neighbouring platforms
        /// given) with a two-sided mesh of the enlarged outline, tagged as Platform with index -1.
        /// </summary>
        private IEnumerable<GeometricObjectWithIndex> CreateConstraints(
            Polygon3D platform3DPoly, BiDictionary<int, LineD> lineIndexRef,
            Dictionary<PointD, List<ConnectedLine>> pointLineMap)
        {
            // The point-line map is flattened to plain lines per point for the constraint builder.
            var constructPlatformBoundaryConstraint = new ConstructPlatformBoundaryConstraint(BoxShapeInfo,
                lineIndexRef, new Dictionary<LineD, List<Platform>>(), pointLineMap.ToDictionary(kv => kv.Key, kv => kv.Value.Select(l => l.Line).ToList()));
            var toMeshConvertor =
                new DigitalRunePlaneToMeshConvertor(platform3DPoly.Triangulate());
            toMeshConvertor.Convert();
            // Two-sided so collisions are detected from either face of the outline mesh.
            var item2 = new GeometricObjectWithIndex(new TriangleMeshShape(toMeshConvertor.TriangleMesh)
            {
                IsTwoSided = true
            }, TriangleMeshType.Platform, -1, new List<int>());
            return constructPlatformBoundaryConstraint.ConstructConstraints().Append(item2);
        }

        /// <summary>
        /// Orders the contact points along the edge and takes the first and last as a segment. It
        /// then extends that segment so that the edge's range span maps onto it and the whole edge,
        /// t from 0 to 1, maps onto the result.
        /// </summary>
        private static LineD FindMidLine(LineD line, Dictionary<LineD, ICompositePlaneRangeCalculator> calcs, IEnumerable<Point3D> endPts)
        {
            // Ordering by position along the edge makes First and Last the outermost contacts.
            var points = endPts.OrderBy(p => line.MapPointToLinePos(p.ToPointD())).ToList();
            var ranges = calcs[line]
                .GetRanges(new() {new(new(line.StartPoint, 0), new(line.EndPoint, 0))})[
                    line];

            line.Interpolate(ranges.First().tStart);
            line.Interpolate(ranges.Last().tEnd);

            var ptsOnLine = new LineD(points.First().ToPointD(), points.Last().ToPointD());
            // Example: ranges spanning 0.2 to 0.7 (width 0.5) give p1 at -0.4 and p2 at 1 +
            // 0.3/0.5 = 1.6 along the contact segment.
            var p1 = ptsOnLine.Interpolate(-ranges.First().tStart / (ranges.Last().tEnd - ranges.First().tStart));
            var p2 = ptsOnLine.Interpolate(1 + ((1 - ranges.Last().tEnd) / (ranges.Last().tEnd - ranges.First().tStart)));
            return new LineD(p1, p2);
        }

        /// <summary>
        /// Copies the map into one with the undirected comparer, replacing the entry for the
        /// original line (in either direction) with the replacement line and the new value.
        /// </summary>
        private static Dictionary<LineD, V> Replace<V>(LineD original, LineD replacement, V newValue, IDictionary<LineD, V> data)
        {
            var res = new Dictionary<LineD, V>(LineUnDirectionEqualityComparer.Create());
            foreach (var pairs in data)
            {
                // Both orientations are tested explicitly, because the input map may use a
                // directed comparer.
                if (pairs.Key == original || pairs.Key == original.Reverse())
                {
                    res.Add(replacement, newValue);

                }
                else
                {
                    res.Add(pairs.Key, pairs.Value);
                }
            }

            return res;
        }
    }
}
