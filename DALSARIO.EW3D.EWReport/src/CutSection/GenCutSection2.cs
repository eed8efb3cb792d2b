/*
 * Turns cut lines into cross-section profiles in one of two modes fixed by the constructor. One
 * mode compares design platforms, with their slopes and berms, against a terrain mesh; the other
 * compares a base surface against a comparison surface. Both public SectionCut overloads go
 * through SectionCut2, which removes duplicate lines and asks an intersection engine for segments
 * given as a parameter t along each line plus a Z. Those segments are laid into a SortedList of
 * Node keyed by t, gaps in either chain are filled by interpolation, and consecutive node pairs
 * are walked to emit PlatformTerrainSection objects with lines and per-segment metadata. The
 * platform quad tree and the per-platform retaining-wall flags are built on first use and kept for
 * later calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.CutSection2;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.Utilities.Extension;
using Platform = DALSARIO.EW3D.EWData.Platform;

namespace DALSARIO.EW3D.EWReport.CutSection
{
    using Direction = DALSARIO.EW3D.EWData.Direction;
    /// <summary>
    /// The constructor used decides which fields are populated: the as-built constructor sets the
    /// two meshes and boundaries, and the terrain/platform constructor sets the platform map,
    /// terrain and input platforms. Each SectionCut call then branches on SectionTargetEnum.
    /// </summary>
    public class GenCutSection2 : IGenCutSection
    {
        /// <summary>
        /// Polygons whose crossings with a cut line add extra nodes in as-built profiles. It is
        /// only read by TerrainTerrainPlot, which runs only in AsBuilt mode, so it stays null under
        /// the terrain/platform constructor without being touched.
        /// </summary>
        private readonly List<PolygonD> _boundaries;

        /// <summary>
        /// Input platforms, indexed by a platform's InputIndexReference, supply the
        /// HasRetainingStructures flags per edge. It is null in AsBuilt mode, and
        /// OnAtPlatformBoundary returns early in that case.
        /// </summary>
        private readonly Platforms _platforms;

        /// <summary>
        /// Spatial index of platform bounding rectangles. BuildPlatformTree fills it on the first
        /// terrain/platform cut and returns at once on every later call, so it always reflects the
        /// map seen at that first call.
        /// </summary>
        private QuadTree<PlatformNode> platformTree;

        /// <summary>
        /// Surface whose cut becomes the Terrain chain in AsBuilt mode.
        /// </summary>
        private readonly ElementCoordinate3D baseSurfaceMesh;

        /// <summary>
        /// Surface whose cut becomes the Platform chain in AsBuilt mode; it is drawn as the
        /// as-built line.
        /// </summary>
        private readonly ElementCoordinate3D comparisonSurfaceMesh;

        private enum SectionTarget
        {
            TerrainPlatform,
            AsBuilt
        }

        /// <summary>
        /// Fixed by the constructor; no other code assigns it.
        /// </summary>
        private SectionTarget SectionTargetEnum { get; }

        /// <summary>
        /// Settable after construction; SectionCut2 checks it for null on each terrain/platform
        /// cut, not at construction.
        /// </summary>
        public ElementCoordinate3D TerrainMesh { get; set; }

        /// <summary>
        /// Every platform returned by the quad tree must be a key here, because
        /// GetPlatformsWithSlopes indexes it directly. That holds because the tree is built from
        /// this same map.
        /// </summary>
        private Dictionary<Platform, List<SubPlatform2>> PlatformsWithSubplatforms { get; }

        /// <summary>
        /// Cache of per-edge retaining-structure flags for each main Platform, filled lazily by
        /// MapPlatformRetainingStructure. AttachWallToSlope keys it by a slope's parent and
        /// OnAtPlatformBoundary by the platform itself, so both methods share one entry per
        /// platform.
        /// </summary>
        private readonly Dictionary<IPlatform, List<bool>>
            edgeWithRetainingWalls = new();

        public GenCutSection2(ElementCoordinate3D baseSurface, ElementCoordinate3D comparisonSurface,
            List<PolygonD> boundaries = null)
        {
            baseSurfaceMesh = baseSurface;
            comparisonSurfaceMesh = comparisonSurface;

            // A null list becomes empty so the SelectMany over boundaries in TerrainTerrainPlot
            // yields no intersections rather than failing.
            _boundaries = boundaries ?? [];
            SectionTargetEnum = SectionTarget.AsBuilt;
        }

        public GenCutSection2(
            Dictionary<Platform,
                List<SubPlatform2>> platformWithSubplatforms,
            ElementCoordinate3D terrain,
            Platforms platforms)
        {
            // The map is kept as given; GetPlatformsWithSlopes later reads sub-platform lists from
            // it.
            PlatformsWithSubplatforms = platformWithSubplatforms;
            TerrainMesh = terrain;
            SectionTargetEnum = SectionTarget.TerrainPlatform;
            _platforms = platforms;
        }

        /// <summary>
        /// Maps a cut owner to its drawing category. The SubPlatformWithParent patterns are tried
        /// first, so a slope, berm drain or auxiliary sub-platform gets its own type; a main
        /// Platform becomes Platform and anything else becomes None.
        /// </summary>
        private static SegmentType GetPlatformType(IPlatform platform)
        {
            return platform switch
            {
                SubPlatformWithParent { SubPlatformType: SubPlatformType.Slope } => SegmentType.Slope,
                SubPlatformWithParent { SubPlatformType: SubPlatformType.BermDrain } => SegmentType.SmallSlope,
                SubPlatformWithParent { SubPlatformType: SubPlatformType.Auxiliary } => SegmentType.Berm,
                Platform => SegmentType.Platform,
                _ => SegmentType.None,
            };
        }

        /// <summary>
        /// Flattens everything the cut can hit into one list of owner/polygons pairs. Main
        /// platforms contribute their remaining polygons with empty or degenerate ones dropped, and
        /// a platform left with none is omitted. Each sub-platform is always added, with its
        /// outline split at self-intersections and lifted to 3D.
        /// </summary>
        private static List<KeyValuePair<IPlatform, IEnumerable<Polygon3D>>> CollectIPlatformInaList(
            Dictionary<Platform, IEnumerable<Polygon3D>> mainPlatforms, List<ISubPlatform> subPlatform2s)
        {
            List<KeyValuePair<IPlatform, IEnumerable<Polygon3D>>> res = new();
            foreach (KeyValuePair<Platform, IEnumerable<Polygon3D>> platform in mainPlatforms)
            {
                // Filters out polygons without points or that are degenerate, so later
                // NonOverlappingPolygons never receives them.
                List<Polygon3D> polys =
                    platform.Value.Where(pg => pg.PtList.Count != 0 && !pg.IsDenegerated()).ToList();
                if (polys.Any())
                    res.Add(new(platform.Key, polys));
            }

            foreach (ISubPlatform subPlatform in subPlatform2s)
            {
                // Splitting at self-intersections turns a bow-tie outline into simple pieces that
                // NonOverlappingPolygons can process.
                IEnumerable<PolygonD>
                    subPolys = PolygonSanitizer.SplitOnSelfIntersections(subPlatform.PolyBound(), true);
                ISubPlatform plane = subPlatform;
                res.Add(new(subPlatform, subPolys.Select(p => new Polygon3D(p.PointList.Select(pt =>
                {
                    // A 2D vertex that exactly equals one of the sub-platform's own 3D vertices
                    // keeps that vertex's Z. New vertices created by the split have no match and
                    // get their Z from the sub-platform's plane.
                    Point3D pt3d = subPlatform.PtList.FirstOrDefault(pt3d => pt3d.ToPointD() == pt);
                    if (pt3d == default)
                        pt3d = new(pt, plane.GetZ(pt));
                    return pt3d;
                }).ToList()))));
            }

            return res;
        }

        /// <summary>
        /// Records one terrain segment in the node list. It creates nodes at the segment's start
        /// and end t if missing, overwrites their Terrain with the interpolated XY and given Z, and
        /// links them. For example, a segment from t=0.2 to t=0.5 makes nodes 0.2 and 0.5 with
        /// 0.2.TerrainNext pointing to 0.5.
        /// </summary>
        private static void TerrainJoin(SortedList<double, Node> nodes, LineD cutLine,
            CutSectionResult.LineWithPositionZ terrainCut)
        {
            double start = terrainCut.startPos.t;
            double end = terrainCut.endPos.t;
            if (!nodes.ContainsKey(start))
                nodes.Add(start, new());
            PointD startPt = cutLine.Interpolate(start);
            nodes[start].Terrain = new(startPt.X, startPt.Y, terrainCut.startPos.z);
            if (!nodes.ContainsKey(end))
                nodes.Add(end, new());
            PointD endPt = cutLine.Interpolate(end);
            nodes[end].Terrain = new(endPt.X, endPt.Y, terrainCut.endPos.z);

            nodes[start].T = start;
            nodes[end].T = end;

            nodes[start].TerrainNext = nodes[end];
            nodes[end].TerrainPrevious = nodes[start];
        }

        /// <summary>
        /// Records one platform segment, allowing a node to hold more than one platform point at
        /// the same t. This is how a vertical step between two owners is kept. A point is appended
        /// at the start node when the node has none yet, when the owner changed from the previous
        /// segment, or when the Z differs from the node's first point by more than 1.
        /// </summary>
        private static void PlatformJoin(SortedList<double, Node> nodes, LineD cutLine,
            CutSectionResult.LineWithPositionZ currentPlatformCut,
            CutSectionResult.LineWithPositionZ? previousPlatformCut)
        {
            double start = currentPlatformCut.startPos.t;
            double end = currentPlatformCut.endPos.t;

            if (!nodes.ContainsKey(start))
                nodes.Add(start, new());
            if (!nodes.ContainsKey(end))
                nodes.Add(end, new());

            PointD startPt = cutLine.Interpolate(start);
            PointD endPt = cutLine.Interpolate(end);

            Point3D p1 = new(startPt.X, startPt.Y, currentPlatformCut.startPos.z);
            Point3D p2 = new(endPt.X, endPt.Y, currentPlatformCut.endPos.z);

            // The flag is set when the previous segment belongs to a different object (reference
            // comparison on the interface), has a different runtime type, or is a sub-platform of
            // a different SubPlatformType. In any of these cases the start node gets a second
            // point even at equal Z.
            bool flag = false;
            if (previousPlatformCut.HasValue)
            {
                IPlatform platform1 = currentPlatformCut.Platform;
                Type type1 = platform1.GetType();
                IPlatform platform2 = previousPlatformCut.Value.Platform;
                Type type2 = platform2.GetType();
                if (platform2 != platform1)
                    flag = true;
                else if (type1 != type2)
                    flag = true;
                else if (type1 == typeof(SubPlatformWithParent) && type2 == typeof(SubPlatformWithParent) &&
                         (platform1 as SubPlatformWithParent).SubPlatformType !=
                         (platform2 as SubPlatformWithParent).SubPlatformType)
                    flag = true;
            }

            // Operator precedence reads this as (empty | flag) || (not-zero && diff > 1), so
            // First() is only evaluated when the list is non-empty. Example: an existing Z of 10.0
            // and a new Z of 10.5 add nothing for the same owner, while a new Z of 12.0 adds a
            // second point.
            if ((nodes[start].Platform.Count == 0) | flag ||
                !(nodes[start].Platform.First().Z - p1.Z).IsValueZero() &&
                Math.Abs(nodes[start].Platform.First().Z - p1.Z) > 1d)
            {
                nodes[start].Platform.Add(p1);
                nodes[start].PlatformData.Add(currentPlatformCut.Platform);
            }

            // The end node uses only the Z rule, without the owner-change flag, so adjacent
            // segments of different owners meeting at the same Z share the end node's first point.
            if (nodes[end].Platform.Count == 0 || !(nodes[end].Platform.First().Z - p2.Z).IsValueZero() &&
                Math.Abs(nodes[end].Platform.First().Z - p2.Z) > 1d)
            {
                nodes[end].Platform.Add(p2);
                nodes[end].PlatformData.Add(currentPlatformCut.Platform);
            }

            nodes[start].T = start;
            nodes[end].T = end;

            // Only the platform chain is linked here; TerrainPlatformPlot later links terrain
            // across nodes that came only from platform cuts.
            nodes[start].PlatformNext = nodes[end];
            nodes[end].PlatformPrevious = nodes[start];
        }

        /// <summary>
        /// Builds the node list for the as-built mode in several passes over the same SortedList.
        /// It lays in the base cut as Terrain and the comparison cut as Platform. It interpolates
        /// each chain at nodes where only the other chain exists, then re-applies the cut
        /// endpoints, and finally inserts nodes where boundary polygons cross the line.
        /// </summary>
        private SortedList<double, Node>
            TerrainTerrainPlot(
                LineD cutLine,
                List<CutSectionResult.LineWithPositionZ> baseSurfaceCut,
                List<CutSectionResult.LineWithPositionZ> comparisonSurfaceCut)
        {
            SortedList<double, Node> nodes = new();

            // Boundary crossings are computed up front in plan view and only applied after both
            // chains are complete, so the neighbours used for their interpolation already have
            // both values.
            List<PointD> intersect = _boundaries.SelectMany(p => p.IntersectOnSegment(cutLine, Epsilon.Value)).ToList();

            foreach (CutSectionResult.LineWithPositionZ line in baseSurfaceCut)
            {
                CutSectionResult.LineWithPositionZ pzl = line;
                if (!nodes.ContainsKey(pzl.startPos.t))
                    nodes.Add(pzl.startPos.t, new());
                nodes[pzl.startPos.t].T = pzl.startPos.t;
                PointD startPt = cutLine.Interpolate(pzl.startPos.t);
                nodes[pzl.startPos.t].Terrain = new(startPt.X, startPt.Y, pzl.startPos.z);
                if (!nodes.ContainsKey(pzl.endPos.t))
                    nodes.Add(pzl.endPos.t, new());
                nodes[pzl.endPos.t].T = pzl.endPos.t;
                PointD endPt = cutLine.Interpolate(pzl.endPos.t);
                nodes[pzl.endPos.t].Terrain = new(endPt.X, endPt.Y, pzl.endPos.z);

                nodes[pzl.startPos.t].TerrainNext = nodes[pzl.endPos.t];
                nodes[pzl.endPos.t].TerrainPrevious = nodes[pzl.startPos.t];
            }

            for (int i = 0; i < comparisonSurfaceCut.Count; i++)
            {
                CutSectionResult.LineWithPositionZ line = comparisonSurfaceCut[i];
                if (!nodes.ContainsKey(line.startPos.t))
                {
                    nodes.Add(line.startPos.t, new() { Platform = new() });
                }

                nodes[line.startPos.t].T = line.startPos.t;
                PointD startPt = cutLine.Interpolate(line.startPos.t);
                // Points are appended, so a t shared by two consecutive comparison segments
                // collects two points here. The later endpoint pass resets each endpoint to a
                // single point.
                nodes[line.startPos.t].Platform.Add(new(startPt.X, startPt.Y, line.startPos.z));

                if (!nodes.ContainsKey(line.endPos.t))
                {
                    nodes.Add(line.endPos.t, new() { Platform = new() });
                }

                nodes[line.endPos.t].T = line.endPos.t;
                PointD endPt = cutLine.Interpolate(line.endPos.t);

                nodes[line.endPos.t].Platform.Add(new(endPt.X, endPt.Y, line.endPos.z));

                nodes[line.startPos.t].PlatformNext = nodes[line.endPos.t];
                nodes[line.endPos.t].PlatformPrevious = nodes[line.startPos.t];
            }


            // The t range covered by each surface cut, taken from its first start and last end.
            // Interpolation below is limited to nodes inside that range, so nodes beyond a
            // surface's extent stay without a value for it.
            double? beginTerrain = null;
            double? endTerrain = null;

            if (baseSurfaceCut.Count != 0)
            {
                beginTerrain = baseSurfaceCut[0].startPos.t;
                endTerrain = baseSurfaceCut.Last().endPos.t;
            }

            double? beginPlatform = null;
            double? endPlatform = null;

            if (comparisonSurfaceCut.Count != 0)
            {
                beginPlatform = comparisonSurfaceCut[0].startPos.t;
                endPlatform = comparisonSurfaceCut.Last().endPos.t;
            }

            Node previousTerrainNode = null;
            Node previousPlatformNode = null;

            // Stops before the last node, so the final node is never filled here.
            for (int i = 0; i < nodes.Count - 1; ++i)
            {
                Node node = nodes.ElementAt(i).Value;

                // Marks a node whose value was interpolated in this pass so it is not used as the
                // anchor for the next gap. Each gap is then measured from the last real segment
                // start.
                bool makNotTerrain = false;
                bool markNofPlatform = false;
                // A node with no terrain was created only by the comparison pass, so Platform[0]
                // exists. A node before the first real terrain node has no previous anchor and is
                // left empty.
                if (beginTerrain is not null && node.Terrain.IsEmpty && previousTerrainNode is not null)
                {
                    if (node.T >= beginTerrain && node.T <= endTerrain &&
                        previousTerrainNode.TerrainNext != null)
                    {
                        Point3D p2 = node.Platform[0];
                        // The fraction is plan distance from the anchor to this point over the
                        // anchor segment's plan length. Example: an anchor segment from x=0 to
                        // x=10 with Z 5 to 7 and a node at x=4 give t=0.4 and Z=5.8.
                        double t = ((PointD)previousTerrainNode.Terrain).Distance((PointD)p2) /
                                   ((PointD)previousTerrainNode.Terrain).Distance((PointD)previousTerrainNode.TerrainNext.Terrain);
                        Point3D interpolation = new Line3D(previousTerrainNode.Terrain,
                                previousTerrainNode.TerrainNext.Terrain)
                            .Interpolate(t);
                        node.Terrain = new(p2.X, p2.Y, interpolation.Z);
                        makNotTerrain = true;
                    }
                }

                // The mirror case: a node with terrain but no comparison point gets a Z from the
                // previous comparison segment, measured the same way at the node's terrain XY.
                if (beginPlatform is not null && node.Platform.Count == 0 && previousPlatformNode is not null && previousPlatformNode.PlatformNext != null)
                {
                    if (node.T >= beginPlatform && node.T <= endPlatform)
                    {
                        double t = ((PointD)previousPlatformNode.Platform[0]).Distance((PointD)node.Terrain) /
                                   ((PointD)previousPlatformNode.Platform[0]).Distance((PointD)previousPlatformNode.PlatformNext.Platform[0]);
                        Point3D interpolation = new Line3D(previousPlatformNode.Platform[0],
                                previousPlatformNode.PlatformNext.Platform[0])
                            .Interpolate(t);
                        node.Platform.Add(new(node.Terrain.X, node.Terrain.Y, interpolation.Z));
                        markNofPlatform = true;
                    }
                }
                if (!node.Terrain.IsEmpty && !makNotTerrain)
                    previousTerrainNode = node;
                if (node.Platform.Count != 0 && !markNofPlatform)
                    previousPlatformNode = node;
            }

            // Re-applies every cut endpoint, pairing the i-th base and i-th comparison segments.
            // Terrain is overwritten, and Platform is replaced by a new single-point list, which
            // collapses the duplicate points appended above.
            for (int i = 0; i < baseSurfaceCut.Count || i < comparisonSurfaceCut.Count; ++i)
            {
                if (i < baseSurfaceCut.Count)
                {
                    double start = baseSurfaceCut[i].startPos.t;
                    double end = baseSurfaceCut[i].endPos.t;

                    if (!nodes.ContainsKey(start))
                        nodes.Add(start, new());

                    PointD pt = cutLine.Interpolate(start);
                    nodes[start].Terrain = new(pt.X, pt.Y, baseSurfaceCut[i].startPos.z);

                    if (!nodes.ContainsKey(end))
                        nodes.Add(end, new());

                    PointD pt2 = cutLine.Interpolate(end);
                    nodes[end].Terrain = new(pt2.X, pt2.Y, baseSurfaceCut[i].endPos.z);

                    nodes[start].T = start;
                    nodes[end].T = end;

                    nodes[start].TerrainNext = nodes[end];
                    nodes[end].TerrainPrevious = nodes[start];
                }

                if (i < comparisonSurfaceCut.Count)
                {
                    double start = comparisonSurfaceCut[i].startPos.t;
                    double end = comparisonSurfaceCut[i].endPos.t;

                    if (!nodes.ContainsKey(start))
                        nodes.Add(start, new());

                    PointD pt = cutLine.Interpolate(start);
                    nodes[start].Platform = new();
                    nodes[start].Platform.Add(new(pt.X, pt.Y,
                        comparisonSurfaceCut[i].startPos.z));

                    if (!nodes.ContainsKey(end))
                        nodes.Add(end, new());

                    PointD pt2 = cutLine.Interpolate(end);
                    nodes[end].Platform = new();
                    nodes[end].Platform.Add(new(pt2.X, pt2.Y,
                        comparisonSurfaceCut[i].endPos.z));

                    nodes[start].T = start;
                    nodes[end].T = end;

                    nodes[start].PlatformNext = nodes[end];
                    nodes[end].PlatformPrevious = nodes[start];
                }
            }

            // Inserts a node where a boundary polygon crosses the cut line, skipping t values that
            // already have a node. The new node is dropped if it sorts first or last, because it
            // then lacks one of the two neighbours its values are derived from.
            for (int i = 0; i < intersect.Count; i++)
            {
                PointD p = intersect[i];
                // MapPointToLinePos returns the crossing's parameter along the cut line, in the
                // same t space as the node keys.
                double t = cutLine.MapPointToLinePos(p);
                if (!nodes.ContainsKey(t))
                {
                    nodes[t] = new();
                    Node cur = nodes[t];
                    cur.T = t;
                    int idx = nodes.IndexOfKey(t);
                    if (idx == 0 || idx == nodes.Count - 1)
                    {
                        nodes.Remove(t);
                        continue;
                    }

                    KeyValuePair<double, Node> left = nodes.ElementAt(idx - 1);
                    KeyValuePair<double, Node> right = nodes.ElementAt(idx + 1);
                    if (left.Value.Platform.Any() && right.Value.Platform.Any())
                    {
                        Line3D lrPlatformLine = new(left.Value.Platform[0], right.Value.Platform[0]);
                        Point3D dir = lrPlatformLine.Direction.Normalize();
                        // The Z added to the left Z is the plan-distance fraction of the
                        // left-right span, multiplied by the Z component of the normalised 3D
                        // direction between the neighbours.
                        double proportion = p.Distance((PointD)left.Value.Platform[0]) / ((LineD)lrPlatformLine).Length;
                        Point3D pt = new(p, left.Value.Platform[0].Z + proportion * dir.Z);
                        cur.Platform = new() { pt };
                    }

                    Line3D lrTerrainLine = new(left.Value.Terrain, right.Value.Terrain);
                    Point3D terrainDir = lrTerrainLine.Direction.Normalize();
                    double terrainProportion = p.Distance((PointD)left.Value.Terrain) / ((LineD)lrTerrainLine).Length;
                    Point3D terrainPt = new(p, left.Value.Terrain.Z + terrainProportion * terrainDir.Z);
                    cur.Terrain = terrainPt;

                    // The new node is spliced between its sorted neighbours in both chains,
                    // replacing whatever link the neighbours had to each other.
                    nodes[left.Key].PlatformNext = cur;
                    cur.PlatformPrevious = nodes[left.Key];
                    nodes[right.Key].PlatformPrevious = cur;
                    cur.PlatformNext = nodes[right.Key];
                    nodes[left.Key].TerrainNext = cur;
                    cur.TerrainPrevious = nodes[left.Key];
                    nodes[right.Key].TerrainPrevious = cur;
                    cur.TerrainNext = nodes[right.Key];
                }
            }

            return nodes;
        }

        /// <summary>
        /// Builds the node list for terrain/platform mode by interleaving the i-th terrain segment
        /// and the i-th platform segment. It then fills every missing terrain link with the sorted
        /// neighbour, so the terrain chain runs through nodes that only platform cuts created;
        /// FixMissingPlot and the section walk rely on that.
        /// </summary>
        private SortedList<double, Node>
            TerrainPlatformPlot(LineD cutLine, List<CutSectionResult.LineWithPositionZ> terrainCut,
                List<CutSectionResult.LineWithPositionZ> platformCut)
        {
            SortedList<double, Node> nodes = new();

            for (int i = 0; i < terrainCut.Count || i < platformCut.Count; ++i)
            {
                if (i < terrainCut.Count)
                {
                    TerrainJoin(nodes, cutLine, terrainCut[i]);
                }

                if (i < platformCut.Count)
                {
                    // The preceding platform segment in the list is passed so PlatformJoin can
                    // tell whether the owner changed across the shared node; the first segment has
                    // none.
                    CutSectionResult.LineWithPositionZ? prevPlatform = null;
                    if (i != 0)
                        prevPlatform = platformCut[i - 1];
                    PlatformJoin(nodes, cutLine, platformCut[i], prevPlatform);
                }
            }

            // Only nodes before the last get a TerrainNext, and TerrainPrevious is never filled
            // for index 0.
            for (int i = 0; i < nodes.Count - 1; ++i)
            {
                Node cur = nodes.ElementAt(i).Value;
                if (cur.TerrainNext == null)
                {
                    cur.TerrainNext = nodes.ElementAt(i + 1).Value;
                }

                if (i != 0)
                {
                    if (cur.TerrainPrevious == null)
                    {
                        cur.TerrainPrevious = nodes.ElementAt(i - 1).Value;
                    }
                }
            }

            return nodes;
        }

        /// <summary>
        /// Fills the gaps left by TerrainPlatformPlot in one ordered pass. A node with no terrain
        /// is given a Z from the terrain line last seen, or from the first terrain found ahead when
        /// none has been seen yet. A node lying inside a platform segment, but without its own
        /// platform point, is given an interpolated platform point, owner and links.
        /// </summary>
        private void FixMissingPlot(SortedList<double, Node> nodes)
        {
            Node previousPlatformNode = null;
            Line3D terrainLine = Line3D.Empty;
            for (int i = 0; i < nodes.Count; ++i)
            {
                Node node = nodes.ElementAt(i).Value;
                if (node.Terrain.IsEmpty)
                {
                    // Nodes without terrain were created only by PlatformJoin, so Platform[0]
                    // exists.
                    Point3D p = node.Platform[0];
                    if (!terrainLine.IsEmpty)
                    {
                        // Plan distance from the last terrain line's start over that line's plan
                        // length; t exceeds 1 when the node lies beyond the line's end.
                        double t = ((PointD)terrainLine.StartPoint).Distance((PointD)p) / ((PointD)terrainLine.StartPoint).Distance((PointD)terrainLine.EndPoint);
                        Point3D interpolation = terrainLine.Interpolate(t);

                        node.Terrain = new(p.X, p.Y, interpolation.Z);
                    }
                    else
                    {
                        // No terrain line yet, meaning the node lies before the first terrain
                        // segment. The loop follows TerrainNext to the first node that has
                        // terrain; if the chain ends first, w is null and the node keeps no
                        // terrain.
                        Point3D capturePt = Point3D.Empty;
                        Node w = node;
                        while (capturePt.IsEmpty)
                        {
                            if (w == null)
                                break;

                            capturePt = w.Terrain;
                            if (capturePt.IsEmpty)
                                w = w.TerrainNext;
                        }

                        if (w != null)
                        {
                            double t = ((PointD)node.Platform.ElementAt(0)).Distance((PointD)capturePt) /
                                       ((PointD)w.Terrain).Distance((PointD)w.TerrainNext.Terrain);
                            // The found terrain is ahead of the node, so a negative t steps
                            // backwards along that node's segment. Example: a node 2 m before w,
                            // with w's segment 10 m long in plan, gives t=0.2 and interpolates at
                            // -0.2.
                            Point3D inter = new Line3D(w.Terrain, w.TerrainNext.Terrain).Interpolate(-t);
                            
                            node.Terrain = new(node.Platform[0].X, node.Platform[0].Y, inter.Z);
                        }
                    }
                }
                else if (node.TerrainNext != null && !node.TerrainNext.Terrain.IsEmpty)
                    terrainLine = new(node.Terrain, node.TerrainNext.Terrain);

                // Leaving the current platform segment: its end node is reached, so later nodes
                // are no longer treated as inside it.
                if (previousPlatformNode != null && node == previousPlatformNode.PlatformNext) 
                    previousPlatformNode = null;
                // A node that starts a platform segment becomes the anchor. A node that has
                // neither its own platform start nor reached the anchor's end falls into the
                // branch below and is treated as lying inside the anchor's segment.
                if (node.Platform.Count != 0 && node.PlatformNext != null)
                    previousPlatformNode = node;

                else if (previousPlatformNode != null)
                {
                    // Plan-distance fraction from the anchor's first point to this node's terrain
                    // XY over the anchor segment's plan length. It is applied to the line from the
                    // anchor's last point, so the top point of a stacked node is used as the
                    // start.
                    double t = ((PointD)previousPlatformNode.Platform.ElementAt(0)).Distance((PointD)node.Terrain) /
                               ((PointD)previousPlatformNode.Platform.ElementAt(0))
                                   .Distance((PointD)previousPlatformNode.PlatformNext.Platform.ElementAt(0));

                    node.Platform.Add(new Line3D(previousPlatformNode.Platform.Last(x => true),
                            previousPlatformNode.PlatformNext.Platform.ElementAt(0))
                        .Interpolate(t));
                    // The owner is copied from the anchor's last non-null data, so the
                    // interpolated point belongs to the same platform or slope.
                    node.PlatformData.Add(previousPlatformNode.PlatformData.Last(x => x != null));
                    // i is at least 1 here, because the anchor was set on an earlier node; the new
                    // links use sorted neighbours rather than the anchor's own links.
                    node.PlatformPrevious = nodes.ElementAt(i - 1).Value;
                    if (i != nodes.Count - 1)
                        node.PlatformNext = nodes.ElementAt(i + 1).Value;
                }
            }
        }

        /// <summary>
        /// The tree is built only on the first call; later calls return at once even if given a
        /// different map. Platforms with no points are never inserted and so never found by a
        /// query.
        /// </summary>
        private void BuildPlatformTree(Dictionary<Platform, List<SubPlatform2>> platformWithSubPlatforms)
        {
            if (platformTree is not null)
                return;

            platformTree = new(new(10, 10), 10, true);

            if (platformWithSubPlatforms is not null)
            {
                foreach (KeyValuePair<Platform, List<SubPlatform2>> platformWithSubPlatform in
                         platformWithSubPlatforms)
                    if (platformWithSubPlatform.Key.PtList.Any())
                    {
                        // Each node's rectangle covers the platform and all its sub-platforms; see
                        // PlatformNode.
                        platformTree.Insert(
                            new(platformWithSubPlatform.Key,
                                platformWithSubPlatform.Value));
                    }
            }
        }

        /// <summary>
        /// Collects every platform whose bounding rectangle a cut line touches, as candidates for
        /// the exact intersection. The HashSet keeps a platform hit by several lines only once. A
        /// line whose query throws contributes nothing instead of stopping the whole cut.
        /// </summary>
        private IEnumerable<Platform> GetIntersectingPlatforms(IEnumerable<LineD> lines)
        {
            HashSet<Platform> platforms = [];
            foreach (LineD line in lines)
            {
                try
                {
                    platforms.AddRange(platformTree.Query(line).Select(o => o.Platform));
                }
                catch (Exception)
                {
                    // ignored 
                }
            }

            return platforms;
        }

        /// <summary>
        /// Prepares the polygons that the zone intersection engine cuts against. It computes what
        /// remains of each candidate platform after its sub-platforms, adds the sub-platforms
        /// themselves, and makes the whole set non-overlapping. Each resulting piece is lifted back
        /// to 3D on its owner's plane. Any exception makes it return null, which SectionCut2 treats
        /// as a request to retry.
        /// </summary>
        private Dictionary<IPlatform, IEnumerable<Polygon3D>> GetPlatformsWithSlopes(
            IEnumerable<Platform> platforms)
        {
            Dictionary<Platform, List<SubPlatform2>> platformWithSubplatformDic =
                platforms.ToDictionary(platform => platform,
                    platform => PlatformsWithSubplatforms[platform]);

            ComputeRemainingPlatform2<SubPlatform2> computeRemainingPlatform2 =
                new(platformWithSubplatformDic);

            List<KeyValuePair<IPlatform, IEnumerable<Polygon3D>>> remainingPlatforms =
                CollectIPlatformInaList(computeRemainingPlatform2.Compute(),
                    platformWithSubplatformDic.SelectMany(kv =>
                        kv.Value.Select(p => new SubPlatformWithParent(p, kv.Key))).ToList<ISubPlatform>());

            // Assigns each polygon a running number in flattening order, so number k maps to its
            // owner. Example: platform A with two polygons and slope B with one give 0 and 1 for A
            // and 2 for B. The keys that Generate returns are looked up in this numbering, so
            // sourceList must keep the same order.
            Dictionary<int, KeyValuePair<IPlatform, IEnumerable<Polygon3D>>> labels = new();
            int count = 0;
            foreach (KeyValuePair<IPlatform, IEnumerable<Polygon3D>> kvp in remainingPlatforms)
            {
                for (int i = 0; i < kvp.Value.Count(); ++i)
                {
                    labels.Add(count++, kvp);
                }
            }

            List<PolygonD> sourceList = remainingPlatforms.SelectMany(p => p.Value)
                .Select(p => (PolygonD)p).ToList();
            try
            {
                NonOverlappingPolygons nop = new(sourceList);
                Dictionary<IPlatform, IEnumerable<Polygon3D>> res = new();
                foreach (KeyValuePair<int, IEnumerable<PolygonD>> kv in nop.Generate())
                {
                    IPlatform platform = labels[kv.Key].Key;
                    // Z values for the non-overlapping pieces come from the owner's first polygon
                    // via GetPoint3D, so every piece of one owner lies on that polygon's plane.
                    Polygon3D plane = labels[kv.Key].Value.First();
                    IEnumerable<Polygon3D> pls =
                        kv.Value.Select(p => new Polygon3D(p.PointList.Select(pt => plane.GetPoint3D(pt)).ToList()));
                    // Pieces of one owner, possibly from several source polygons, are concatenated
                    // into a single entry.
                    if (res.ContainsKey(platform))
                    {
                        res[platform] = res[platform].Concat(pls).ToArray();
                    }
                    else
                    {
                        res.Add(platform, pls.ToArray());
                    }
                }

                return res;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Produces the raw intersection results for distinct cut lines. Duplicate lines are
        /// removed first, so the result holds at most one entry per line.
        /// </summary>
        private List<CutSectionResult> SectionCut2(List<LineD> cutLinesInput)
        {
            List<LineD> cutLines = cutLinesInput.Distinct().ToList();

            switch (SectionTargetEnum)
            {
                case SectionTarget.TerrainPlatform:

                    // The tree is built before the terrain null check, so it persists even when
                    // this call then throws.
                    BuildPlatformTree(PlatformsWithSubplatforms);

                    if (TerrainMesh is null)
                        throw new ArgumentNullException(nameof(TerrainMesh), "Terrain mesh is null");

                    IEnumerable<Platform> possiblyIntersectingPlatforms = GetIntersectingPlatforms(cutLines);
                    Dictionary<IPlatform, IEnumerable<Polygon3D>> remainPlatforms = null;

                    // A null result is retried. With guard checked after each call,
                    // GetPlatformsWithSlopes runs at most 11 times before an empty map is used,
                    // and then only the terrain is cut.
                    int guard = 0;
                    int maxTries = 10;
                    while (remainPlatforms == null)
                    {
                        remainPlatforms = GetPlatformsWithSlopes(possiblyIntersectingPlatforms);
                        guard++;
                        if (guard > maxTries)
                        {
                            remainPlatforms = new();
                            break;
                        }
                    }

                    // The engine receives the terrain mesh and the non-overlapping owner polygons;
                    // its results carry the owning IPlatform on each platform segment.
                    ComputeZoneIntersection zoneIntersection =
                        new(TerrainMesh,
                            remainPlatforms);

                    List<CutSectionResult> res = zoneIntersection.ComputeIntersection(cutLines);

                    return res;
                case SectionTarget.AsBuilt:
                    // As-built mode needs no tree or platform preparation; both meshes go straight
                    // to the terrain-versus-terrain engine.
                    ComputeTerrainTerrainIntersection c2 = new(baseSurfaceMesh, comparisonSurfaceMesh);

                    return c2.ComputeIntersection(cutLines);
            }

            return new();
        }

        /// <summary>
        /// Entry point for cut sections that may be chained through Prev and Next. In
        /// terrain/platform mode a chain's results are merged into one result along a single
        /// combined line before sections are generated, so that line becomes the dictionary key. In
        /// AsBuilt mode each line is processed on its own.
        /// </summary>
        public Dictionary<LineD, List<PlatformTerrainSection>> SectionCut(List<DALSARIO.EW3D.Data.CutSection> cutLines)
        {
            List<CutSectionResult> r = SectionCut2(cutLines.Select(t => t.Line).ToList());

            switch (SectionTargetEnum)
            {
                case SectionTarget.AsBuilt:
                    return GenerateTerrainSectionCut(r);
                case SectionTarget.TerrainPlatform:
                    List<CutSectionResult> r2 = MergeCutSectionResult(cutLines, r)
                        .Select(cs => cs.Result).ToList();

                    return GenerateSectionCut(r2);
            }

            throw new InvalidOperationException("Unknown section target");
        }

        /// <summary>
        /// Returns the raw engine results together with the generated sections; no chain merging
        /// happens in this overload.
        /// </summary>
        public CutSectionFullResult SectionCut(List<LineD> cutLinesInput)
        {
            List<CutSectionResult> r = SectionCut2(cutLinesInput);

            switch (SectionTargetEnum)
            {
                case SectionTarget.AsBuilt:
                    return new(r, GenerateTerrainSectionCut(r));
                case SectionTarget.TerrainPlatform:
                    return new(r, GenerateSectionCut(r));
            }

            throw new InvalidOperationException("Unknown section target");
        }

        /// <summary>
        /// Quad tree entry for one main platform. Its rectangle encloses the platform outline and
        /// all its sub-platform outlines, so a cut line that crosses only a slope still returns the
        /// parent platform.
        /// </summary>
        private class PlatformNode : QuadObject
        {
            private readonly DALSARIO.Geometry.RectangleD boundary;

            public PlatformNode(Platform platform, IEnumerable<ISubPlatform> subPlatforms)
            {
                Platform = platform;
                boundary = new PolygonD(platform.PolyBound().Concat(subPlatforms.SelectMany(p => p.PolyBound()))
                    .ToList()).RectBound();
            }

            public Platform Platform { get; }

            protected override RectangleD GetBoundary()
            {
                return boundary;
            }
        }

        /// <summary>
        /// Pairs the original cut lines of a chain, in Prev-to-Next order, with the single result
        /// built for them; an unchained line gives a set of one.
        /// </summary>
        public class CutLineSet
        {
            public CutLineSet(LineD cutLine, CutSectionResult result)
                : this(new List<LineD> { cutLine }, result)
            {
            }

            public CutLineSet(IEnumerable<LineD> cutLines, CutSectionResult result)
            {
                CutLines = cutLines;
                Result = result;
            }

            public IEnumerable<LineD> CutLines { get; }

            public CutSectionResult Result { get; }
        }

        /// <summary>
        /// Joins two consecutive results into one along a line that starts at the left line's start
        /// and runs in the left line's direction for the sum of both lengths. The right line is
        /// therefore taken as continuing the left one. Every t is rescaled into the merged line.
        /// Example: lengths 30 and 20 give 50, so left t=0.5 maps to 15/50=0.3 and right t=0.5 maps
        /// to (10+30)/50=0.8.
        /// </summary>
        private static CutSectionResult MergeCutSectionResult(CutSectionResult resultLeft,
            CutSectionResult resultRight)
        {
            double totalLength = resultLeft.CutLine.Length + resultRight.CutLine.Length;
            PointD dir = resultLeft.CutLine.Direction.Normalized();
            LineD mergedCutLine = new(resultLeft.CutLine.StartPoint,
                resultLeft.CutLine.StartPoint + totalLength * dir);

            List<CutSectionResult.LineWithPositionZ> mergedPlatformLevel = new(
                resultLeft.PlatformLevel.Concat(resultRight.PlatformLevel));
            List<CutSectionResult.LineWithPositionZ> mergedTerrainLevel = new(
                resultLeft.TerrainLevel.Concat(resultRight.TerrainLevel));

            for (int i = 0; i < mergedPlatformLevel.Count; ++i)
            {
                // Entries before the left count come from the left result; the right ones are
                // shifted by the left length before division.
                bool isLeft = i < resultLeft.PlatformLevel.Count;
                LineD line = isLeft ? resultLeft.CutLine : resultRight.CutLine;
                CutSectionResult.LineWithPositionZ toInterpolate = mergedPlatformLevel[i];
                double s = line.Length * toInterpolate.startPos.t;
                double e = line.Length * toInterpolate.endPos.t;
                double ns = isLeft ? s / mergedCutLine.Length : (s + resultLeft.CutLine.Length) / mergedCutLine.Length;
                double ne = isLeft ? e / mergedCutLine.Length : (e + resultLeft.CutLine.Length) / mergedCutLine.Length;

                mergedPlatformLevel[i] = new(new(ns, toInterpolate.startPos.z),
                    new(ne, toInterpolate.endPos.z), toInterpolate.Platform);
            }

            for (int i = 0; i < mergedTerrainLevel.Count; ++i)
            {
                bool isLeft = i < resultLeft.TerrainLevel.Count;
                LineD line = isLeft ? resultLeft.CutLine : resultRight.CutLine;
                CutSectionResult.LineWithPositionZ toInterpolate = mergedTerrainLevel[i];
                double s = line.Length * toInterpolate.startPos.t;
                double e = line.Length * toInterpolate.endPos.t;
                double ns = isLeft ? s / mergedCutLine.Length : (s + resultLeft.CutLine.Length) / mergedCutLine.Length;
                double ne = isLeft ? e / mergedCutLine.Length : (e + resultLeft.CutLine.Length) / mergedCutLine.Length;

                mergedTerrainLevel[i] = new(new(ns, toInterpolate.startPos.z),
                    new(ne, toInterpolate.endPos.z), toInterpolate.Platform);
            }

            return new()
            {
                CutLine = mergedCutLine,
                PlatformLevel = mergedPlatformLevel,
                TerrainLevel = mergedTerrainLevel
            };
        }

        /// <summary>
        /// Groups results by cut-section chain. For each result it walks Prev to the head of the
        /// chain and then folds the results of every member along Next into one merged result.
        /// Members are removed from the lookup afterwards, so later results from the same chain are
        /// skipped. Results whose line has no cut section are dropped, and every member of a chain
        /// must have a result, because the lookup uses the dictionary indexer.
        /// </summary>
        private static IEnumerable<CutLineSet> MergeCutSectionResult(List<DALSARIO.EW3D.Data.CutSection> cutSections,
            List<CutSectionResult> cutSectionResults)
        {
            // DistinctBy keeps the first cut section or result per line, so duplicate keys cannot
            // make ToDictionary throw.
            Dictionary<LineD, DALSARIO.EW3D.Data.CutSection> cutSectionsDict2 =
                cutSections.DistinctBy(s => s.Line).ToDictionary(k => k.Line, v => v);
            Dictionary<LineD, CutSectionResult> resultsDict = cutSectionResults.DistinctBy(s => s.CutLine)
                .ToDictionary(k => k.CutLine, v => v);

            List<CutLineSet> cutLineSets = new();
            foreach (CutSectionResult result in cutSectionResults)
            {
                if (cutSectionsDict2.ContainsKey(result.CutLine))
                {
                    var cutSection = cutSectionsDict2[result.CutLine];
                    // A cut section with no neighbours keeps its own result unchanged.
                    if (cutSection.Prev == null && cutSection.Next == null)
                    {
                        cutLineSets.Add(new(result.CutLine, result));
                        cutSectionsDict2.Remove(result.CutLine);
                        continue;
                    }

                    while (cutSection.Prev != null)
                    {
                        cutSection = cutSection.Prev;
                    }

                    List<LineD> mergedCutLines = new();
                    CutSectionResult mergedCutSectionResult = resultsDict[cutSection.Line];
                    mergedCutLines.Add(cutSection.Line);

                    while (cutSection.Next != null)
                    {
                        CutSectionResult otherResult = resultsDict[cutSection.Next.Line];
                        mergedCutSectionResult = MergeCutSectionResult(mergedCutSectionResult, otherResult);
                        mergedCutLines.Add(cutSection.Next.Line);
                        cutSection = cutSection.Next;
                    }

                    cutLineSets.Add(new(mergedCutLines, mergedCutSectionResult));

                    foreach (LineD line in mergedCutLines)
                    {
                        cutSectionsDict2.Remove(line);
                    }
                }
            }

            return cutLineSets;
        }

        /// <summary>
        /// Builds one PlatformTerrainSection per cut line for AsBuilt mode. For each consecutive
        /// node pair it adds one terrain line and one as-built line, so both lists have one entry
        /// per gap between nodes. A missing side reuses the other side's line. PlatformLineSegment
        /// gets 1 where both nodes have comparison points and -1 elsewhere, and MetaData key 0
        /// records where each surface starts and ends.
        /// </summary>
        private Dictionary<LineD, List<PlatformTerrainSection>> GenerateTerrainSectionCut(
            List<CutSectionResult> cutSectionResult)
        {
            Dictionary<LineD, List<PlatformTerrainSection>>
                cutSectionToPlatformTerrainSectionDictionary =
                    new();

            for (int cutSectionIndex = 0; cutSectionIndex < cutSectionResult.Count; ++cutSectionIndex)
            {
                CutSectionResult cutSection = cutSectionResult[cutSectionIndex];
                LineD cutLine = cutSection.CutLine;
                List<PlatformTerrainSection> sectionsPerCutLine = new();
                PlatformTerrainSection platformAndTerrainSection = new();

                SortedList<double, Node> nodes =
                    TerrainTerrainPlot(cutSection.CutLine, cutSection.TerrainLevel,
                        cutSection.PlatformLevel);

                PlatformSegmentInfo platformSIforBoundaries = new();
                for (int nodeIndex = 1; nodeIndex < nodes.Count; ++nodeIndex)
                {
                    Node cur = nodes.ElementAt(nodeIndex).Value;
                    Node prev = nodes.ElementAt(nodeIndex - 1).Value;
                    Line3D currentTerrainLine = Line3D.Empty;
                    Line3D currentAsBuiltLine = Line3D.Empty;

                    if (cutSection.TerrainLevel.Count != 0)
                    {
                        // Node keys are the same t values as the cut endpoints, so this test is an
                        // exact match of the first start or last end.
                        if (Math.Abs(prev.T - cutSection.TerrainLevel[0].startPos.t) < double.Epsilon)
                        {
                            platformSIforBoundaries.TerrainStart = prev.Terrain;
                        }

                        if (Math.Abs(cur.T - cutSection.TerrainLevel.Last().endPos.t) < double.Epsilon)
                        {
                            platformSIforBoundaries.TerrainEnd = cur.Terrain;
                        }
                    }

                    if (cutSection.PlatformLevel.Count != 0)
                    {
                        if (Math.Abs(prev.T - cutSection.PlatformLevel[0].startPos.t) < double.Epsilon &&
                            prev.Platform.Count != 0)
                        {
                            platformSIforBoundaries.PlatformStart = prev.Platform[0];
                        }

                        if (Math.Abs(cur.T - cutSection.PlatformLevel.Last().endPos.t) < double.Epsilon &&
                            cur.Platform.Count != 0)
                        {
                            platformSIforBoundaries.PlatformEnd = cur.Platform[0];
                        }
                    }

                    if (!prev.Terrain.IsEmpty && !cur.Terrain.IsEmpty)
                    {
                        currentTerrainLine = new(prev.Terrain, cur.Terrain);
                    }

                    if (prev.Platform.Count != 0 && cur.Platform.Count != 0)
                    {
                        currentAsBuiltLine = new(prev.Platform[0], cur.Platform[0]);
                        // Adds 1 where both nodes carry a comparison point; the else branch adds
                        // -1.
                        platformAndTerrainSection.PlatformLineSegment.Add(1);
                    }
                    else
                    {
                        platformAndTerrainSection.PlatformLineSegment.Add(-1);
                    }

                    // When only one surface exists across a gap, the same line is stored for both,
                    // keeping the two lists the same length.
                    if (currentTerrainLine.IsEmpty)
                    {
                        currentTerrainLine = currentAsBuiltLine;
                    }

                    if (currentAsBuiltLine.IsEmpty)
                    {
                        currentAsBuiltLine = currentTerrainLine;
                    }

                    platformAndTerrainSection.TerrainLines.Add(currentTerrainLine);
                    platformAndTerrainSection.PlatformLines.Add(currentAsBuiltLine);
                }

                platformAndTerrainSection.MetaData[0] = platformSIforBoundaries;

                sectionsPerCutLine.Add(platformAndTerrainSection);

                cutSectionToPlatformTerrainSectionDictionary.Add(cutLine, sectionsPerCutLine);
            }

            return cutSectionToPlatformTerrainSectionDictionary;
        }

        /// <summary>
        /// Transfers retaining-structure flags from the input platform's edges to the analysed
        /// platform's edges. Each input point is snapped to its nearest analysed vertex; a later
        /// input point wins when two snap to the same vertex. The loop then walks the analysed
        /// vertices cyclically from the first mapped one. Unmapped vertices take the previous input
        /// index, and each vertex gets that input edge's flag. Example: with mapping
        /// [-1,0,-1,1,-1], vertices 1 and 2 get edge 0, and vertices 3, 4 and 0 get edge 1.
        /// </summary>
        private static List<bool> MapPlatformRetainingStructure(DALSARIO.EW3D.Data.Platform inputPlatform, Platform analyzedPlatform)
        {
            PolygonD polyBound = analyzedPlatform.PolyBound();
            List<int> mapping = Enumerable.Repeat(-1, polyBound.PCount).ToList();
            for (int i = 0; i < inputPlatform.Points2D.Count; i++)
            {
                int idx = i;
                var distances = polyBound.PointList.Select((p, i) => new { Distance = inputPlatform.Points2D[idx].Distance(p), Index = i });
                var minDistance = distances.First();
                foreach (var distance in distances)
                {
                    if (distance.Distance < minDistance.Distance)
                    {
                        minDistance = distance;
                    }
                }
                mapping[minDistance.Index] = i;
            }

            // At least one input point is required, so that a mapped vertex exists to start from.
            int index = mapping.FindIndex(p => p != -1);

            int val = mapping[index];
            int keepRunning = 0;
            List<bool> retVal = Enumerable.Repeat(false, analyzedPlatform.PtList.Count).ToList();
            do
            {
                if (mapping[index] == -1)
                {
                    mapping[index] = val;
                } 
                else
                {
                    val = mapping[index];
                }
                // The flag stored at vertex i is used by callers as the flag of edge i of the
                // outline from GetPolyLines.
                retVal[index] = inputPlatform.HasRetainingStructures[val];
                index = (index + 1) % polyBound.PCount;
                keepRunning++;
            } while (keepRunning != polyBound.PCount);

            return retVal;
        }
        /// <summary>
        /// Sets the start or end retaining-wall flag of a slope segment from the parent platform
        /// edge that the slope hangs on. Slopes without a slope direction, and parents with no
        /// retaining structure on any edge, are left untouched.
        /// </summary>
        private void AttachWallToSlope(PointD cutPoint, SubPlatformWithParent subPlatform, PlatformSegmentInfo segmentInfo, IPlatform prevPlatform, IPlatform nextPlatform)
        {
            if (subPlatform.CutFillOption.SlopeDirection == Direction.None)
                return;
            Platform plt = subPlatform.Parent;
            if (!edgeWithRetainingWalls.ContainsKey(plt))
            {
                edgeWithRetainingWalls[plt] = MapPlatformRetainingStructure(_platforms[plt.InputIndexReference], plt);
            }
            List<bool> retainingStructures = edgeWithRetainingWalls[plt];

            if (!retainingStructures.Any(t => t))
                return;

            PolygonD pltPoly = plt.PolyBound();
            // The slope edge is reversed for a counterclockwise parent outline, so the normal used
            // below points in the orientation the probes expect.
            Line3D realSlopeLine = pltPoly.Direction == PolyDirection.CounterClockwise ? subPlatform.PlatformEdge.Reverse() : subPlatform.PlatformEdge;
            LineD lineToCheckIntersection = realSlopeLine.ConvertTo2D();
            // Two probes run 100 units from the slope edge's midpoint along each side of its
            // normal. The first parent edge either probe crosses is taken as the edge the slope
            // belongs to.
            LineD bufferLeft = new(lineToCheckIntersection.MidPoint, lineToCheckIntersection.MidPoint + lineToCheckIntersection.NormalVector * 100);
            LineD bufferRight = new(lineToCheckIntersection.MidPoint, lineToCheckIntersection.MidPoint + lineToCheckIntersection.NormalVector * -100);
            int idx = pltPoly.GetPolyLines().FindIndex(p => bufferLeft.IsIntersectOnLine(p) || bufferRight.IsIntersectOnLine(p));

            // The flag is only applied when the neighbouring owner across the cut point is not a
            // main platform; otherwise that platform's own boundary handling decides the wall.
            bool neighborHasPlatform = prevPlatform is Platform;
            bool neighborHasPlatform2 = nextPlatform is Platform;
            // A cut point equal to the segment's PlatformStart updates the start flag; any other
            // point updates the end flag.
            if (cutPoint == (PointD)segmentInfo.PlatformStart)
            {
                // The slope is the beginning of the slopes
                if (!neighborHasPlatform)
                {
                    segmentInfo.StartHasRetainingWall = retainingStructures[idx];
                }
            }
            else
            {
                if (!neighborHasPlatform2)
                {
                    segmentInfo.EndHasRetainingWall = retainingStructures[idx];
                }
            }
        }

        /// <summary>
        /// Sets a segment's start or end retaining-wall flag where the cut crosses a platform
        /// outline. For a main platform, the first outline edge containing the cut point within
        /// 0.001 decides the flag. A sub-platform is handed to AttachWallToSlope. Nothing happens
        /// in AsBuilt mode.
        /// </summary>
        private void OnAtPlatformBoundary(PointD cutPoint, IPlatform platformData,
            PlatformSegmentInfo segmentInfo, IPlatform prevPlatform, IPlatform nextPlatform)
        {
            if (_platforms is null)
                return;

            if (platformData is Platform p)
            {
                // A cut point has the possiblity of being located in two platforms.
                List<LineD> polyLines = p.PolyBound().GetPolyLines();
                DALSARIO.EW3D.Data.Platform input = _platforms[p.InputIndexReference];

                // Platforms with no retaining structure anywhere skip the edge mapping and the
                // cache.
                if (input.HasRetainingStructures.Any(p => p))
                {
                    List<bool> retainingStructures = null;
                    if (edgeWithRetainingWalls.ContainsKey(platformData))
                    {
                        retainingStructures = edgeWithRetainingWalls[platformData];
                    }

                    if (retainingStructures is null)
                    {
                        retainingStructures = MapPlatformRetainingStructure(input, p);
                        edgeWithRetainingWalls[platformData] = retainingStructures;
                    }

                    for (int i = 0; i < polyLines.Count; ++i)
                    {
                        if (polyLines[i].IsPointOnLine(cutPoint, 0.001))
                        {
                            // Same start/end rule as in AttachWallToSlope: only a point equal to
                            // PlatformStart counts as the start.
                            if (cutPoint == (PointD)segmentInfo.PlatformStart)
                            {
                                segmentInfo.StartHasRetainingWall = retainingStructures[i];
                            }
                            else
                            {
                                segmentInfo.EndHasRetainingWall = retainingStructures[i];
                            }

                            break;
                        }
                    }
                }

                return;
            }

            if (platformData is SubPlatformWithParent subPlatform)
            {
                AttachWallToSlope(cutPoint, subPlatform, segmentInfo, prevPlatform, nextPlatform);
            }
        }


        /// <summary>
        /// Walks the repaired node list of one cut line and emits one or more
        /// PlatformTerrainSection objects. Every node pair adds one terrain line, and either a
        /// platform line tagged with its metadata index or the terrain line again tagged -1. A
        /// platform boundary with lines already collected closes the current section and opens a
        /// new one. MetaData key -1 covers terrain-only stretches, and higher keys each cover a run
        /// of platform lines with one direction and one segment type.
        /// </summary>
        private List<PlatformTerrainSection> GenerateSectionInformation(CutSectionResult cutResult)
        {
            CutSectionResult cutSection = cutResult;
            LineD cutLine = cutSection.CutLine;
            List<PlatformTerrainSection> sectionsPerCutLine = new();
            PlatformTerrainSection platformAndTerrainSection = new();

            SortedList<double, Node> nodes =
                TerrainPlatformPlot(cutSection.CutLine, cutSection.TerrainLevel,
                    cutSection.PlatformLevel);

            FixMissingPlot(nodes);

            Point3D currentDirectionVector = Point3D.Empty;

            // The index is not reset when a new section is opened, so metadata keys keep
            // increasing across all sections of one cut line.
            int metaDataIndex = -1;
            // Sometimes the platform is disconnected because slope needs to be its own platform
            for (int i = 0; i < nodes.Count - 1; ++i)
            {
                // prev is only taken from index 2 on, so for the first two nodes prevPlatform is
                // null.
                Node prev = i > 1 ? nodes.ElementAt(i - 1).Value : null;
                Node cur = nodes.ElementAt(i).Value;
                Node next = nodes.ElementAt(i + 1).Value;
                IPlatform prevPlatform = prev?.PlatformData.Any() == true ?
                    prev.PlatformData.Last() : null;
                // A node holding two owners is a step between them; its second owner is the next
                // one. Otherwise the next node's first owner is used.
                IPlatform nextPlatform = cur.PlatformData.Count == 2 ? cur.PlatformData[1] :
                    next.PlatformData.Any() ? next.PlatformData.First() : null;
                Line3D terrainLine = new(cur.Terrain, next.Terrain);

                bool retained = false;
                if (cur.Platform.Count != 0)
                {
                    Point3D possiblePlatformLine = Point3D.Empty;

                    // Check Off Platform
                    if (cur.PlatformBoundary() && platformAndTerrainSection.TerrainLines.Count != 0)
                    {
                        if (platformAndTerrainSection.MetaData.ContainsKey(metaDataIndex))
                        {
                            platformAndTerrainSection.MetaData[metaDataIndex].PlatformEnd = cur.Platform.First();
                            platformAndTerrainSection.MetaData[metaDataIndex].TerrainEnd = cur.Terrain;
                        }

                        // If the difference is just in the subslope position and both of the same type, do not disconnect
                        // This is a fix to the bug that comes with cutting off at the slope anchor point
                        if (!(cur.PlatformData.Count == 2 && cur.PlatformData[0].GetType() == typeof(SubPlatformWithParent) && cur.PlatformData[1].GetType() == typeof(SubPlatformWithParent) && ((SubPlatformWithParent)cur.PlatformData[0]).Parent == ((SubPlatformWithParent)cur.PlatformData[1]).Parent) || GetPlatformType(cur.PlatformData[0]) == SegmentType.Platform)
                        {
                            if (platformAndTerrainSection.MetaData.ContainsKey(metaDataIndex))
                            {
                                // The boundary is recorded on the metadata of the run just ended,
                                // before the section is replaced.
                                OnAtPlatformBoundary(cutLine.Interpolate(cur.T), cur.PlatformData[0], platformAndTerrainSection.MetaData[metaDataIndex], prevPlatform, nextPlatform);
                            }

                            sectionsPerCutLine.Add(platformAndTerrainSection);

                            // Reset
                            platformAndTerrainSection = new();
                        }
                    }

                    // A platform line is drawn only when the current node links to the next one in
                    // the platform chain and that node has a point.
                    if (cur.PlatformNext != null && next.Platform.Count != 0)
                    {
                        possiblePlatformLine = next.Platform.First();
                    }

                    if (!possiblePlatformLine.IsEmpty)
                    {
                        // The line starts at the node's last platform point, so after a vertical
                        // step it leaves from the upper owner's level.
                        Line3D potential = new(cur.Platform.Last(), possiblePlatformLine);

                        Point3D drct = potential.UnitVector();
                        IPlatform platformData = cur.PlatformData.Last(platform => platform is not null);
                        SegmentType currentSectionType = GetPlatformType(platformData);

                        // Unit vectors are compared exactly, so any change in gradient, like any
                        // change in segment type, closes the current metadata run and starts the
                        // next index. Collinear consecutive lines of the same type share one
                        // entry.
                        if (drct != currentDirectionVector ||
                            (platformAndTerrainSection.MetaData.ContainsKey(metaDataIndex) &&
                             platformAndTerrainSection.MetaData[metaDataIndex].Type != currentSectionType))
                        {
                            if (platformAndTerrainSection.MetaData.ContainsKey(metaDataIndex))
                            {
                                platformAndTerrainSection.MetaData[metaDataIndex].PlatformEnd = cur.Platform.First();
                                platformAndTerrainSection.MetaData[metaDataIndex].TerrainEnd = terrainLine.StartPoint;
                            }

                            ++metaDataIndex;
                            currentDirectionVector = drct;
                        }

                        if (!platformAndTerrainSection.MetaData.ContainsKey(metaDataIndex))
                        {
                            // Sub-platform runs record their parent platform as ParentPlatform; a
                            // main platform records itself.
                            IPlatform inner = platformData;
                            if (platformData is SubPlatformWithParent subPlatform)
                            {
                                inner = subPlatform.Parent;
                            }
                            platformAndTerrainSection.MetaData[metaDataIndex] = new()
                            {
                                PlatformStart = potential.StartPoint,
                                TerrainStart = terrainLine.StartPoint,
                                PlatformData = platformData,
                                ParentPlatform = inner,
                            };

                            // A new run may begin at a platform outline, so the start
                            // retaining-wall flag is resolved as soon as the entry is created.
                            OnAtPlatformBoundary(cutLine.Interpolate(cur.T), platformData, platformAndTerrainSection.MetaData[metaDataIndex], prevPlatform, nextPlatform);
                        }

                        PlatformSegmentInfo segmentInfo = platformAndTerrainSection.MetaData[metaDataIndex];
                        segmentInfo.Type = currentSectionType;
                        // Start values stay as set when the run began, while end values move
                        // forward with every line added to the run.
                        segmentInfo.PlatformEnd = potential.EndPoint;
                        segmentInfo.TerrainEnd = terrainLine.EndPoint;

                        // Overwritten on each platform line, so the section carries the name of
                        // the last owner drawn in it.
                        platformAndTerrainSection.PlatformName = cur.PlatformData.Last().Name;

                        platformAndTerrainSection.PlatformLines.Add(potential);
                        platformAndTerrainSection.PlatformLineSegment.Add(metaDataIndex);

                        retained = true;
                    }
                }
                platformAndTerrainSection.TerrainLines.Add(terrainLine);
                // With no platform here, the terrain line is also stored as the platform line so
                // both lists stay the same length.
                if (!retained)
                {
                    if (!platformAndTerrainSection.MetaData.ContainsKey(-1))
                    {
                        platformAndTerrainSection.MetaData[-1] = new()
                        {
                            PlatformStart = terrainLine.StartPoint,
                            TerrainStart = terrainLine.StartPoint,
                            Type = SegmentType.Terrain,
                        };
                    }

                    platformAndTerrainSection.MetaData[-1].TerrainEnd = terrainLine.EndPoint;
                    platformAndTerrainSection.MetaData[-1].PlatformEnd = terrainLine.EndPoint;
                    platformAndTerrainSection.PlatformLines.Add(terrainLine);
                    platformAndTerrainSection.PlatformLineSegment.Add(-1);
                }
            }

            sectionsPerCutLine.Add(platformAndTerrainSection);

            AddStartEndNode(sectionsPerCutLine, cutLine);

            return sectionsPerCutLine;
        }

        /// <summary>
        /// Records the cut line's own endpoints when the drawn lines do not reach them, so the
        /// profile can be extended to the full cut. The start is checked on the first section and
        /// the end on the last section. When the first section has no platform lines, both
        /// endpoints are set.
        /// </summary>
        private void AddStartEndNode(List<PlatformTerrainSection> sections, LineD line)
        {
            if (!sections.First().PlatformLines.Any() || sections.First().FirstPlatformLine.StartPoint.ToPointD() != line.StartPoint)
            {
                sections.First().FirstLinePoint = line.StartPoint;
            }
            if (!sections.First().PlatformLines.Any() || sections.Last().LastPlatformLine.EndPoint.ToPointD() != line.EndPoint)
            {
                sections.Last().LastLinePoint = line.EndPoint;
            }
        }

        /// <summary>
        /// Builds the sections for every result. A result whose processing throws gets an empty
        /// list instead of aborting the rest. Dictionary.Add throws on a repeated cut line, so
        /// results are expected to have distinct lines.
        /// </summary>
        private Dictionary<LineD, List<PlatformTerrainSection>>
            GenerateSectionCut(List<CutSectionResult> cutSectionResult)
        {
            Dictionary<LineD, List<PlatformTerrainSection>>
                cutSectionToPlatformTerrainSectionDictionary =
                    new();

            foreach (CutSectionResult cutResult in cutSectionResult)
            {
                // Sometimes the sample party will crash because of partially overlapping polygons
                // Hence a try catch is needed
                List<PlatformTerrainSection> sectionsPerCutLine;

                try
                {
                    sectionsPerCutLine = GenerateSectionInformation(cutResult);
                }
                catch (Exception)
                {
                    sectionsPerCutLine = new();
                }

                cutSectionToPlatformTerrainSectionDictionary.Add(cutResult.CutLine, sectionsPerCutLine);
            }

            return cutSectionToPlatformTerrainSectionDictionary;
        }
    }
}
