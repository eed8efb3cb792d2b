/*
 * Finds the gaps left between 3D platform outlines and turns a chosen gap into height-bearing
 * platform polygons. Platforms are snap-rounded to a grid of WorkingPixelSize, unioned in 2D, and
 * the holes of the union, plus regions enclosed by the optional Boundaries, become candidate
 * infills. Each platform's edges also go into a quadtree, with the platform's height plane and the
 * set of platform indices that share the edge. PopulatePlatforms matches each side of a chosen
 * infill to nearby stored edges, rebuilds its corners with Z taken from those planes, and
 * triangulates the result. SnapRound sets SnappedBoundaries, and FindPossibleInfill reads it, so
 * SnapRound must run first, as Find and both Append overloads do.
 */
using DALSARIO.Geometry;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine
{
    /// <summary>
    /// Candidate infills and union outlines accumulate across calls and are emptied only by Clear;
    /// PopulatePlatforms also removes the infill it consumes.
    /// </summary>
    public class PlatformInfill : IPlatformInfill
    {
        /// <summary>
        /// PixelSize must be set before Clear, because Clear builds the edge quadtree with cells
        /// sized from WorkingPixelSize.
        /// </summary>
        public PlatformInfill()
        {
            PixelSize = 50;
            Clear();
        }

        /// <summary>
        /// The boundaries go into the list first and are then indexed by their list position, so
        /// the polygon indices in the edge tree match PlatformBoundaries.
        /// </summary>
        public PlatformInfill(IEnumerable<Polygon3D> platformBoundaries) : this()
        {
            var enumerable = platformBoundaries.ToList();
            this.platformBoundaries.AddRange(enumerable);
            BuildPolygonTree(enumerable);
        }

        public bool TakeHighestZ { get; set; } = true;

        /// <summary>
        /// Optional constraint polygons passed to snap rounding; when any survive snapping, holes
        /// outside all of them are not offered as infills.
        /// </summary>
        public IEnumerable<PolygonD> Boundaries { get; set; } = new List<PolygonD>();

        public List<PolygonD> Infills { get => possibleInfills; }
        public List<Polygon3D> PlatformBoundaries { get => platformBoundaries; }

        public double PixelSize { get; set; }
        /// <summary>
        /// Clamps the grid size to at least 1, so a PixelSize of 0.2 is used as 1.
        /// </summary>
        public double WorkingPixelSize => Math.Max(1, PixelSize);


        /// <summary>
        /// Snap-rounds every stored platform and records the holes in their union; the edge tree is
        /// already filled by the constructor or Append.
        /// </summary>
        public void Find()
        {
            List<PolygonD> snappedPolies = SnapRound(platformBoundaries);

            FindPossibleInfill(snappedPolies);
        }

        /// <summary>
        /// Only the new platform is snapped, yet the union in FindPossibleInfill also takes the
        /// outlines kept from earlier calls, so it is still joined with the platforms added before.
        /// </summary>
        public void Append(Polygon3D platformBoundary)
        {
            List<PolygonD> snappedPolies = SnapRound(new[] { platformBoundary });

            platformBoundaries.Add(platformBoundary);

            // The index is the platform's position in PlatformBoundaries, as in the batch overload
            // and BuildPolygonTree.
            PointData pointData = GetPointData(platformBoundary, platformBoundaries.Count - 1);
            InsertIntoEdgeTree(platformBoundary, pointData);

            FindPossibleInfill(snappedPolies);
        }

        public void Append(IEnumerable<Polygon3D> inputPlatformBoundaries)
        {
            var polyMeshes = inputPlatformBoundaries.ToList();

            List<PolygonD> snappedPolies = SnapRound(polyMeshes);

            platformBoundaries.AddRange(polyMeshes);

            // Example: with 3 platforms stored and 2 appended, Count is 5, so the new ones get
            // indices 5 - 2 + 0 = 3 and 4.
            for (var i = 0; i < polyMeshes.Count; i++)
            {
                // The index is the platform's position in PlatformBoundaries, so a batch does not
                // reuse indices already taken by earlier platforms.
                PointData data = GetPointData(polyMeshes[i], platformBoundaries.Count - polyMeshes.Count + i);
                InsertIntoEdgeTree(polyMeshes[i], data);
            }

            FindPossibleInfill(snappedPolies);
        }

        public bool IsInInfill(PointD point)
        {
            return possibleInfills.Any(p => p.Contains(point));
        }

        public bool IsInInfill(PointD point, out PolygonD infill)
        {
            infill = possibleInfills.FirstOrDefault(p => p.Contains(point));

            return infill != null;
        }

        /// <summary>
        /// True only when both endpoints of reference are strictly closer than tolerance to the
        /// test segment, so a short test edge touching the middle of a long reference does not
        /// count.
        /// </summary>
        public static bool IsNear(LineD reference, LineD test, double tolerance)
        {
            var startDist = Math.Abs(test.DistToLineSegment(reference.StartPoint));
            var endDist = Math.Abs(test.DistToLineSegment(reference.EndPoint));

            return startDist < tolerance && endDist < tolerance;
        }

        /// <summary>
        /// Closest distance between two segments by clamped parametric minimisation. u and v run
        /// along each segment and w joins their start points.
        /// </summary>
        public static double SegmentsDistance(LineD edge1, LineD edge2)
        {
            var u = edge1.EndPoint - edge1.StartPoint;
            var v = edge2.EndPoint - edge2.StartPoint;
            var w = edge1.StartPoint - edge2.StartPoint;

            // a and c are squared lengths and D = ac - b² is never negative; s is the fraction
            // along edge1 and t along edge2, each kept as a numerator over a denominator (sN/sc,
            // tN/tc) so clamping can swap either part.
            var a = PointD.Dot(u, u);
            var b = PointD.Dot(u, v);
            var c = PointD.Dot(v, v);
            var d = PointD.Dot(u, w);
            var e = PointD.Dot(v, w);

            var D = a * c - b * b;
            double sN, sc = D;
            double tN, tc = D;

            // Near-parallel segments leave s undetermined, so s is fixed at 0 and t is solved
            // against edge1's start.
            if (D < Epsilon.Value)
            {
                sN = 0.0;
                sc = 1.0;
                tN = e;
                tc = c;

            }
            else
            {
                // Unclamped minimum of the two infinite lines, before being limited to the
                // segments.
                sN = b * e - c * d;
                tN = a * e - b * d;

                // When s leaves [0,1], s is pinned to an end and t is recomputed as the projection
                // of that end onto edge2.
                if (sN < 0.0)
                {
                    sN = 0.0;
                    tN = e;
                    tc = c;

                }
                else if (sN > sc)
                {
                    sN = sc;
                    tN = e + b;
                    tc = c;

                }

            }

            // After t is clamped to an end of edge2, s is recomputed as that end's projection onto
            // edge1 and clamped again.
            if (tN < 0.0)
            {
                tN = 0.0;

                if (-d < 0.0)
                {
                    sN = 0.0;
                }
                else if (-d > a)
                {
                    sN = sc;
                }
                else
                {
                    sN = -d;
                    sc = a;
                }
            }
            else if (tN > tc)
            {
                tN = tc;

                if (-d + b < 0.0)
                {
                    sN = 0;
                }
                else if (-d + b > a)
                {
                    sN = sc;
                }
                else
                {
                    sN = -d + b;
                    sc = a;
                }
            }

            var sc1 = Math.Abs(sN) < Epsilon.Value ? 0.0 : sN / sc;
            var tc1 = Math.Abs(tN) < Epsilon.Value ? 0.0 : tN / tc;

            // Example: edge1 (0,0)-(2,0) and edge2 (1,1)-(1,3) give a=4, b=0, c=4, d=-2, e=-2; tN
            // comes out -8, is clamped to 0, so s = 2/4; dP = (-1,-1) + 0.5·(2,0) = (0,-1),
            // distance 1.
            var dP = w + sc1 * u - tc1 * v;

            return dP.Norm();
        }

        /// <summary>
        /// Plain 2D tolerance match, used to locate a vertex already recorded in addedVert.
        /// </summary>
        bool Equally2D(Point3D point1, PointD point2)
        {
            return Math.Abs(point1.X - point2.X) < Epsilon.Value && Math.Abs(point1.Y - point2.Y) < Epsilon.Value;
        }

        bool IsIntersect(LineD line1, LineD line2, out PointD intersectionPoint)
        {
            //	Check if none of the lines are of length 0
            intersectionPoint = new PointD();

            var line1V = line1.EndPoint - line1.StartPoint;
            var line2V = line2.EndPoint - line2.StartPoint;

            // A zero cross product of the directions means parallel or zero-length lines, which
            // have no single crossing point.
            if (-line2V.X * line1V.Y + line1V.X * line2V.Y == 0.0)
            {
                return false;
            }

            //	Lines are not parallel
            var s = (-line1V.Y * (line1.StartPoint.X - line2.StartPoint.X) +
                         line1V.X * (line1.StartPoint.Y - line2.StartPoint.Y)) /
                        (-line2V.X * line1V.Y + line1V.X * line2V.Y);
            var t = (line2V.X * (line1.StartPoint.Y - line2.StartPoint.Y) -
                         line2V.Y * (line1.StartPoint.X - line2.StartPoint.X)) /
                        (-line2V.X * line1V.Y + line1V.X * line2V.Y);

            // s is the parameter along line2 and t along line1; both in [0,1] means the crossing
            // lies on both segments, so the point is built from line1 using t.
            if (s >= 0 && s <= 1 && t >= 0 && t <= 1)
            {
                //	Collision detected
                intersectionPoint = new PointD(line1.StartPoint.X + t * line1V.X, line1.StartPoint.Y + t * line1V.Y);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds a 2D infill as a 3D polygon: each infill side is matched to stored platform
        /// edges, corners come from where the matches for neighbouring sides meet, and Z comes from
        /// the owning platforms' planes, taking the higher one where two meet.
        /// </summary>
        private Polygon3D SnapToInputShape(PolygonD boundedArea)
        {
            var polyLines = boundedArea.GetPolyLines();

            var result = polyLines.Select(e =>
            {
                var expandedBoundary = LineDQuadObject.QueryBoundary(e, WorkingPixelSize);
                // The search box is widened by one more working pixel so that platform edges moved
                // by snapping are still found.
                var queryBox = new RectangleD(expandedBoundary.Left - WorkingPixelSize,
                    expandedBoundary.Bottom - WorkingPixelSize,
                    expandedBoundary.Width + WorkingPixelSize,
                    expandedBoundary.Height + WorkingPixelSize);
                var collidedEdges = edgeTree.Query(queryBox);
                return collidedEdges;
            }).ToList();

            var edgeSelected = new List<List<Tuple<PointData, LineD, double>>>();
            for (var i = 0; i < polyLines.Count; i++)
            {
                var currentEdge = polyLines[i];
                var collidedEdges = result[i];

                var orderedEdge = collidedEdges
                    .Select((p, idx) => new {Index = idx, Data = p.Data, Distance = SegmentsDistance(currentEdge, p.Edge)})
                    .OrderBy(p => p.Distance);

                // Every infill side needs at least one stored edge in its box; with none, First
                // throws.
                double minimumDistance = orderedEdge.First().Distance;
                // Keeps edges that touch the side, or that lie within one pixel of the nearest
                // match with both side endpoints within a pixel of them, and only edges owned by
                // one platform, because an edge shared by two platforms is a seam and not a border
                // of the gap.
                var edgeResult = orderedEdge.Where(p =>
                    (p.Distance == 0 || (p.Distance < minimumDistance + WorkingPixelSize &&
                     IsNear(currentEdge, collidedEdges[p.Index].Edge, WorkingPixelSize))) &&
                    ((PointData) p.Data).PolygonIndex.Count == 1);
                edgeSelected.Add(new List<Tuple<PointData, LineD, double>>(
                    edgeResult.Select(p => new Tuple<PointData, LineD, double>((PointData) p.Data,
                        collidedEdges[p.Index].Edge, p.Distance))));
            }

            var verts = new List<Point3D>();
            // The tolerant comparer stops a corner reached from both neighbouring sides from being
            // added twice.
            var addedVert = new HashSet<PointD>(new PointDEqualityComparer(5));

            for (var i = 0; i < edgeSelected.Count; i++)
            {
                var edge = polyLines[i];
                for (var j = 0; j < edgeSelected[i].Count; j++)
                {
                    var data = edgeSelected[i][j];
                    var selectedPointData = data.Item1;
                    var selectedEdge = data.Item2;

                    var numLine = edgeSelected.Count;
                    // Indices wrap around the closed outline: with 4 sides, side 0's previous is
                    // (4 + 0 - 1) % 4 = 3.
                    var previousLine = edgeSelected[(numLine + i - 1) % numLine];
                    var afterLine = edgeSelected[(i + 1) % numLine];

                    var intersectStartPoint = PointD.Empty;

                    // The corner is the first match of the previous side that ends on this edge or
                    // crosses it; without one, the edge's own start point is used, but only when
                    // it lies within a pixel of the infill side's start.
                    var prevLine = previousLine.FirstOrDefault(p =>
                    {
                        if (selectedEdge.IsPointOnLine(p.Item2.StartPoint, Epsilon.Value))
                        {
                            intersectStartPoint = p.Item2.StartPoint;
                            return true;
                        }

                        if (selectedEdge.IsPointOnLine(p.Item2.EndPoint, Epsilon.Value))
                        {
                            intersectStartPoint = p.Item2.EndPoint;
                            return true;
                        }

                        return selectedEdge.IsIntersectOnLine(p.Item2, out intersectStartPoint);
                    });

                    if (prevLine != null)
                    {
                        var otherZ = prevLine.Item1.Plane.GetZ(intersectStartPoint);
                        var z = selectedPointData.Plane.GetZ(intersectStartPoint);
                        var finalZ = Math.Max(otherZ, z);

                        if (!addedVert.Contains(intersectStartPoint))
                        {
                            verts.Add(new Point3D(intersectStartPoint, finalZ));
                            addedVert.Add(intersectStartPoint);
                        }
                        else
                        {
                            // A corner met again keeps the larger Z, so shared corners sit on the
                            // higher platform.
                            var pointIndex = verts.FindIndex(p => Equally2D(p, intersectStartPoint));
                            if (verts[pointIndex].Z < finalZ)
                                verts[pointIndex] = new Point3D(intersectStartPoint, finalZ);
                        }
                    }
                    else if (edge.StartPoint.Distance(selectedEdge.StartPoint) < WorkingPixelSize &&
                             !addedVert.Contains(selectedEdge.StartPoint))
                    {
                        verts.Add(new Point3D(selectedEdge.StartPoint, selectedPointData.Plane.GetZ(selectedEdge.StartPoint)));
                        addedVert.Add(selectedEdge.StartPoint);
                    }

                    // The same search is repeated toward the next side to find the corner at this
                    // edge's end.
                    var intersectEndPoint = PointD.Empty;

                    var nextLine = afterLine.FirstOrDefault(p =>
                    {
                        if (selectedEdge.IsPointOnLine(p.Item2.StartPoint, Epsilon.Value))
                        {
                            intersectEndPoint = p.Item2.StartPoint;
                            return true;
                        }

                        if (selectedEdge.IsPointOnLine(p.Item2.EndPoint, Epsilon.Value))
                        {
                            intersectEndPoint = p.Item2.EndPoint;
                            return true;
                        }

                        return selectedEdge.IsIntersectOnLine(p.Item2, out intersectEndPoint);
                    });

                    if (nextLine != null)
                    {
                        var otherZ = nextLine.Item1.Plane.GetZ(intersectEndPoint);
                        var z = selectedPointData.Plane.GetZ(intersectEndPoint);
                        var finalZ = Math.Max(otherZ, z);

                        if (!addedVert.Contains(intersectEndPoint))
                        {
                            verts.Add(new Point3D(intersectEndPoint, finalZ));
                            addedVert.Add(intersectEndPoint);
                        }
                        else
                        {
                            var pointIndex = verts.FindIndex(p => Equally2D(p, intersectEndPoint));
                            if (verts[pointIndex].Z < finalZ)
                                verts[pointIndex] = new Point3D(intersectEndPoint, finalZ);
                        }
                    }
                    else if (edge.EndPoint.Distance(selectedEdge.EndPoint) < WorkingPixelSize &&
                             !addedVert.Contains(selectedEdge.EndPoint))
                    {
                        verts.Add(new Point3D(selectedEdge.EndPoint, selectedPointData.Plane.GetZ(selectedEdge.EndPoint)));
                        addedVert.Add(selectedEdge.EndPoint);
                    }
                }
            }

            verts = verts.Distinct(new Point3DEqualityComparer(5)).ToList();

            // Drops vertices where the outline doubles back on itself before heights are
            // corrected.
            var keepFlags = SanityCheck(verts);

            var newVertsSanityCheck = verts.Where((p, idx) => keepFlags[idx]).ToList();
            // Each surviving vertex is raised to the highest plane among stored edges that pass
            // through it, searched in a fixed 10-unit box.
            for (var i = 0; i < newVertsSanityCheck.Count; i++)
            {
                var point2D = (PointD) newVertsSanityCheck[i];
                var queryBoundary = new RectangleD(point2D.X - 5, point2D.Y + 5, 10, 10);
                var result2 = edgeTree.Query(queryBoundary).Where(p => p.Edge.IsPtWithinLine(point2D));
                var quadObjects = result2 as LineDQuadObject[] ?? result2.ToArray();
                if (!quadObjects.Any()) continue;

                var suggestedHeight = quadObjects.Max(p => ((PointData)p.Data).Plane.GetZ(point2D));
                if(newVertsSanityCheck[i].Z < suggestedHeight)
                    newVertsSanityCheck[i] = new Point3D(point2D, suggestedHeight);
            }

            return new Polygon3D(newVertsSanityCheck);
        }

        /// <summary>
        /// Returns one flag per point; a point is cleared when the segment reaching it overlaps the
        /// segment before it, so with (0,0), (10,0), (5,0) the second segment runs back along the
        /// first and (5,0) is dropped.
        /// </summary>
        private BitArray SanityCheck(List<Point3D> points)
        {
            var keepFlags = new BitArray(points.Count, true);

            // Walks forward, wrapping, from current to the first point still kept, so cleared
            // points are skipped when the next triple is formed.
            var nextValid = new Func<int, BitArray, int>((int current, BitArray bits) =>
            {
                var iter = current % bits.Count;
                while (!bits[iter])
                {
                    iter = (iter + 1) % bits.Count;
                }

                return iter;
            });

            for (int i = 0; i < points.Count - 1; i++)
            {
                var fromPointIdx = nextValid(i, keepFlags);
                var toPointIdx = nextValid(fromPointIdx + 1, keepFlags);
                var nextPointIdx = nextValid(toPointIdx + 1, keepFlags);

                var fromPoint = points[fromPointIdx];
                var toPoint = points[toPointIdx];
                var nextPoint = points[nextPointIdx];

                var line1 = new LineD(fromPoint.X, fromPoint.Y, toPoint.X, toPoint.Y);
                var line2 = new LineD(toPoint.X, toPoint.Y, nextPoint.X, nextPoint.Y);

                // The third point of the triple is cleared, not the middle one.
                if (line1.IsLineOverlap(line2))
                {
                    keepFlags[nextPointIdx] = false;
                }
            }

            return keepFlags;
        }

        /// <summary>
        /// True when snapping to the stored edges gives one corner for each vertex of bounds.
        /// </summary>
        public bool CanFormPlatform(PolygonD bounds)
        {
            var platform = SnapToInputShape(bounds);

            return platform.PtList.Count == bounds.PCount;
        }

        /// <summary>
        /// Triangles are returned directly; larger outlines are meshed in 2D and each piece is
        /// lifted back to 3D.
        /// </summary>
        public List<Polygon3D> GetPlatforms(PolygonD boundedArea)
        {
            var poly = SnapToInputShape(boundedArea);

            PolygonD currentPoly = (PolygonD)poly;

            var resultPolygons = new List<Polygon3D>();

            if (currentPoly.PCount != 3)
            {
                var mesh = new MergePolyIntoMesh(new []{currentPoly.ReturnCounterClockWise()});
                mesh.Compute();

                var polies = mesh.MeshNetwork.PolygonList();
                var pointDict = new Dictionary<PointD, double>();
                // The map from 2D point to Z lets mesh vertices get back their heights; every mesh
                // vertex must equal a snapped vertex exactly or the lookup throws.
                poly.Aggregate(pointDict, (doubles, d) =>
                {
                    doubles[(PointD) d] = d.Z;
                    return doubles;
                });
                foreach (var p in polies)
                {
                    // Degenerate pieces of the mesh are left out of the result.
                    var polygon = new Polygon3D(p.Select(pt => new Point3D(pt, pointDict[pt])).ToList());
                    if(!polygon.IsDenegerated())
                        resultPolygons.Add(polygon);
                }
            }
            else
            {
                resultPolygons.Add(poly);
            }

            return resultPolygons;

        }

        /// <summary>
        /// Snaps the platforms and the Boundaries together to the WorkingPixelSize grid, sanitizes
        /// the snapped platforms with an epsilon of 1, and drops polygons with fewer than 3 points.
        /// </summary>
        public List<PolygonD> SnapRound(IEnumerable<Polygon3D> polygons)
        {
            var snap = new SnappingConstructionBase(polygons.Select(p => (PolygonD)p).ToList(),
                Boundaries.ToList(),
                new List<List<PointD>>(), new SortedDictionary<int, List<PolygonD>>());

            snap.PerformSnapRounding(WorkingPixelSize);

            List<PolygonD> polies = new List<PolygonD>();

            var intermediarySanitizedPolies = Epsilon.WithValue(1,
                () => snap.SnappedPlatforms.SelectMany(p => PolygonSanitizer.Sanitize(p)).ToList());

            foreach (var poly in intermediarySanitizedPolies)
            {
                if (poly.PCount < 3)
                    continue;

                polies.Add(poly);
            }

            var bounds = new List<PolygonD>();
            foreach (var poly in snap.SnappedBoundaries)
            {
                if (poly.PCount < 3)
                    continue;

                bounds.Add(poly);
            }

            // Stored for FindPossibleInfill, which depends on this call having run first.
            SnappedBoundaries = bounds;

            return polies;
        }

        /// <summary>
        /// Points with Z at double.MaxValue, double.MinValue, infinity or NaN are excluded from the
        /// plane fit; with one valid point or none the plane is null.
        /// </summary>
        PointData GetPointData(Polygon3D poly, int index)
        {
            Plane3D plane = null;
            var validPoints = poly.Where(p =>
                    Math.Abs(p.Z - double.MaxValue) > double.Epsilon
                    && Math.Abs(p.Z - double.MinValue) > double.Epsilon
                    && !double.IsInfinity(p.Z)
                    )
                .ToList();

            if (validPoints.Count == poly.PtList.Count)
            {
                plane = poly.Plane();
            }
            else if (validPoints.Count > 1)
            {
                plane = new Polygon3D(validPoints).Plane();
            }

            return new PointData
            {
                Plane = plane,
                PolygonIndex = new HashSet<int>
                {
                    index
                }
            };
        }

        /// <summary>
        /// An edge matches itself and its reverse, so neighbouring platforms that trace a shared
        /// side in opposite directions find the same stored edge.
        /// </summary>
        bool EqualEdge(LineD e1, LineD e2)
        {
            return (e1 == e2) | ((e1.StartPoint == e2.EndPoint) && (e1.EndPoint == e2.StartPoint));
        }

        /// <summary>
        /// Edges are taken from the counter-clockwise form, and each distinct edge is stored once,
        /// holding every platform index that uses it.
        /// </summary>
        private void InsertIntoEdgeTree(Polygon3D polygon, PointData data)
        {
            ((PolygonD) polygon).ReturnCounterClockWise()
                .GetPolyLines().ForEach(e =>
                {
                    var polyEdge = e;
                    var storedEdge = edgeTree.Query(LineDQuadObject.QueryBoundary(polyEdge, WorkingPixelSize))
                        .FirstOrDefault(p => EqualEdge(p.Edge, polyEdge));

                    if (storedEdge == null)
                    {
                        // A new edge gets its own copy of the index set, so later unions do not
                        // change the caller's PointData.
                        storedEdge = new LineDQuadObject(polyEdge)
                        {
                            Data = new PointData
                            {
                                Plane = data.Plane,
                                PolygonIndex = new HashSet<int>(data.PolygonIndex)
                            }
                        };

                        edgeTree.Insert(storedEdge);
                        return;
                    }

                    var pointDataStored = storedEdge.Data as PointData;
                    // A second owner makes the index count exceed 1, which removes the edge from
                    // infill matching.
                    pointDataStored.PolygonIndex.UnionWith(data.PolygonIndex);

                    // Without a plane on both sides, the stored plane is kept as it is.
                    if (pointDataStored.Plane == null || data.Plane == null)
                    {
                        return;
                    }

                    // startStoredZ and endStoredZ hold the incoming plane's heights; if it is
                    // higher at either end, it replaces the stored plane, e.g. stored 10 and 10
                    // against incoming 12 and 8 swaps planes.
                    var startStoredZ = data.Plane.GetZ(e.StartPoint);
                    var endStoredZ = data.Plane.GetZ(e.EndPoint);
                    var startZ = pointDataStored.Plane.GetZ(e.StartPoint);
                    var endZ = pointDataStored.Plane.GetZ(e.EndPoint);

                    var isHigher = startStoredZ > startZ || endStoredZ > endZ;
                    if (isHigher)
                    {
                        pointDataStored.Plane = data.Plane;
                    }
                });
        }

        /// <summary>
        /// Index i is the platform's position in the list.
        /// </summary>
        private void BuildPolygonTree(IEnumerable<Polygon3D> platformPolygons)
        {
            var polygons = platformPolygons.ToList();

            for (int i = 0; i < polygons.Count; i++)
            {
                var data = GetPointData(polygons[i], i);
                InsertIntoEdgeTree(polygons[i], data);
            }
        }

        /// <summary>
        /// The union's holes are the candidate infills, and its outer shells go to outlines so
        /// later calls build on them.
        /// </summary>
        private void FindPossibleInfill(IEnumerable<PolygonD> polygons)
        {
            var platform2D = polygons.Select(p => p.ReturnCounterClockWise()).ToList();

            if (outlines.Count > 0)
            {
                platform2D.AddRange(outlines);
            }

            var intermediarySanitizeCutters = Epsilon.WithValue(1,
                () => platform2D.SelectMany(p => PolygonSanitizer.Sanitize(p)).ToList());

            var result = CGAPIInteropWrapper.PolygonUnion(intermediarySanitizeCutters);
            foreach (var poly in result)
            {
                foreach (var interior in poly.Interiors)
                {
                    // With boundaries present, a hole counts only if some boundary contains it.
                    if(SnappedBoundaries.Any() && !SnappedBoundaries.Any(b => b.Contains(interior)))
                        continue;

                    possibleInfills.Add(interior);
                }

                outlines.Add(poly.Exterior);
            }

            if (SnappedBoundaries.Any())
            {
                // Unioning platforms with boundaries adds gaps closed off partly by a boundary.
                var intersectResult = CGAPIInteropWrapper.PolygonUnion(
                    intermediarySanitizeCutters.Concat(SnappedBoundaries).ToList());

                possibleInfills.AddRange(intersectResult.SelectMany(i => i.Interiors));
            }

            if (SnappedBoundaries.Any())
            {
                foreach (var boundary in SnappedBoundaries)
                {
                    // Boundaries that pass no IsPolygonInside test against any platform are
                    // skipped.
                    if(!intermediarySanitizeCutters.Any(p => p.IsPolygonInside(boundary)))
                        continue;

                    var allPolies =
                        intermediarySanitizeCutters.Append(boundary).ToList();
                    var faces = CGAPIInteropWrapper.GetFaces(allPolies);

                    var filteredFaces = new List<FaceInfo2>();
                    foreach (var face in faces)
                    {
                        // FaceIndexInfo keys are one-based into allPolies, hence Key - 1.
                        var polyContainments =
                            face.FaceIndexInfo.Where(i => allPolies[i.Key - 1].IsPolygonInside(face.Poly))
                                .ToList();
                        // A face is kept only if it lies inside at most one input polygon and its
                        // InputIndex equals the platform count.
                        if (polyContainments.Count > 1 || face.InputIndex != intermediarySanitizeCutters.Count)
                        {
                            continue;
                        }

                        filteredFaces.Add(face);
                    }

                    foreach (var poly in filteredFaces.Select(g => g.Poly))
                    {
                        // Faces covered by a platform are not gaps.
                        if (intermediarySanitizeCutters.Any(o => o.IsPolygonInside(poly))) continue;

                        possibleInfills.Add(poly);
                    }
                }
            }
        }

        /// <summary>
        /// Null until SnapRound first runs.
        /// </summary>
        IEnumerable<PolygonD> SnappedBoundaries { get; set; }

        public List<Polygon3D> PopulatePlatforms(PolygonD boundedArea)
        {
            List<Polygon3D> polys = null;
            // Only a registered infill is filled, and it is removed first, so the same area yields
            // platforms once.
            if (possibleInfills.Contains(boundedArea))
            {
                possibleInfills.Remove(boundedArea);
                polys = GetPlatforms(boundedArea);
            }

            return polys ?? new List<Polygon3D>();
        }

        /// <summary>
        /// Rebuilds the edge tree at the current WorkingPixelSize; Boundaries and SnappedBoundaries
        /// are left as they are.
        /// </summary>
        public void Clear()
        {
            edgeTree = new QuadTree<LineDQuadObject>(new Tuple<double, double>(WorkingPixelSize, WorkingPixelSize), 10, true);
            platformBoundaries.Clear();
            possibleInfills.Clear();
            outlines.Clear();
        }

        /// <summary>
        /// Outer shells of earlier unions, fed into each later union.
        /// </summary>
        private readonly List<PolygonD> outlines = new List<PolygonD>();
        private readonly List<Polygon3D> platformBoundaries = new List<Polygon3D>();
        private readonly List<PolygonD> possibleInfills = new List<PolygonD>();
        private QuadTree<LineDQuadObject> edgeTree;

        /// <summary>
        /// Values attached to a stored edge: the height plane used for Z, which may be null, and
        /// the indices of every platform sharing the edge.
        /// </summary>
        private class PointData
        {
            public Plane3D Plane { get; set; }
            public HashSet<int> PolygonIndex { get; set; }
        }
    }
}
