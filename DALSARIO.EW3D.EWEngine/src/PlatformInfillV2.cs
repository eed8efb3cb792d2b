/*
 * Finds closed regions formed by 3D platform outlines and optional flat boundary polygons, and
 * turns them into filled 3D polygons. Append collects outlines and snap-rounds every segment in 2D
 * at WorkingPixelSize. It then drops rounded pieces that lie inside another outline and builds a
 * graph of PointData nodes joined by LineData edges, pruning dangling edges. FormGroup walks that
 * graph to trace a cycle of edges, and CreatePolygon turns a cycle into corners whose Z comes from
 * the source lines; boundary lines carry NaN Z. PopulatePlatforms hands out each stored region
 * once, meshing it unless it is a triangle.
 */
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine
{
    public partial class PlatformInfillV2 : IPlatformInfill
    {
        /// <summary>
        /// When two sources give a Z for the same 2D point, true keeps the larger and false the
        /// smaller; PopulatePlatforms reads it directly.
        /// </summary>
        public bool TakeHighestZ { get; set; } = true;

        /// <summary>
        /// Accumulates across Append calls, and every Append reprocesses the whole list, not just
        /// the newly added outlines.
        /// </summary>
        private readonly List<Polygon3D> _inputPolies = new List<Polygon3D>();
        /// <summary>
        /// Maps each 2D region to its 3D infill; PopulatePlatforms removes an entry when it uses
        /// it, so each region is handed out once.
        /// </summary>
        private Dictionary<PolygonD, Polygon3D> _infillMap;
        /// <summary>
        /// Keyed with a comparer at DecimalPlaceLookup.RoundNumber places, so snapped endpoints
        /// that differ only beyond that precision share one node.
        /// </summary>
        private Dictionary<PointD, PointData> _pointMap;
        private ISet<LineData> _lines;

        /// <summary>
        /// Read during Append, so it must be set before Append; its segments enter the graph with
        /// NaN Z to mark them as non-platform lines.
        /// </summary>
        public IEnumerable<PolygonD> Boundaries { get; set; }
        public List<PolygonD> Infills => _infillMap.Keys.ToList();
        public double PixelSize { get; set; }
        /// <summary>
        /// For example, a PixelSize of 0.25 or 0 gives 1.0, so snap rounding never uses a grid
        /// finer than one unit.
        /// </summary>
        public double WorkingPixelSize => Math.Max(1.0, PixelSize);
        /// <summary>
        /// A corner built from a boundary line gets NaN Z, so any NaN means the region is not
        /// enclosed by platform outlines alone.
        /// </summary>
        public bool CanFormPlatform(PolygonD bounds) => _infillMap.TryGetValue(bounds, out Polygon3D infill) && !infill.Any(pt => double.IsNaN(pt.Z));

        public void Append(IEnumerable<Polygon3D> inputPlatformBoundaries)
        {
            _inputPolies.AddRange(inputPlatformBoundaries);
            FindPossibleInfills();
        }
        
        public void Append(Polygon3D inputPlatformBoundary)
        {
            Append(inputPlatformBoundary.Yield());
        }

        public List<Polygon3D> PopulatePlatforms(PolygonD boundedArea)
        {
            // A region that was never found, or was already populated, yields an empty list.
            if (!_infillMap.ContainsKey(boundedArea))
                return new List<Polygon3D>();

            var region = _infillMap[boundedArea];
            _infillMap.Remove(boundedArea);

            var generatedFills = new List<Polygon3D>();
            // Triangles are returned unchanged; any other region is meshed from its 2D outline,
            // and each mesh face is lifted back to 3D.
            if (boundedArea.PCount != 3)
            {
                var mesher = new MergePolyIntoMesh(new[] { boundedArea.ReturnCounterClockWise() });
                mesher.Compute();

                var holes = mesher.MeshNetwork.PolygonList();
                // The Z lookup uses the same rounding comparer: region points at (1.00001, 2) with
                // Z 3 and (1.00002, 2) with Z 5 share one key, which keeps 5 when TakeHighestZ is
                // set.
                var pointDict = new Dictionary<PointD, double>(new PointDEqualityComparer(DecimalPlaceLookup.RoundNumber));

                region.Aggregate(pointDict, (doubles, d) =>
                {
                    PointD ptD = (PointD)d;
                    if (!doubles.ContainsKey(ptD))
                        doubles[ptD] = d.Z;
                    else
                        doubles[ptD] = TakeHighestZ ? Math.Max(doubles[ptD], d.Z) : Math.Min(doubles[ptD], d.Z);
                    return doubles;
                });
                foreach (var hole in holes)
                {
                    // Every mesh vertex must match a region point within the rounding precision,
                    // because the dictionary indexer throws KeyNotFoundException for a missing
                    // key.
                    var newFill = new Polygon3D(hole.Select(p => new Point3D(p, pointDict[p])).ToList());
                    if (!newFill.IsDenegerated())
                        generatedFills.Add(newFill);
                }
            }
            else
            {
                generatedFills.Add(region);
            }

            return generatedFills;
        }


        
        private void FindPossibleInfills()
        {
            CreateSnapRoundedData();
            FindInfillPolygons();
        }

        private PointData GetPointData(PointD point)
        {
            if (_pointMap.TryGetValue(point, out var data))
                return data;

            data = new PointData(point);
            _pointMap.Add(point, data);
            return data;
        }

        private void CreateSnapRoundedData()
        {
            // Input polygon segments come first and boundary segments after, with the same 1e-9
            // length filter; RemoveInternalSegments indexes the rounded result in exactly this
            // order.
            var allSegmentsFor3D = _inputPolies.SelectMany(p => p.GetPolyLines())
                .Concat((Boundaries ?? Enumerable.Empty<PolygonD>()).SelectMany(p => p.GetPolyLines()).Select(l => new Line3D(new Point3D(l.StartPoint, double.NaN), new Point3D(l.EndPoint, double.NaN))))
                .Where(s => s.ConvertTo2D().Length > 1e-9)
                .ToList();

            var allSegments = allSegmentsFor3D
                .Select(s => s.ConvertTo2D())
                .ToList();

            // RemoveInternalSegments relies on the result holding one rounded point chain per
            // input segment, in input order.
            var roundedSegments = CGAPIInteropWrapper.SegmentRounding(new SnapRoundingOption(WorkingPixelSize, false, false), allSegments);

            var validSegments = RemoveInternalSegments(roundedSegments);

            CreateData(validSegments);

            RemoveInvlidData();
        }

        private void CreateData(Dictionary<Line3D, List<LineD>> validSegments)
        {
            _pointMap = new Dictionary<PointD, PointData>(new PointDEqualityComparer(DecimalPlaceLookup.RoundNumber));
            _lines = new HashSet<LineData>();

            foreach (var arg in validSegments)
            {
                foreach (var seg in arg.Value)
                {
                    var from = GetPointData(seg.StartPoint);
                    var to = GetPointData(seg.EndPoint);
                    // Looks for an edge already joining the same two nodes, which happens when
                    // snapped segments overlap.
                    var existing = from.Neighbours.FirstOrDefault(n => n.GetOtherPoint(from) == to);

                    var line = new LineData(from, to, arg.Key);

                    // An edge shared by two platform outlines is dropped from both sides, which
                    // removes interior seams. A boundary edge replaces a platform edge, and a
                    // platform edge never replaces a boundary edge.
                    if (existing != null)
                    {
                        if (existing.IsPlatformLine)
                        {
                            existing.Remove();
                            _lines.Remove(existing);
                        }
                        if (line.IsPlatformLine)
                        {
                            // The LineData constructor has already linked the new edge into both
                            // nodes, so it must be unlinked before it is skipped.
                            line.Remove();
                            continue;
                        }
                    }
                    _lines.Add(line);
                }
            }
        }

        private Dictionary<Line3D, List<LineD>> RemoveInternalSegments(List<List<PointD>> roundedSegments)
        {
            var polyTree = new QuadTree<PolygonDQuadObject>(new Tuple<double, double>(1, 1), 10);

            int index = 0;

            foreach (var poly in _inputPolies)
            {
                var nPoly = new PolygonD();
                foreach (var ln in poly.GetPolyLines().Where(s => s.ConvertTo2D().Length > 1e-9))
                {
                    var nSegments = roundedSegments[index];
                    // Skip(1) drops each chain's first point, which is the last point of the
                    // previous segment's chain, so vertices are not doubled.
                    nPoly.PointList.AddRange(nSegments.Skip(1));
                    index++;
                }
                if (nPoly.PointList.Any() && nPoly.IsValidPolygon())
                {
                    polyTree.Insert(new PolygonDQuadObject(new ImmutablePolygonD(nPoly)));
                }
            }
            var results = new Dictionary<Line3D, List<LineD>>();
            // Zip pairs segments with chains by position. A repeated Line3D key keeps only its
            // first set of pieces, although index alignment is unaffected.
            foreach (var data in _inputPolies.SelectMany(p => p.GetPolyLines()).Where(s => s.ConvertTo2D().Length > 1e-9).Zip(roundedSegments))
            {
                if (!results.ContainsKey(data.Item1))
                {
                    var list = new List<LineD>();
                    results.Add(data.Item1, list);
                    foreach (var nSeg in data.Item2.Pairwise())
                    {
                        var line = new LineD(nSeg.Item1, nSeg.Item2);
                        var testPt = line.MidPoint;
                        var offset = new PointD(.01, .01);
                        // A piece is dropped when its midpoint, tested within a 0.01 box, lies
                        // inside a rebuilt polygon that does not have that piece as one of its
                        // edges.
                        if (!polyTree.Query(new RectangleD(testPt - offset, testPt + offset))
                            .Any(p => p.Polygon.Contains(testPt) && !ContainsLine(p.Polygon, line)))
                            list.Add(line);
                    }
                }
            }
            

            foreach (var poly in Boundaries ?? Enumerable.Empty<PolygonD>())
            {
                foreach (var curBound in poly.GetPolyLines().Where(s => s.Length > 1e-9))
                {
                    // The index continues from where the platform segments ended, matching the
                    // concatenation order in CreateSnapRoundedData.
                    var nSegments = roundedSegments[index];
                    results.Add(
                        new Line3D(new Point3D(curBound.StartPoint, double.NaN), new Point3D(curBound.EndPoint, double.NaN)),
                            nSegments.Pairwise((p1, p2) => new LineD(p1, p2)).ToList());
                    index++;
                }
            }

            return results;
        }

        private static bool ContainsLine(IPolygonD poly, LineD line)
        {
            foreach (var l in poly.GetPolyLines())
            {
                // Edges match in either direction, so a piece shared with a polygon edge counts
                // regardless of how it is oriented.
                if (l == line || l.Reverse() == line)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Repeatedly strips nodes with exactly one edge until a pass removes none. A dangling
        /// chain A–B–C attached at C loses A in one pass and B in the next.
        /// </summary>
        private void RemoveInvlidData()
        {
            bool done;
            do
            {
                var removePoints = new List<PointD>();
                done = false;
                // Removals are collected first and applied after the loop, because removing
                // entries from a Dictionary during enumeration throws.
                foreach (var kvp in _pointMap)
                {
                    if (kvp.Value.Neighbours.Count == 1)
                    {
                        removePoints.Add(kvp.Key);
                        var line = kvp.Value.Neighbours.Single();
                        line.Remove();
                        _lines.Remove(line);
                        done = true;
                    }
                }
                foreach (var rmPt in removePoints)
                {
                    _pointMap.Remove(rmPt);
                }

            } while (done);
        }

        private PointD GetPointInPoly(PolygonD p)
        {
            // The centroid of the largest triangle in the triangulation always lies inside that
            // triangle, and therefore inside the polygon.
            return p.BreakIntoTriangles()
                .Select(l => new PolygonD(new[] { l[0], l[1], l[2] }))
                .MaxBy(t => t.Area)
                .Centroid;
        }

        private PointD GetPointInPoly(Polygon3D p)
        {
            return GetPointInPoly((PolygonD)p);
        }

        /// <summary>
        /// Each corner is the 2D intersection of consecutive source lines, starting with the last
        /// line paired with the first. This uses the original Line3D geometry rather than the
        /// snapped pieces.
        /// </summary>
        private static Polygon3D CreatePolygon(List<LineData> group, bool takeHighestZ)
        {
            var newPoly = new Polygon3D();
            var last = group.Last().Line;
            PointD intersectPt = default;
            double t1 = default, t2 = default;
            foreach (var data in group)
            {
                var cur = data.Line;

                // With IntersectionType.Anywhere the lines are treated as unbounded; t1 is the
                // parameter along cur and t2 the parameter along last.
                if (cur.ConvertTo2D().Intersection(IntersectionType.Anywhere, last.ConvertTo2D(), out intersectPt, out t1, out t2))
                {
                    var interpPt = intersectPt.Round(DecimalPlaceLookup.RoundNumber);
                    // A corner that rounds to the previous one is skipped, but last still advances
                    // so that the next intersection uses the current line.
                    if (newPoly.Any() && interpPt == newPoly.PtList.Last().ToPointD().Round(DecimalPlaceLookup.RoundNumber))
                    {
                        last = cur;
                        continue;
                    }


                    var zFromCur = cur.Interpolate(t1).Z;
                    var zFromLast = last.Interpolate(t2).Z;

                    // Math.Max and Math.Min return NaN if either argument is NaN, so any corner
                    // touching a boundary line gets NaN Z.
                    var interpZ = takeHighestZ ? Math.Max(zFromCur, zFromLast) : Math.Min(zFromCur, zFromLast);

                    newPoly.PtList.Add(new Point3D(intersectPt, interpZ));
                }
                else
                {
                     System.Diagnostics.Debug.Assert(false);
                }
                last = cur;
            }
            // When the walk closes on its first corner, the repeated closing point is dropped.
            if (newPoly.Any() && newPoly.Last() == newPoly.First())
            {
                newPoly.PtList.RemoveAt(newPoly.PtList.Count - 1);
            }
            return newPoly;
        }

        private static List<LineData> FormGroup(PointData start)
        {
            var group = new List<LineData>();
            var next = start;
            bool goLeft = false;
            do
            {
                LineData cur;
                if (!group.Any())
                {
                    // Starts on an unhandled platform edge when one exists, so that platform
                    // outlines drive the traversal.
                    cur = (next.Neighbours.FirstOrDefault(n => n.IsPlatformLine && !n.Handled) ?? next.Neighbours.First(n => !n.Handled));

                    // GetAngle compares the edge's stored direction with the walk direction. A
                    // result between π/2 and 3π/2 means the walk runs against the stored
                    // direction, which chooses turning by smallest angle.
                    goLeft = Math.Abs(Math.PI - GetAngle(cur.Line.ConvertTo2D(), CreateLine(cur, next))) < (Math.PI / 2);
                }
                else
                {
                    // Edges already in the group are excluded, which keeps the walk from doubling
                    // back along the edge it arrived on.
                    var filteredNeightbors = next.Neighbours.Where(n => !n.Handled && !group.Contains(n)).ToList();
                    
                    // At a dead end the open, partial group is returned instead of a closed cycle.
                    if (!filteredNeightbors.Any()) break;
                    
                    var diff = new Func<LineData, double>(n => GetAngle(CreateLine(n, next), CreateLine(group.Last(), next)));
                    
                    if (goLeft)
                    {
                        cur = filteredNeightbors.MinBy(diff);
                    }
                    else
                    {
                        cur = filteredNeightbors.MaxBy(diff);
                    }

                }
                // Only platform edges are marked handled, so a boundary edge can be shared by
                // several groups.
                if (cur.IsPlatformLine)
                    cur.Handled = true;

                group.Add(cur);
                next = cur.GetOtherPoint(next);
            } while (next != start);
            return group;
        }

        private static LineD CreateLine(LineData data, PointData from)
        {
            return new LineD(from.Point, data.GetOtherPoint(from).Point);
        }

        class LineData
        {
            public PointData From { get; }
            public PointData To { get; }
            public Line3D Line { get; }
            public bool Handled { get; set; }

            /// <summary>
            /// Boundary segments are created with NaN Z, so a NaN start Z marks a non-platform
            /// line.
            /// </summary>
            public bool IsPlatformLine => !double.IsNaN(Line.StartPoint.Z);

            public LineData(PointData from, PointData to, Line3D line)
            {
                From = from;
                To = to;
                Line = line;

                // Constructing an edge links it into both endpoints' neighbour lists, which is why
                // discarded edges must call Remove.
                From.Neighbours.Add(this);
                to.Neighbours.Add(this);
            }

            public PointData GetOtherPoint(PointData pt)
            {
                // Compares nodes by reference; any node other than From, including one that is not
                // an endpoint, returns From.
                return pt != From ? From : To;
            }

            public void Remove()
            {
                From.Neighbours.Remove(this);
                To.Neighbours.Remove(this);
            }
        }

        class PointData
        {
            public PointD Point { get; }
            public List<LineData> Neighbours { get; } = new List<LineData>();

            public PointData(PointD point)
            {
                Point = point;
            }


            public bool IsPlatformPoint => Neighbours.Any(n => n.IsPlatformLine);
            
            /// <summary>
            /// This is true when the node has no platform edges at all, since All over an empty
            /// sequence is true.
            /// </summary>
            public bool IsHandled => Neighbours.Where(n => n.IsPlatformLine).All(n => n.Handled);
        }

        private static double GetAngle(LineD one, LineD other)
        {
            // The dot product is clamped to [-1, 1] before Acos, because rounding slightly outside
            // that range would give NaN.
            double num = Math.Acos(XMath.Clamp(PointD.Dot(one.UnitVector(), other.UnitVector()), -1.0, 1.0));
            // Both lines start at the same node, so the end point gives the direction. For
            // example, with one along +x and other along −y, Acos gives π/2, and the right-side
            // test turns this into 3π/2, a full-turn angle in [0, 2π).
            return Epsilon.WithValue(0.001, () => one.IsPtOnRightSide(other.EndPoint)) ? 2 * Math.PI - num : num;
        }
    }
}
