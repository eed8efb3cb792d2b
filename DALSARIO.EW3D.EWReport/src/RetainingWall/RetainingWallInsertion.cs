/*
 * Finds where retaining walls belong along platform edges and builds wall geometry for them.
 * Generate runs the steps in a fixed order. First, platform outlines and sub-platform slope
 * segments are indexed in a quadtree. Next, input edges flagged with retaining structures are
 * snapped onto the analysed platform polygons, and nearby tree segments are collected for each
 * flagged edge. Each collected segment is then paired either with the terrain or with a matching
 * slope segment to form WallDefinition pieces. Tree segments carry NodeData whose Taken flag is
 * set once a wall claims them, so later walls in the same pass skip them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using Platform = DALSARIO.EW3D.Data.Platform;

namespace DALSARIO.EW3D.EWReport.RetainingWall;
    using MeshManipulator = DALSARIO.EW3D.EWEngine.MeshManipulator;
    using CutSection2 = DALSARIO.EW3D.EWEngine.CutSection2;
    using Direction = DALSARIO.EW3D.EWData.Direction;

public class RetainingWallInsertion
{
    /// <summary>
    /// Spatial index of platform outline edges and sub-platform slope segments. Each entry's Data
    /// is a NodeData that records its 3D edge and source platform, and whose Taken flag is changed
    /// during wall matching.
    /// </summary>
    readonly QuadTree<LineDQuadObject> platformEdgesTree;
    readonly List<Platform> inputPlatforms;
    /// <summary>
    /// Keys are analysed platforms; their InputIndexReference indexes into inputPlatforms. Values
    /// are the sub-platforms whose polygon segments go into the tree.
    /// </summary>
    readonly Dictionary<EWData.Platform, List<SubPlatform2>> platformWithSubplatforms;
    /// <summary>
    /// Model boundary polygons, used only for InsideDown edges; when the list is empty, those edges
    /// are either skipped or produce no reference edges.
    /// </summary>
    readonly List<PolygonD> boundaries;
    readonly CutTerrain terrainCutter;
    /// <summary>
    /// Distance, in coordinate units, within which a tree segment's endpoints must lie from a
    /// reference edge to be claimed; defaults to 50.
    /// </summary>
    readonly double distanceTolerance;

    public RetainingWallInsertion(
        ElementCoordinate3D terrainMesh,
        List<Platform> inputPlatforms,
        Dictionary<EWData.Platform, List<SubPlatform2>> platformWithSubplatforms,
        List<PolygonD> boundaries,
        double distanceTolerance = 50)
    {
        this.inputPlatforms = inputPlatforms;
        this.platformWithSubplatforms = platformWithSubplatforms;
        this.boundaries = boundaries;
        this.distanceTolerance = distanceTolerance;
        terrainCutter = new CutTerrain(terrainMesh);
        // Starts empty; BuildPlatformTopology fills it on the first Generate call.
        platformEdgesTree = new QuadTree<LineDQuadObject>(Tuple.Create(1000.0, 1000.0));
    }

    void BuildPlatformTopology(CancellationToken token)
    {
        // Returns early when the tree already has a root, so a repeated Generate call does not
        // insert the same edges a second time.
        if (platformEdgesTree.Root != null)
            return;
        foreach (var platform in platformWithSubplatforms.Keys)
        {
            token.ThrowIfCancellationRequested();
            var polyBound = platform.PolyBound3D();
            for (var i = 0; i < polyBound.PtList.Count; i++)
            {
                // The modulo closes the ring: for four vertices this yields edges 0-1, 1-2, 2-3
                // and 3-0.
                var poly = new Line3D(polyBound[i], polyBound[(i + 1) % polyBound.Count()]);
                var lineQuad = new LineDQuadObject((LineD)poly)
                {
                    Data = new NodeData(NodeData.DataType.Platform, platform)
                    {
                        InputPlatformReferenceIndex = platform.InputIndexReference, Edge = poly
                    }
                };
                platformEdgesTree.Insert(lineQuad);
            }
        }

        token.ThrowIfCancellationRequested();
        // Slope segments are tagged SubPlatform and wrap their shared platform edge in SlopeData,
        // which IdentifyWallInPlatformTopology later unwraps to test overlap with the wall edge.
        foreach (var platformSubplatform in SubPlatformToDict(platformWithSubplatforms))
        {
            var groupListSubplatformByEdge = GroupSubplatformByEdge(platformSubplatform.Value);
            token.ThrowIfCancellationRequested();
            foreach (var subPlatformsByEdge in groupListSubplatformByEdge)
            {
                var slopes = subPlatformsByEdge.Value.Values;
                token.ThrowIfCancellationRequested();
                foreach (var slope in slopes)
                foreach (var polySlope in slope.GetPolyLines())
                {
                    var lineQuad = new LineDQuadObject((LineD)polySlope)
                    {
                        Data = new NodeData(NodeData.DataType.SubPlatform, new SlopeData(subPlatformsByEdge.Key))
                        {
                            InputPlatformReferenceIndex = platformSubplatform.Key.InputIndexReference,
                            Edge = polySlope
                        }
                    };

                    platformEdgesTree.Insert(lineQuad);
                }
            }
        }
    }

    /// <summary>
    /// Pairs every sub-platform with a Polygon3D built from its points, keyed per platform. A
    /// sub-platform listed twice for one platform makes Dictionary.Add throw.
    /// </summary>
    Dictionary<EWData.Platform, Dictionary<ISubPlatform, Polygon3D>> SubPlatformToDict(
        Dictionary<EWData.Platform, List<SubPlatform2>> platformSubplatforms)
    {
        Dictionary<EWData.Platform, Dictionary<ISubPlatform, Polygon3D>> dict = new();
        foreach (var platformSubplatform in platformSubplatforms)
        {
            var subPlatformRtn = new Dictionary<ISubPlatform, Polygon3D>();
            foreach (var subPlatform in platformSubplatform.Value)
                subPlatformRtn.Add(subPlatform, new Polygon3D(subPlatform.PtList));
            dict.Add(platformSubplatform.Key, subPlatformRtn);
        }

        return dict;
    }

    public List<WallDefinition>
        Generate(CancellationToken cancellationToken = default)
    {
        // Order matters: the tree must be filled before walls query it, and the extents step
        // consumes the NodeData lists gathered by the previous step.
        BuildPlatformTopology(cancellationToken);
        var edgesWithWall = IdentifyEdgeWithWall(cancellationToken);
        var edgeWithWallData = IdentifyWallInPlatformTopology(edgesWithWall, cancellationToken);
        return IdentifyWallExtents(edgeWithWallData, cancellationToken).Values.SelectMany(p => p).ToList();
    }

    /// <summary>
    /// Snaps each endpoint of the line independently to the nearest polygon vertex. With the strict
    /// comparison, ties keep the earlier vertex. When both endpoints snap to the same vertex the
    /// result has zero length, which IdentifyEdgeWithWall discards.
    /// </summary>
    public static LineD GetNearestEdge(LineD lineToMap, PolygonD polygon)
    {
        var minDist = (lineToMap.StartPoint.Distance(polygon[0]), polygon[0]);
        var minDist2 = (lineToMap.EndPoint.Distance(polygon[0]), polygon[0]);
        for (var p = 1; p < polygon.PCount; p++)
        {
            var distToEdge = lineToMap.StartPoint.Distance(polygon[p]);
            if (distToEdge < minDist.Item1)
                minDist = (distToEdge, polygon[p]);
            var distToEdge2 = lineToMap.EndPoint.Distance(polygon[p]);
            if (distToEdge2 < minDist2.Item1)
                minDist2 = (distToEdge2, polygon[p]);
        }

        return new LineD(minDist.Item2, minDist2.Item2);
    }

    public List<MarkWall> IdentifyEdgeWithWall(CancellationToken token)
    {
        // True when any platform has at least one sub-platform; it switches on the direction-based
        // skipping and sets SlopeDirection below.
        var hasSubPlatforms = platformWithSubplatforms.Values.Sum(p => p.Count) > 0;

        // Keeps only analysed platforms whose input platform flags at least one edge, and carries
        // the input index, the analysed outline and the input platform together.
        var platformsWithRSType = platformWithSubplatforms.Keys.Where(p => inputPlatforms[p.InputIndexReference]
            .HasRetainingStructures.Any(e => e)).Select(p => new
        {
            Index = p.InputIndexReference, AnalyzedPlatformPolygon = p.PolyBound(), InputPlatform =
                inputPlatforms[p.InputIndexReference]
        }).ToList();
        var wallEdgeList = new List<MarkWall>();
        foreach (var platform2RS in platformsWithRSType)
        {
            token.ThrowIfCancellationRequested();
            var originalInputPlatform = platform2RS.InputPlatform;
            var lenPoints = originalInputPlatform.HasRetainingStructures.Count;
            //search in all input platform
            for (var index = 0; index < lenPoints; index++)
                if (originalInputPlatform.HasRetainingStructures[index])
                {
                    //if with the platform contains subplatforms then skip if cut is detected
                    if (hasSubPlatforms &&
                        originalInputPlatform.AutoSlopes[index] == AutoSlope.No &&
                        (originalInputPlatform.Directions[index] == Direction.InsideUp ||
                         originalInputPlatform.Directions[index] == Direction.InsideDown &&
                         boundaries.Count == 0))
                        continue;
                    var startPoint = originalInputPlatform.Points2D[index];
                    // Edge index runs from point index to the next point, wrapping the last point
                    // back to the first.
                    var endPoint = originalInputPlatform.Points2D[(index + 1) % lenPoints];
                    var edgeToCheck = new LineD(startPoint, endPoint);
                    // Clockwise input is reversed so the edge runs in the same sense as a
                    // counterclockwise outline before it is snapped.
                    if (originalInputPlatform.Poly.Direction == PolyDirection.Clockwise)
                        edgeToCheck = edgeToCheck.Reverse();
                    edgeToCheck = GetNearestEdge(edgeToCheck, platform2RS.AnalyzedPlatformPolygon);
                    if (edgeToCheck.Length <= 0) continue;
                    var addEdgeList = new MarkWall(edgeToCheck) { InputPlatformReferenceIndex = platform2RS.Index };
                    // SlopeDirection stays null otherwise, which GetReferenceEdges treats as a
                    // plain edge that is its own reference.
                    if (originalInputPlatform.AutoSlopes[index] == AutoSlope.No && hasSubPlatforms)
                        addEdgeList.SlopeDirection = originalInputPlatform.Directions[index];

                    wallEdgeList.Add(addEdgeList);
                }
        }

        return wallEdgeList;
    }


    /// <summary>
    /// Builds the quadtree query rectangle for a segment. Non-axis-aligned segments use their own
    /// two endpoints as corners. Horizontal or vertical segments get a fixed band of 100 units on
    /// each side, so the rectangle never has zero area. Example: (0,5)-(50,5) gives x 0, y -95,
    /// width 50, height 200.
    /// </summary>
    private RectangleD GetQueryBoundingBox(LineD querySegment)
    {
        var xD = Math.Abs(querySegment.StartPoint.X - querySegment.EndPoint.X);
        var yD = Math.Abs(querySegment.StartPoint.Y - querySegment.EndPoint.Y);
        if (xD > Epsilon.Value && yD > Epsilon.Value)
            return new RectangleD(querySegment.StartPoint, querySegment.EndPoint);
        //degenerate cases
        if (yD < Epsilon.Value)
            return new RectangleD(Math.Min(querySegment.StartPoint.X, querySegment.EndPoint.X),
                querySegment.StartPoint.Y - 100, querySegment.Length, 200);
        return new RectangleD(querySegment.StartPoint.X - 100, Math.Min(querySegment.StartPoint.Y, querySegment.EndPoint.Y), 200, querySegment.Length);
    }
    /// <summary>
    /// Walls are processed in list order, and each claimed tree segment is marked Taken. A tree
    /// segment therefore goes to the first wall that accepts it, and a wall whose reference edges
    /// find nothing keeps an empty list.
    /// </summary>
    public Dictionary<MarkWall, List<NodeData>> IdentifyWallInPlatformTopology(List<MarkWall> edgesWithWall, CancellationToken token)
    {
        var dictWall = new Dictionary<MarkWall, List<NodeData>>();
        for (var i = 0; i < edgesWithWall.Count; i++)
        {
            token.ThrowIfCancellationRequested();
            var edgeWall = edgesWithWall[i];
            dictWall.Add(edgeWall, new List<NodeData>());
            var edgeWithWallData = dictWall[edgeWall];
            // InsideDown walls with boundaries use the boundary-derived reference edges and
            // stricter filtering. Every other wall uses its own edge.
            var checkOtherWay = edgeWall.SlopeDirection is Direction.InsideDown && boundaries.Count != 0;
            foreach (var referenceEdge in GetReferenceEdges(edgeWall))
            {
                token.ThrowIfCancellationRequested();
                var querySegment = GetQueryBoundingBox(referenceEdge);
                foreach (var quadObject in platformEdgesTree.Query(querySegment))
                {
                    var queryNodeData = (NodeData)quadObject.Data;
                    if (queryNodeData.Taken || queryNodeData.Edge == null) continue;
                    if (checkOtherWay)
                    {
                        // In this mode, only slope segments of the same input platform are
                        // considered, with both endpoints within tolerance of the reference edge
                        // and a platform edge that overlaps the wall edge.
                        if (queryNodeData.Type != NodeData.DataType.SubPlatform ||
                            queryNodeData.InputPlatformReferenceIndex != edgeWall.InputPlatformReferenceIndex) continue;
                        var distToStart3 = referenceEdge.DistToLineSegment(quadObject.Edge.StartPoint);
                        var distToEnd = referenceEdge.DistToLineSegment(quadObject.Edge.EndPoint);
                        if (distToStart3 > distanceTolerance || distToEnd > distanceTolerance) continue;
                        var maybePolyEdge = (LineD)((SlopeData)queryNodeData.Data).PlatformEdge;
                        var overlapLength = 0.0;
                        if (!maybePolyEdge.IsLineOverlap(edgeWall.Edge, distanceTolerance, out overlapLength)) continue;
                    }

                    var distToStart = referenceEdge.DistToLineSegment(quadObject.Edge.StartPoint) < distanceTolerance;
                    var distToEnd2 = referenceEdge.DistToLineSegment(quadObject.Edge.EndPoint) < distanceTolerance;
                    // Accepts a segment with both endpoints strictly within tolerance. In the
                    // InsideDown mode it also accepts one that IsAtBoundary approves, passing the
                    // wall edge as that method's referenceEdge.
                    if ((distToStart && distToEnd2) || (checkOtherWay &&
                                                        IsAtBoundary(quadObject.Edge, referenceEdge, edgeWall.Edge,
                                                            inputPlatforms[edgeWall.InputPlatformReferenceIndex].Poly)))
                    {
                        queryNodeData.Taken = true;
                        edgeWithWallData.Add(queryNodeData);
                    }
                }
            }
        }

        return dictWall;
    }

    /// <summary>
    /// Rejects the source when its direction does not run forward along the wall edge (the dot
    /// product is not positive) or when either endpoint lies within tolerance of the wall edge.
    /// Accepts it only when its projection onto target is over half its own length, target points
    /// against the vector derived from its normal, and it does not cross the platform polygon.
    /// </summary>
    private bool IsAtBoundary(LineD source, LineD target, LineD referenceEdge, PolygonD platformPolygon)
    {
        if (PointD.Dot(referenceEdge.Direction, source.Direction) < Epsilon.Value) return false;
        if (referenceEdge.DistToLineSegment(source.StartPoint) < distanceTolerance ||
            referenceEdge.DistToLineSegment(source.EndPoint) < distanceTolerance) return false;
        var sourceNormalVector = source.NormalVector.Normalized();
        // The normal of a segment laid along the source's normal is parallel to the source itself.
        // The sign test below therefore compares target's direction with the source line, in the
        // sense fixed by NormalVector's rotation.
        var normalVecOnOppDirection = new LineD(source.MidPoint, source.MidPoint + sourceNormalVector).NormalVector
            .Normalized();
        var isOnOppDirection = Math.Sign(PointD.Dot(target.UnitVector(), normalVecOnOppDirection)) == -1;
        var mapStartPt = target.MapPointToLineSegment(source.StartPoint);
        var mapEndPt = target.MapPointToLineSegment(source.EndPoint);
        var distance = mapStartPt.Distance(mapEndPt);
        // Example: a source of length 10 needs its endpoints to project more than 5 apart on
        // target.
        var correctLength = isOnOppDirection && distance > source.Length / 2;
        var intersections = platformPolygon.Intersect2(source);
        return correctLength && intersections.Count == 0;
    }

    /// <summary>
    /// Atan2 gets the x difference first, so each angle is measured from the Y axis. The plain
    /// difference is not wrapped and can fall anywhere in (-2π, 2π).
    /// </summary>
    private double AngleBetweenLine(LineD line1, LineD line2)
    {
        var radianA = Math.Atan2(line1.StartPoint.X - line1.EndPoint.X, line1.StartPoint.Y - line1.EndPoint.Y);
        var radianB = Math.Atan2(line2.StartPoint.X - line2.EndPoint.X, line2.StartPoint.Y - line2.EndPoint.Y);
        return radianA - radianB;
    }


    /// <summary>
    /// Non-InsideDown walls are their own single reference edge. InsideDown walls yield nothing
    /// unless some boundary contains the edge, and without reference edges that wall collects no
    /// NodeData and IdentifyWallExtents skips it.
    /// </summary>
    private IEnumerable<LineD> GetReferenceEdges(MarkWall edgeWall)
    {
        if (edgeWall.SlopeDirection == null || edgeWall.SlopeDirection.Value != Direction.InsideDown)
        {
            yield return edgeWall.Edge;
            yield break;
        }

        if (boundaries.Count == 0)
            yield break;

        var matchingBoundaryPoly = boundaries.FirstOrDefault(p => p.Contains(edgeWall.Edge));
        if (matchingBoundaryPoly == null)
            yield break;

        foreach (var item in GetReferenceEdgesCut(edgeWall, matchingBoundaryPoly))
            yield return item;
    }

    IEnumerable<LineD> GetReferenceEdgesCut(MarkWall edge, PolygonD boundary)
    {
        // Cuts the boundary with the wall edge and keeps only the first resulting polygon, then
        // yields its outline segments other than those lying on the wall edge.
        var cutPoly = new CutPolygon(boundary, edge.Edge).GetPolygons(true).FirstOrDefault();
        if (cutPoly == null)
            yield break;
        var listPolyLine = cutPoly.Exterior.GetPolyLines();
        foreach (var cutIntoSegment in listPolyLine)
            if (!edge.Edge.IsLineOverlap(Epsilon.Value, cutIntoSegment))
                yield return cutIntoSegment;
    }

    IEnumerable<LineD> GetReferenceEdges(MarkWall edge, PolygonD boundary)
    {

        // The boundary is put in counterclockwise order so that walking forward through its
        // segments moves consistently around it.
        var pickOnlyBoundaryEdgesOtherThanWallEdge = boundary.Direction == PolyDirection.CounterClockwise
            ? boundary.GetPolyLines()
            : boundary.ReturnCounterClockWise().GetPolyLines();
        var edgeLine = edge.Edge;
        // Normals cast from both endpoints of the wall edge locate where the side walls would meet
        // the boundary. Only hits on the right side of the edge count.
        var dirNormal = edgeLine.NormalVector.Normalized();
        var lExtendStart = new LineD(edgeLine.StartPoint, edgeLine.StartPoint + dirNormal);
        var lExtendEnd = new LineD(edgeLine.EndPoint, edgeLine.EndPoint + dirNormal);
        PointD? start = null;
        PointD? end = null;
        var startPos = 0;
        var endPos = 0;
        //Find the intersection of the line edge and its normal vector to model boundaries
        for (var i = 0; i < pickOnlyBoundaryEdgesOtherThanWallEdge.Count; i++)
        {
            // Stops scanning once both hits are found. Each hit keeps the first boundary segment
            // that qualifies.
            if (start != null && end != null)
                break;
            var lineIntoCheck = pickOnlyBoundaryEdgesOtherThanWallEdge[i];
            PointD startBoundaryIntersection = default;
            if (start == null &&
                lExtendStart.Intersection(IntersectionType.OnBoth, lineIntoCheck, out startBoundaryIntersection) &&
                edge.Edge.IsPtOnRightSide(startBoundaryIntersection))
            {
                start = startBoundaryIntersection;
                startPos = i;
            }

            PointD endBoundaryIntersection = default;
            if (end == null &&
                lExtendEnd.Intersection(IntersectionType.OnBoth, lineIntoCheck, out endBoundaryIntersection) &&
                edge.Edge.IsPtOnRightSide(endBoundaryIntersection))
            {
                end = endBoundaryIntersection;
                endPos = i;
            }
        }

        if (start == null || end == null)
            yield break;

        var curPos = startPos;
        // Walks forward from the start segment to the end segment, wrapping by modulo. For
        // example, startPos 2 and endPos 4 yield start to the end of segment 2, all of segment 3,
        // then the start of segment 4 to end.
        while (true)
        {
            if (curPos == startPos)
            {
                yield return new LineD(start.Value, pickOnlyBoundaryEdgesOtherThanWallEdge[curPos].EndPoint);
            }
            else if (curPos == endPos)
            {
                yield return new LineD(pickOnlyBoundaryEdgesOtherThanWallEdge[curPos].StartPoint, end.Value);
                yield break;
            }
            else
            {
                yield return pickOnlyBoundaryEdgesOtherThanWallEdge[curPos];
            }

            curPos = (curPos + 1) % pickOnlyBoundaryEdgesOtherThanWallEdge.Count;
        }
    }


    /// <summary>
    /// Splits a pair of aligned segments into wall pieces whose first item is the higher one. Both
    /// are first oriented so X does not decrease. When both ends match in height nothing is
    /// returned. When the first lies lower at both ends the pair is swapped. When the heights
    /// cross, the pair is split at the crossing point.
    /// </summary>
    private IEnumerable<Tuple<Line3D, Line3D>> GetWallSegments(Line3D firstSegment, Line3D secondSegment)
    {
        var correctFirstSegment = firstSegment;
        if (Math.Sign(firstSegment.Direction.X) == -1)
            correctFirstSegment = firstSegment.Reverse();

        var correctSecondSegment = secondSegment;
        if (Math.Sign(secondSegment.Direction.X) == -1)
            correctSecondSegment = secondSegment.Reverse();

        var diffFirstZ = correctFirstSegment.StartPoint.Z - correctSecondSegment.StartPoint.Z;
        var diffSecondZ = correctFirstSegment.EndPoint.Z - correctSecondSegment.EndPoint.Z;

        if (Math.Abs(diffFirstZ) < Epsilon.Value && Math.Abs(diffSecondZ) < Epsilon.Value)
            yield break;

        var sign1 = Math.Sign(diffFirstZ);
        var sign2 = Math.Sign(diffSecondZ);
        if (sign1 == -1 && sign2 == -1)
        {
            yield return new Tuple<Line3D, Line3D>(correctSecondSegment, correctFirstSegment);
            yield break;
        }

        // Example: a start difference of -2 and an end difference of +3 means the segments cross.
        // Each half is emitted with whichever segment lies higher on that side as the first item.
        if (sign1 == -1 || sign2 == -1)
        {
            var intersect = correctFirstSegment.MidPoint;
            // The third plane point is taken off the segment from PerpendicularPoint at the
            // midpoint's height, so the plane contains the first segment. Where the second segment
            // meets that plane becomes the split point.
            var normalVector = ((LineD)correctFirstSegment).PerpendicularPoint(100, 0);
            var planeFirstSegment =
                new Plane3D(correctFirstSegment.StartPoint, correctFirstSegment.EndPoint,
                    new Point3D(normalVector.X, normalVector.Y, intersect.Z));
            var planeIntersection = new Point3D();
            planeFirstSegment.Intersect(correctSecondSegment,
                Plane3DSegmentIntersectionType.OnAnyway, out planeIntersection);
            if (sign1 == -1)
                yield return new Tuple<Line3D, Line3D>(
                    new Line3D(correctSecondSegment.StartPoint, planeIntersection),
                    new Line3D(correctFirstSegment.StartPoint, planeIntersection));
            else
                yield return new Tuple<Line3D, Line3D>(
                    new Line3D(correctFirstSegment.StartPoint, planeIntersection),
                    new Line3D(correctSecondSegment.StartPoint, planeIntersection));

            if (sign2 == -1)
                yield return new Tuple<Line3D, Line3D>(new Line3D(planeIntersection, correctSecondSegment.EndPoint),
                    new Line3D(planeIntersection, correctFirstSegment.EndPoint));
            else
                yield return new Tuple<Line3D, Line3D>(new Line3D(planeIntersection, correctFirstSegment.EndPoint),
                    new Line3D(planeIntersection, correctSecondSegment.EndPoint));

            yield break;
        }

        yield return new Tuple<Line3D, Line3D>(correctFirstSegment, correctSecondSegment);
    }


    /// <summary>
    /// Builds one WallDefinition per NodeData from its edge and the terrain beneath it. Consecutive
    /// terrain cut pairs give a piece of the edge, found by interpolating at each cut's first
    /// value, and the matching terrain piece, which GetWallSegments turns into wall segments. Fewer
    /// than two cuts still add an empty definition.
    /// </summary>
    private IEnumerable<WallDefinition> GetWallTerrainExtents(IEnumerable<NodeData> edgeData)
    {
        var returnSegments = new List<WallDefinition>();
        foreach (var data in edgeData)
        {
            // A missing edge ends the whole loop and returns what has been built so far; later
            // entries are not processed.
            if (data.Edge == null)
                return returnSegments;
            var poly = data.Edge.Value;
            var terrainCuts = terrainCutter.Cut((LineD)poly);

            var listSegment = new WallDefinition();
            for (var i = 0; i < terrainCuts.Count - 1; i++)
            {
                var seg = poly.Interpolate(terrainCuts[i].Item1);
                var seg2 = poly.Interpolate(terrainCuts[i + 1].Item1);
                var firstSegment = new Line3D(seg, seg2);
                var firstSegmentTerrain = terrainCuts[i].Item2;
                var secondSegmentTerrain = terrainCuts[i + 1].Item2;
                var secondSegment = new Line3D(firstSegmentTerrain, secondSegmentTerrain);
                foreach (var tupleSegments in GetWallSegments(firstSegment, secondSegment))
                    listSegment.AddSegment(tupleSegments.Item1, tupleSegments.Item2);
            }

            returnSegments.Add(listSegment);
        }

        return returnSegments;
    }

    /// <summary>
    /// Turns each wall's claimed segments into WallDefinitions, skipping walls with nothing
    /// claimed. Segments are grouped by the start point they have after being oriented so X does
    /// not decrease. Single segments are paired with the terrain, while groups are read as a
    /// platform edge meeting a slope edge.
    /// </summary>
    public Dictionary<MarkWall, List<WallDefinition>> IdentifyWallExtents(
        Dictionary<MarkWall, List<NodeData>> edgesWithWall, CancellationToken token)
    {
        Dictionary<MarkWall, List<WallDefinition>> returnDictionary = new();
        foreach (var markWallToNodeData in edgesWithWall)
        {
            token.ThrowIfCancellationRequested();
            if (markWallToNodeData.Value.Count == 0) continue;
            SortedList<double, List<int>> sortedListOfNodeEdge = new();
            returnDictionary.Add(markWallToNodeData.Key, new List<WallDefinition>());
            var returnListOfWallDef = returnDictionary[markWallToNodeData.Key];
            var largestX = markWallToNodeData.Value.Max(p => p.Edge.Value.StartPoint.X);
            for (var i = 0; i < markWallToNodeData.Value.Count; i++)
            {
                var nodeData = markWallToNodeData.Value[i];
                if (!nodeData.Edge.HasValue) continue;
                var edge = nodeData.Edge.Value;
                if (Math.Sign(edge.Direction.X) == -1)
                    edge = edge.Reverse();
                var startPoint = edge.StartPoint;
                // Combines X and Y into one key so segments starting at the same point share a
                // group. Example: largestX 100 and start (3,7) give 307. Distinct points can also
                // produce equal keys.
                var sortKey = startPoint.X * largestX + startPoint.Y;
                if (!sortedListOfNodeEdge.ContainsKey(sortKey))
                    sortedListOfNodeEdge.Add(sortKey, new List<int>());
                sortedListOfNodeEdge[sortKey].Add(i);
            }

            //handling for leftover platform edges which fails the sanity check
            if (sortedListOfNodeEdge.All(p => p.Value.Count == 1))
            {
                returnListOfWallDef.AddRange(GetWallTerrainExtents(markWallToNodeData.Value));
                continue;
            }

            //handling for subplatforms
            token.ThrowIfCancellationRequested();
            var currentEdge = markWallToNodeData;
            foreach (var listGroupings in sortedListOfNodeEdge)
            {
                var group = listGroupings.Value.Select(idx => currentEdge.Value[idx]).ToList();
                if (group.Count == 1)
                    returnListOfWallDef.AddRange(GetWallTerrainExtents(group));
                else
                {
                    NodeData segment1;
                    NodeData segment2;
                    if (group.Count == 2)
                    {
                        segment1 = group[0];
                        segment2 = group[1];
                    }
                    else
                    {
                        // With more than two segments, the first length group holding exactly two
                        // is used as the pair. Without one the whole group is dropped.
                        var groupKnownLength = group.GroupBy(t => t.Length2D).ToList();
                        var foundGroup = groupKnownLength.FirstOrDefault(g => g.Count() == 2);
                        if (foundGroup == null) continue;
                        segment1 = foundGroup.First();
                        segment2 = foundGroup.Last();
                    }

                    if (!segment1.Edge.HasValue || !segment2.Edge.HasValue) continue;
                    // The first segment of the pair is treated as the platform side, so the
                    // pairing depends on the order in which segments were claimed.
                    var platformSegment = segment1.Edge.Value;
                    var slopeSegment = segment2.Edge.Value;
                    var wallSegments = new WallDefinition();
                    foreach (var segments in GetWallSegments(platformSegment, slopeSegment))
                        wallSegments.AddSegment(segments.Item1, segments.Item2);
                    returnListOfWallDef.Add(wallSegments);
                }
            }
        }

        return returnDictionary;
    }

    private Dictionary<Line3D, Dictionary<ISubPlatform, Polygon3D>> GroupSubplatformByEdge(
        Dictionary<ISubPlatform, Polygon3D> subPlatforms)
    {
        // Groups sub-platforms by the platform edge they hang from, using Line3D equality. Each
        // key maps to its members and their polygons, and BuildPlatformTopology tags each member's
        // segments with that key.
        var listOfSameLine =
            subPlatforms.Keys.GroupBy(p => p.PlatformEdge);
        var dictionary = new Dictionary<Line3D, Dictionary<ISubPlatform, Polygon3D>>();
        var returnDictionary = listOfSameLine.Aggregate(dictionary,
            (list, grouping) =>
            {
                var key = grouping.Key;
                if (!list.ContainsKey(key))
                    list.Add(key, new Dictionary<ISubPlatform, Polygon3D>());
                var currentDictionary = list[key];
                foreach (var g in grouping)
                    currentDictionary.Add(g, subPlatforms[g]);
                return list;
            });
        return returnDictionary;
    }

    //This is just dead slow
    [Obsolete("this is just super slow", true)]
    private IEnumerable<Polygon3D> SimplifySlopes(Dictionary<ISubPlatform, Polygon3D> subPlatforms)
    {
        // Merges the slope polygons into a mesh, maps each mesh element back to its sub-platform
        // by index for height lookup, then unions the sanitized 2D outlines. Each union exterior
        // is lifted to 3D with the heights found for its points.
        var polyToMergeIntoPlatform = subPlatforms.Select(p => (PolygonD)p.Value).ToList();
        var mergePoly = new MeshManipulator.MergePolyIntoMesh(polyToMergeIntoPlatform);
        mergePoly.Compute();

        var platformZValueFinder = new CutSection2.PlatformZValueFinder(mergePoly,
            i => subPlatforms.ElementAt(mergePoly.MeshElementRefOriginalPolygon[i]).Key);

        var polyUnion = CGAPIInteropWrapper.PolygonUnion(polyToMergeIntoPlatform
            .SelectMany(p => PolygonSanitizer.Sanitize(p)).ToList()).Select(p => p.Exterior);
        var returnPolys = new List<Polygon3D>();
        foreach (var polygonD in polyUnion)
        {
            var listZ = platformZValueFinder.FindZ(polygonD.PointList);
            var points3D = polygonD.Zip(listZ, (d, d1) => new Point3D(d, d1)).ToList();
            returnPolys.Add(new Polygon3D(points3D));
        }

        return returnPolys;
    }
}
