/*
 * Builds triangulated 3D surface polygons for one lane offset across one chainage range of a road.
 * The constructor samples a width at each geometry item and splits the line where the width
 * crosses zero. It then buffers the inner line with a per-vertex width to get completeBuffer, and
 * builds perpendicular cut segments at both ends of the innermost edge. Generate chooses a
 * multipolygon, closed-ring or open-road path. The shown paths take an outer edge from the buffer,
 * join it with the inner line into a polygon, Delaunay-triangulate it, and lift vertices to 3D
 * with elevations looked up at chainages found by projecting onto the inner line. Each run also
 * stores the outer edge in lane.RangeOuter under range.From.
 */
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.Ranges;
using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using NetTopologySuite.Triangulate;
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Operation.Buffer;

namespace DALSARIO.Road.Engine
{
    using NtsGeometry = NetTopologySuite.Geometries.Geometry;

    public partial class NTSPlatformGenerator
    {
        readonly RoadOffsetItem lane;
        readonly bool isLeft;
        readonly RoadStringEngine road;
        readonly DoubleRange range;
        readonly bool isClosedRoad;
        readonly bool hasJunction;

        /// <summary>
        /// Parallel arrays: widths[i] is the width at coordinates[i]. FixNegativeWidths replaces
        /// both, so they are not readonly.
        /// </summary>
        double[] widths;
        Coordinate[] coordinates;

        /// <summary>
        /// Built from the coordinates after negative widths are removed, so its vertices line up
        /// one-to-one with widths.
        /// </summary>
        readonly LineString innerLine;
        /// <summary>
        /// Cut segments through the first and last points of the innermost edge, 1.1 times the
        /// total width at that end.
        /// </summary>
        readonly LineSegment startPer;
        readonly LineSegment endPer;

        readonly NtsGeometry completeBuffer;

        readonly double totalWidthAtStart;
        readonly double totalWidthAtEnd;

        public NTSPlatformGenerator(List<GeometryItem> geometryItems, RoadOffsetItem lane, bool isLeft, RoadStringEngine road, DoubleRange range, IEnumerable<Point3D> mostInner, bool isClosedRoad, bool hasJunction)
        {
            this.lane = lane;
            this.isLeft = isLeft;
            this.road = road;
            this.range = range;
            this.isClosedRoad = isClosedRoad;
            this.hasJunction = hasJunction;

            // Uses the Before value of the width at each chainage.
            this.widths = geometryItems.Select(i => lane.WidthAt(i.Chainage).Before).ToArray();
            this.coordinates = geometryItems.Select(i => new Coordinate(i.Point.X, i.Point.Y)).ToArray();
            // Must run before innerLine and the buffer are built, so that neither sees a negative
            // width.
            FixNegativeWidths();

            this.innerLine = new LineString(coordinates.ToArray());

            // VariableBuffer gets one distance per vertex. Its result may be a Polygon or a
            // MultiPolygon, and Generate handles both.
            var b = new VariableBuffer(innerLine, widths.ToArray());
            this.completeBuffer = b.GetResult();


            // The total widths at the first and last chainage set the length of the end
            // perpendiculars.
            totalWidthAtStart = road.Road.RoadOffsets.TotalWidth(lane, geometryItems.First().Chainage).Before;
            totalWidthAtEnd = road.Road.RoadOffsets.TotalWidth(lane, geometryItems.Last().Chainage).Before;

            (startPer, endPer) = GetInnerMostPerpendicular(mostInner.ToList(), totalWidthAtStart, totalWidthAtEnd, isLeft);
        }

        /// <summary>
        /// Clamps negative widths to zero and adds a zero-width point where the width crosses zero,
        /// found by linear interpolation. Example: widths [2, -1, 3] at A, B, C. For B, the ratio
        /// is 2/(2+1) = 2/3 along A→B, then 1/(3+1) = 0.25 along B→C. The result is five points
        /// with widths [2, 0, 0, 0, 3].
        /// </summary>
        void FixNegativeWidths()
        {
            var crds = new List<Coordinate>();
            var wids = new List<double>();
            for (int i = 0; i < coordinates.Length; i++)
            {
                if (widths[i] < 0)
                {
                    if (i > 0 && widths[i - 1] > 0)
                    {
                        // Fraction of the way from the previous point to where the interpolated
                        // width reaches zero.
                        crds.Add(GetPointAlongLineSegment(coordinates[i - 1], coordinates[i], widths[i - 1] / (widths[i - 1] - widths[i])));
                        wids.Add(0);
                    }

                    crds.Add(coordinates[i]);
                    wids.Add(0);

                    if (i < coordinates.Length - 1)
                    {
                        if (widths[i + 1] > 0)
                        {
                            // Fraction of the way from this point to where the width rises back
                            // through zero.
                            crds.Add(GetPointAlongLineSegment(coordinates[i], coordinates[i + 1], -widths[i] / (widths[i + 1] - widths[i])));
                            wids.Add(0);
                        }
                    }
                }
                else
                {
                    crds.Add(coordinates[i]);
                    wids.Add(widths[i]);
                }
            }
            widths = wids.ToArray();
            coordinates = crds.ToArray();
        }

        public static Coordinate GetPointAlongLineSegment(Coordinate startPoint, Coordinate endPoint, double ratio)
        {
            // The ratio is clamped to [0, 1], so the result always lies on the segment.
            ratio = Math.Max(0, Math.Min(1, ratio));

            double x = startPoint.X + (endPoint.X - startPoint.X) * ratio;
            double y = startPoint.Y + (endPoint.Y - startPoint.Y) * ratio;

            return new Coordinate(x, y);
        }

        internal List<Polygon3D> Generate()
        {
            // When every width is zero there is nothing to triangulate. The inner line is still
            // stored as the outer edge, so RangeOuter gets an entry for this range.
            if (!widths.Any(w => w != 0))
            {
                GetOuterZAndStore(innerLine.Coordinates.ToArray(), road, lane, isLeft, range, innerLine);
                return new List<Polygon3D>();
            }
            if (completeBuffer is MultiPolygon) return CreateMultipolygon();
            // The closed-road path reads the first interior ring, so it is taken only for a single
            // Polygon on a closed road without a junction.
            if (completeBuffer is Polygon && isClosedRoad && !hasJunction) return CreateCloseRoad();

            return CreateOpenRoad();
        }

        List<Polygon3D> CreateOpenRoad()
        {
            // An end cut counts only if it has length, touches the buffer, and the width at that
            // end is non-zero.
            var begIntersect = startPer.Length != 0 && completeBuffer.Intersects(ToLineString(startPer)) && widths.First() != 0;
            var endIntersect = endPer.Length != 0 && completeBuffer.Intersects(ToLineString(endPer)) && widths.Last() != 0;

            List<Coordinate> outerRing;
            if (begIntersect && endIntersect)
            {
                // The buffer boundary between the two cuts. The order of the cuts passed to the
                // helper is swapped by side.
                outerRing = isLeft ? VariableBufferHelper.GetSegmentBetweenTwoLines(completeBuffer, startPer, endPer) : VariableBufferHelper.GetSegmentBetweenTwoLines(completeBuffer, endPer, startPer);
            }
            else if (!begIntersect && !endIntersect)
            {
                // With neither cut usable, the helper works from where the buffer meets the inner
                // line.
                outerRing = VariableBufferHelper.GetSegmentBetweenTwoIntersect(completeBuffer, innerLine, isLeft);
            }
            else if (!begIntersect && endIntersect)
            {
                // Mixed cases use the one usable cut plus the inner line. The boolean is chosen by
                // side and by which end has the cut.
                outerRing = isLeft ? VariableBufferHelper.GetSegmentBetweenLineAndIntersection(completeBuffer, endPer, innerLine, true) : VariableBufferHelper.GetSegmentBetweenLineAndIntersection(completeBuffer, endPer, innerLine, false);
            }
            else if (begIntersect && !endIntersect)
            {
                outerRing = isLeft ? VariableBufferHelper.GetSegmentBetweenLineAndIntersection(completeBuffer, startPer, innerLine, false) : VariableBufferHelper.GetSegmentBetweenLineAndIntersection(completeBuffer, startPer, innerLine, true);
            }
            else
            {
                outerRing = new List<Coordinate>();
            }

            // Zero-width vertices at both ends are dropped before joining, since there the outer
            // and inner edges coincide. Generate has already returned if all widths are zero, so
            // at least one vertex remains.
            var coords = RemoveZeroWidth(innerLine, widths);
            var poly = JoinLineToGetPoly(coords, outerRing, isLeft);
            var points = DoDelaunayTriangulate(poly);

            // These extensions run after triangulation. They change only the stored outer edge and
            // its elevations, not the triangles.
            if (isLeft)
            {
                AddZeroWidthFront(outerRing, coordinates, widths, false);
                AddZeroWidthBehind(outerRing, coordinates, widths, false);
            }
            else
            {
                AddZeroWidthBehind(outerRing, coordinates, widths, true);
                AddZeroWidthFront(outerRing, coordinates, widths, true);
            }

            var newOuterRing = GetOuterZAndStore(outerRing.ToArray(), road, lane, isLeft, range, innerLine);
            var newInnerRing = GetInnerZ(innerLine.Coordinates, road, lane);
            // Checked after storing, so RangeOuter gets an entry even when no polygons are
            // returned.
            if (outerRing.Count < 2) return new List<Polygon3D>();

            return ApplyZOnPolies(points, newOuterRing, newInnerRing);
        }

        List<Polygon3D> CreateCloseRoad()
        {
            List<Coordinate> outerRing;
            var poly = (Polygon)completeBuffer;
            var exterior = poly.ExteriorRing;
            // First() throws if the buffer polygon has no hole.
            var interior = poly.InteriorRings.First();

            LineString selectedRing;
            // Which ring is the outer edge depends on the lane side and on the winding of the
            // alignment.
            if (road.HorizontalAlignment.IsClockwise) selectedRing = isLeft ? exterior : interior;
            else selectedRing = isLeft ? interior : exterior;

            // The longer of the two cut segments is used to test and split the ring.
            var per = startPer.Length > endPer.Length ? startPer : endPer;
            // If the cut misses the ring, the whole ring is used. It is rotated to start at the
            // vertex nearest the first inner point, reversed for anticlockwise alignments,
            // thinned, and closed again.
            if (!selectedRing.Intersects(ToLineString(per)))
            {
                var PointOnQuadropus = FindClosestPoint(selectedRing, coordinates.First());
                outerRing = ReorderFirst(selectedRing.Coordinates, PointOnQuadropus);
                if (!road.HorizontalAlignment.IsClockwise) outerRing.Reverse();
                RemoveDuplicate(outerRing);
                outerRing.Add(outerRing.First());
            }
            else
            {
                outerRing = VariableBufferHelper.GetSegmentBetweenLine(selectedRing, per);
            }

            var newPoly = JoinLineToGetPoly(innerLine.Coordinates, outerRing, isLeft);
            var points = DoDelaunayTriangulate(newPoly);
            var outer = GetOuterZAndStore(outerRing.ToArray(), road, lane, isLeft, range, innerLine);
            var inter = GetInnerZ(innerLine.Coordinates, road, lane);

            if (outerRing.Count < 2) return new List<Polygon3D>();
            return ApplyZOnPolies(points, outer, inter);
        }

        /// <summary>
        /// Walks the inner points and copies them while not inside an outer piece. An inner point
        /// equal to the first point of a piece switches to that piece. The piece whose last point
        /// matches is then appended whole and removed from the list, and copying of inner points
        /// resumes unless another piece starts at the same point.
        /// </summary>
        List<Coordinate> CreateOuterAllLine(Coordinate[] inner, List<List<Coordinate>> allOuterLineIndi, bool reverse, double[] widths)
        {
            var allInner = inner.ToList();
            var outer = new List<Coordinate>();

            var notWriting = widths.First() == 0;
            if (reverse)
            {
                allInner.Reverse();
                notWriting = widths.Last() == 0;
            }

            List<Coordinate> nextList = null;
            for (int i = 0; i < allInner.Count; i++)
            {
                var cInner = allInner[i];
                if (notWriting) outer.Add(cInner);
                foreach (var cOuters in allOuterLineIndi)
                {
                    if (!notWriting)
                    {
                        if (IsEqual(cInner, cOuters.Last(), 0.00001))
                        {
                            notWriting = true;
                            outer.AddRange(cOuters);
                            allOuterLineIndi.Remove(cOuters);

                            foreach (var cOutersInner in allOuterLineIndi)
                            {
                                if (IsEqual(cInner, cOutersInner.First(), 0.00001))
                                {
                                    notWriting = false;
                                    nextList = cOutersInner;
                                    break;
                                }
                            }

                            break;
                        }
                        else continue;
                    }

                    if (IsEqual(cInner, cOuters.First(), 0.00001))
                    {
                        notWriting = false;
                        nextList = cOuters;
                        break;
                    }
                }
            }

            // A piece still pending at the end is appended only when the last width on the walking
            // side is non-zero.
            if (!reverse)
            {
                if (widths.Last() != 0) outer.AddRange(nextList);
            }
            else
            {
                if (widths.First() != 0) outer.AddRange(nextList);
            }

            RemoveDuplicate(outer);

            return outer;
        }

        (LineSegment startPer, LineSegment endPer) GetInnerMostPerpendicular(List<Point3D> mostInner, double totalWidthAtStart, double totalWidthAtEnd, bool isLeft)
        {
            // Removes repeated points before the end segments are taken. At least two distinct
            // points must remain, or the indexing below fails.
            var mitr = new HashSet<Point3D>(mostInner);
            mostInner.Clear();
            mostInner.AddRange(mitr);

            var tstItr = mostInner.Select(i => new Coordinate(i.X, i.Y)).ToArray();
            var innerEnd = tstItr.Length - 1;
            var tst1 = new LineSegment(tstItr[0], tstItr[1]);
            var tst2 = new LineSegment(tstItr[innerEnd - 1], tstItr[innerEnd]);
            // The factor 1.1 makes the cut 10% longer than the total width, so it reaches past the
            // outer edge.
            var perBefore = VariableBufferHelper.GeneratePerpendicularLine(tst1, totalWidthAtStart * 1.1, tstItr[0], isLeft);
            var perAfter = VariableBufferHelper.GeneratePerpendicularLine(tst2, totalWidthAtEnd * 1.1, tstItr[innerEnd], isLeft);

            return (perBefore, perAfter);
        }

        public static List<Polygon3D> ApplyZOnPolies(List<NtsGeometry> triangles, List<Point3D> outerZ, List<Point3D> innerZ)
        {
            // Inner points come first, so a point on both edges takes its inner elevation.
            var both = innerZ.Concat(outerZ);
            var polys = new List<Polygon3D>();
            foreach (var a in triangles)
            {
                var pts = new List<Point3D>();
                // The last coordinate only closes the triangle ring and is skipped.
                for (int i = 0; i < a.Coordinates.Length - 1; i++)
                {
                    foreach (var z in both)
                    {
                        // Exact X/Y match. If the first match is already in this triangle, the
                        // search continues to later points with the same X/Y. A vertex with no
                        // match is left out of the polygon.
                        if (a.Coordinates[i].X == z.X && a.Coordinates[i].Y == z.Y)
                        {
                            if (!pts.Contains(z))
                            {
                                pts.Add(z);
                                break;
                            }
                        }
                    }
                }
                polys.Add(new Polygon3D(pts));
            }
            return polys;
        }

        Polygon JoinLineToGetPoly(Coordinate[] inner, List<Coordinate> outer, bool isLeft)
        {
            // The ring runs along the outer edge, then back along the inner line, which is
            // reversed on the left side, and then closes on its first point.
            var combined = outer.ToList();

            // With fewer than two inner points, no LineString can be built, so they are appended
            // as they are.
            if (inner.Count() < 2)
            {
                combined.AddRange(inner);
                combined.Add(combined[0]);
                return new Polygon(new LinearRing(combined.ToArray()));
            }

            var innerLine = new LineString(inner);
            if (isLeft)
            {
                var reversed = innerLine.Reverse();
                combined.AddRange(reversed.Coordinates);
            }
            else
            {
                combined.AddRange(innerLine.Coordinates);
            }

            combined.Add(combined[0]);
            return new Polygon(new LinearRing(combined.ToArray()));
        }

        public static List<NtsGeometry> DoDelaunayTriangulate(Polygon poly)
        {
            var dtBuilder = new DelaunayTriangulationBuilder();
            // All polygon vertices are used as sites, so the triangulation covers the convex hull.
            // Triangles whose centroid lies outside the polygon are dropped, as are slivers of
            // area 0.05 or less.
            dtBuilder.SetSites(poly);
            var gf = GeometryFactory.Default;
            var triangleCollection = dtBuilder.GetTriangles(gf);

            var result = new List<NtsGeometry>();
            foreach (var triangle in triangleCollection)
            {
                if (poly.Contains(triangle.Centroid) && triangle.Area > 0.05) result.Add(triangle);
            }
            return result;
        }

        bool IsEqual(Coordinate c1, Coordinate c2, double tolerance = 0.00001)
        {
            return Math.Abs(c1.X - c2.X) < tolerance && Math.Abs(c1.Y - c2.Y) < tolerance;
        }

        /// <summary>
        /// For each point, the run of following points within 0.5 of that point in X and Y is
        /// queued. Example: x = 0, 0.3, 0.4, 1 queues 0.3 and 0.4. Each queued item is then removed
        /// by value, one match per entry.
        /// </summary>
        void RemoveDuplicate(List<Coordinate> coordinates)
        {
            var removeList = new List<Coordinate>();

            var tolerance = 0.5;

            for (int i = 0; i < coordinates.Count; i++)
            {
                for (int j = 1; j < coordinates.Count - i; j++)
                {
                    if (IsEqual(coordinates[i], coordinates[i + j], tolerance))
                    {
                        removeList.Add(coordinates[i + j]);
                    }
                    else break;
                }
            }

            foreach (var item in removeList)
            {
                coordinates.Remove(item);
            }
        }

        List<Point3D> GetInnerZ(Coordinate[] coordinates, RoadStringEngine road, RoadOffsetItem lane)
        {
            // The output keeps the input order, one Point3D per coordinate.
            var innerListZ = new List<Point3D>();
            foreach (var point in coordinates)
            {
                // The chainage is the fraction of the inner line's length mapped onto this range,
                // the same way as for the outer edge.
                var ratio = CalculateRatio(coordinates, point);
                var ch = ratio * (range.To - range.From) + range.From;
                var z = road.GetInnerElevation(ch, lane);
                innerListZ.Add(new Point3D(point.X, point.Y, z));
            }
            return innerListZ;
        }

        /// <summary>
        /// Distance along the line to the projected point, divided by the total length. Example: a
        /// projection at 25 on a 100-long line gives 0.25.
        /// </summary>
        double CalculateRatio(Coordinate[] polylineCoordinates, Coordinate pointCoordinate)
        {
            var polyline = new LineString(polylineCoordinates);
            var lengthIndexedLine = new LengthIndexedLine(polyline);

            // Project the point onto the polyline and get the distance along the line
            var projection = lengthIndexedLine.Project(pointCoordinate);

            // Calculate the total length of the polyline
            var totalLength = polyline.Length;

            // Calculate the ratio
            var ratio = projection / totalLength;

            return ratio;
        }

        List<Point3D> GetOuterZAndStore(Coordinate[] coors, RoadStringEngine road, RoadOffsetItem lane, bool isLeft, DoubleRange range, LineString innerLine)
        {
            // newOuter keeps the outer edge order for triangle lookup. list holds the same points
            // with chainages for storage.
            var newOuter = new List<Point3D>();

            var list = new List<GeometryItem>();
            foreach (var point in coors)
            {
                var ch = GetCh(point, innerLine, range);
                var z = road.GetOuterElevation(ch, lane);
                var pt3d = new Point3D(point.X, point.Y, z);
                newOuter.Add(pt3d);
                list.Add(new GeometryItem(ch, pt3d));
            }

            // Right-side edges are stored in reversed order.
            if (!isLeft)
            {
                list.Reverse();
            }

            if (lane.RangeOuter == null) lane.RangeOuter = new Dictionary<double, List<GeometryItem>>();

            // Dictionary.Add throws if this range start is already stored for the lane, so each
            // range is stored once per lane.
            lane.RangeOuter.Add(range.From, list);
            return newOuter;
        }

        /// <summary>
        /// Maps the projection ratio onto the range. Example: ratio 0.25 in range 1000–1200 gives
        /// chainage 1050.
        /// </summary>
        double GetCh(Coordinate point, LineString innerLine, DoubleRange range)
        {
            var ratio = CalculateRatio(innerLine.Coordinates, point);
            return ratio * (range.To - range.From) + range.From;
        }

        /// <summary>
        /// Only vertices are checked, not points along segments. A tie keeps the earlier vertex.
        /// </summary>
        static Coordinate FindClosestPoint
            (LineString line, Coordinate targetPoint)
        {
            Coordinate closestPoint = null;
            double minDistance = double.MaxValue;

            foreach (Coordinate point in line.Coordinates)
            {
                double distance = targetPoint.Distance(new Coordinate(point.X, point.Y));

                if (distance < minDistance)
                {
                    minDistance = distance;
                    closestPoint = point;
                }
            }

            return closestPoint;
        }

        Coordinate[] RemoveZeroWidth(LineString innerLine, double[] widths)
        {
            int startIndex = 0;
            int endIndex = widths.Length - 1;

            while (startIndex < widths.Length && widths[startIndex] == 0)
            {
                startIndex++;
            }

            while (endIndex >= 0 && widths[endIndex] == 0)
            {
                endIndex--;
            }

            int newLength = endIndex - startIndex + 1;
            Coordinate[] result = new Coordinate[newLength];
            // Indices from widths apply to innerLine because innerLine was built from the same
            // coordinate array.
            Array.Copy(innerLine.Coordinates, startIndex, result, 0, newLength);

            return result;
        }

        /// <summary>
        /// When the end width is zero, inner points are collected backwards from the end until one
        /// equals the current last outer point. They are restored to forward order and appended.
        /// With reverse set, the first width and the reversed inner points are used instead.
        /// </summary>
        void AddZeroWidthBehind(List<Coordinate> outerLine, Coordinate[] innerPts, double[] widths, bool reverse)
        {
            if (!reverse)
            {
                if (widths.Last() != 0) return;
            }
            else
            {
                if (widths.First() != 0) return;
            }

            var innerPtsNew = innerPts.ToList();
            if (reverse)
                innerPtsNew.Reverse();
            var list = new List<Coordinate>();
            for (int ii = innerPtsNew.Count - 1; ii >= 0; ii--)
            {
                if (outerLine.Last().X == innerPtsNew[ii].X && outerLine.Last().Y == innerPtsNew[ii].Y) break;
                list.Add(innerPtsNew[ii]);
            }
            list.Reverse();
            outerLine.AddRange(list);
        }

        /// <summary>
        /// When the start width is zero, inner points from the start up to the first outer point,
        /// matched exactly, are put before the outer edge.
        /// </summary>
        void AddZeroWidthFront(List<Coordinate> outerLine, Coordinate[] innerPts, double[] widths, bool reverse)
        {
            if (!reverse)
            {
                if (widths.First() != 0) return;
            }
            else
            {
                if (widths.Last() != 0) return;
            }

            var innerPtsNew = innerPts.ToList();
            if (reverse)
                innerPtsNew.Reverse();

            var list = new List<Coordinate>();
            for (int ii = 0; ii < innerPtsNew.Count; ii++)
            {
                if (outerLine.First().X == innerPtsNew[ii].X && outerLine.First().Y == innerPtsNew[ii].Y) break;
                list.Add(innerPtsNew[ii]);
            }
            outerLine.InsertRange(0, list);
        }

        NtsGeometry ToLineString(LineSegment line)
        {
            return new LineString(new Coordinate[] { line.P0, line.P1 });
        }

        /// <summary>
        /// Rotates the array so firstElement comes first. Example: [a, b, c, d] with c gives [c, d,
        /// a, b]. Array.IndexOf matches by Equals.
        /// </summary>
        List<Coordinate> ReorderFirst(Coordinate[] inputArray, Coordinate firstElement)
        {
            int index = Array.IndexOf(inputArray, firstElement);
            var outputArray = new Coordinate[inputArray.Length];
            Array.Copy(inputArray, index, outputArray, 0, inputArray.Length - index);
            Array.Copy(inputArray, 0, outputArray, inputArray.Length - index, index);
            return outputArray.ToList();
        }

    }
}
