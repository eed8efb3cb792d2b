/*
 * Extracts ordered runs of coordinates from a polygon's boundary ring and builds perpendicular cut
 * segments. Each ring extractor copies the ring without its closing coordinate and walks its edges
 * from the copy's first vertex, wrapping around. It starts collecting at one marker, either a
 * crossing with a cut segment or a vertex exactly shared with an inner line, and stops at the next
 * qualifying marker. After about two laps without a result it returns an empty list. Collected
 * runs are thinned by RemoveDuplicateAroundCoor (0.1 box around an end point) and
 * RemoveConsecutiveDuplicate (0.5 box), both built on IsEqual's per-axis tolerance test.
 */
using DALSARIO.Utilities.Extension;
using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using System;
using System.Collections.Generic;
using System.Linq;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace DALSARIO.Road.Engine
{
    static public class VariableBufferHelper
    {
        /// <summary>
        /// Returns the boundary path from the first edge crossing cutLine to the next edge crossing
        /// it, as [first crossing, ring vertices after it, second crossing]. Example: for ring
        /// A,B,C,D with cutLine crossing AB at P and CD at Q, edge AB gives [P], BC adds B, and CD
        /// adds C and stops. [P,B,C] is cleaned and Q is appended, giving [P,B,C,Q].
        /// </summary>
        static public List<Coordinate> GetSegmentBetweenLine(NtsGeometry polygon, LineSegment cutLine)
        {
            List<Coordinate> newSegment = new List<Coordinate>();
            var originPoints = polygon.Coordinates.ToList();
            // Drops the closing coordinate, which repeats the first, so each vertex appears once
            // and the last edge is built explicitly back to index 0.
            originPoints.RemoveAt(originPoints.Count - 1);
            int indexOriginPoint = 0;
            bool startBuild = false;
            Coordinate segmentCoor;
            int index = 0;
            // Runs until a second edge crosses cutLine, or returns an empty list after about two
            // laps of the ring.
            while (true)
            {
                // Edge from vertex i to i+1, or from the last vertex back to vertex 0.
                var segment = indexOriginPoint == originPoints.Count - 1 ? new LineSegment(originPoints[indexOriginPoint], originPoints[0]) : new LineSegment(originPoints[indexOriginPoint], originPoints[indexOriginPoint + 1]);
                segmentCoor = segment.Intersection(cutLine);
                // Appends the edge's start vertex before testing for a crossing. On the closing
                // edge that vertex is kept; on the opening edge it is skipped because building has
                // not started yet.
                if (startBuild)
                    newSegment.Add(originPoints[indexOriginPoint]);

                if (segmentCoor != null)
                {
                    if (startBuild)
                        break;
                    else
                    {
                        startBuild = true;
                        newSegment.Add(segmentCoor);
                    }
                }

                indexOriginPoint++;
                if (indexOriginPoint == originPoints.Count)
                {
                    indexOriginPoint = 0;
                }

                index++;
                // The counter never resets, so at most 2n+1 edges are examined for a ring of n
                // vertices.
                if (index > originPoints.Count * 2)
                    return new List<Coordinate>();
            }

            // Cleanup runs before the closing crossing is appended, so vertices within 0.1 of it
            // are removed while the crossing itself goes through neither pass.
            RemoveDuplicateAroundCoor(newSegment, segmentCoor);
            RemoveConsecutiveDuplicate(newSegment);
            newSegment.Add(segmentCoor);

            return newSegment;
        }


        /// <summary>
        /// Returns [line1 crossing, ring vertices between, line2 crossing], taken from the first
        /// place in the walk where a line1 crossing is followed by a line2 crossing with no other
        /// line1 crossing in between.
        /// </summary>
        static public List<Coordinate> GetSegmentBetweenTwoLines(NtsGeometry polygon, LineSegment line1, LineSegment line2)
        {
            List<Coordinate> originPoints = polygon.Coordinates.ToList();
            originPoints.RemoveAt(originPoints.Count - 1);

            int indexOriginPoint = 0;

            int index = 0;
            // Pending pair: a line1 crossing keyed true, then a line2 crossing keyed false.
            // CheckCorrectPair accepts only that order with exactly two entries.
            Dictionary<Coordinate, bool> correctPair = new Dictionary<Coordinate, bool>();
            // Start vertices of the edges walked since the last line1 crossing. Its first entry is
            // the vertex before that crossing, which FormSegment drops.
            List<Coordinate> theMiddles = new List<Coordinate>();

            bool success = false;
            while (!success)
            {
                var segment = indexOriginPoint == originPoints.Count - 1 ? new LineSegment(originPoints[indexOriginPoint], originPoints[0]) : new LineSegment(originPoints[indexOriginPoint], originPoints[indexOriginPoint + 1]);
                var segmentCoor1 = segment.Intersection(line1);
                var segmentCoor2 = segment.Intersection(line2);

                // When one edge crosses both lines and line1's point is nearer the edge start,
                // line1 comes first along the walk and the two points alone are the answer.
                // Otherwise the edge is skipped without touching the pair, the middles or the step
                // counter.
                if (segmentCoor1 != null && segmentCoor2 != null)
                {
                    var segmentDistance1 = new LineSegment(originPoints[indexOriginPoint], segmentCoor1).Length;
                    var segmentDistance2 = new LineSegment(originPoints[indexOriginPoint], segmentCoor2).Length;
                    if (segmentDistance2 > segmentDistance1)
                        return new List<Coordinate>() { segmentCoor1, segmentCoor2 };
                    else
                        indexOriginPoint = (indexOriginPoint + 1) % originPoints.Count;
                }
                else
                {
                    if (segmentCoor1 != null)
                    {
                        // A later line1 crossing replaces the pending pair and restarts the
                        // middles, so the result begins at the line1 crossing nearest before the
                        // line2 one.
                        if (correctPair.Any())
                        {
                            correctPair.Clear();
                        }
                        correctPair.Add(segmentCoor1, true);
                        theMiddles.Clear();
                    }

                    // A line2 crossing counts only while a line1 crossing is pending; otherwise it
                    // is ignored.
                    if (segmentCoor2 != null)
                    {
                        if (correctPair.Any())
                        {
                            if (correctPair.Last().Value)
                            {
                                correctPair.Add(segmentCoor2, false);
                            }
                        }
                    }

                    // Added on every counted edge, including the one completing the pair, so the
                    // line2 edge's start vertex ends the middles.
                    theMiddles.Add(originPoints[indexOriginPoint]);

                    success = CheckCorrectPair(correctPair);

                    indexOriginPoint++;
                    if (indexOriginPoint == originPoints.Count)
                    {
                        indexOriginPoint = 0;
                    }

                    index++;
                    if (index > originPoints.Count * 2)
                        return new List<Coordinate>();
                }
            }

            return FormSegment(correctPair.Select(p => p.Key), theMiddles);
        }

        /// <summary>
        /// Assembles pair.First(), the middles without their first entry, and pair.Last(). Example:
        /// with line1 crossing AB at P and line2 crossing CD at Q, the middles [A,B,C] become
        /// [B,C], giving [P,B,C,Q]. With no middles, the two crossings are returned unfiltered.
        /// </summary>
        static private List<Coordinate> FormSegment(IEnumerable<Coordinate> pair, List<Coordinate> theMiddles)
        {
            theMiddles.RemoveAt(0);
            RemoveConsecutiveDuplicate(theMiddles);

            List<Coordinate> newSegment = new List<Coordinate>();
            newSegment.Add(pair.First());
            newSegment.AddRange(theMiddles);
            newSegment.Add(pair.Last());

            if (newSegment.Count == 2)
                return newSegment;
            else
            {
                // The pair points themselves survive, because RemoveDuplicateAroundCoor skips
                // entries whose hash code matches the reference point's.
                RemoveDuplicateAroundCoor(newSegment, pair.First());
                RemoveDuplicateAroundCoor(newSegment, pair.Last());
                return newSegment;
            }
        }


        static private bool CheckCorrectPair(Dictionary<Coordinate, bool> theGuard)
        {
            if (theGuard.Count == 2)
            {
                return theGuard.First().Value == true && theGuard.Last().Value == false;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns [cutLine crossing, following ring vertices, first later vertex that is also an
        /// innerLine coordinate]. With reverse, the ring is walked backwards and the result is
        /// reversed back, so it then ends at the crossing.
        /// </summary>
        static public List<Coordinate> GetSegmentBetweenLineAndIntersection(NtsGeometry polygon, LineSegment cutLine, LineString innerLine, bool reverse)
        {
            List<Coordinate> newSegment = new List<Coordinate>();
            var originPoints = polygon.Coordinates.ToList();
            originPoints.RemoveAt(originPoints.Count - 1);

            if (reverse)
                originPoints.Reverse();

            int indexOriginPoint = 0;
            bool startBuild = false;
            Coordinate segmentCoor = null;
            int index = 0;
            while (true)
            {
                var segment = indexOriginPoint == originPoints.Count - 1 ? new LineSegment(originPoints[indexOriginPoint], originPoints[0]) : new LineSegment(originPoints[indexOriginPoint], originPoints[indexOriginPoint + 1]);
                var currentSegmentCoor = segment.Intersection(cutLine);
                if (startBuild)
                    newSegment.Add(originPoints[indexOriginPoint]);

                // The vertex was already appended, so the innerLine vertex closes the run.
                // Matching uses Coordinate equality, not IsEqual.
                if (startBuild && innerLine.Coordinates.Contains(originPoints[indexOriginPoint]))
                {
                    break;
                }
                else if (currentSegmentCoor != null)
                {
                    // A new crossing seen before any innerLine vertex discards the run, and the
                    // block below restarts it from that crossing. The result therefore starts at
                    // the last crossing before the innerLine vertex.
                    if (startBuild)
                        newSegment.Clear();
                }

                if (currentSegmentCoor != null)
                {
                    startBuild = true;
                    newSegment.Add(currentSegmentCoor);
                    segmentCoor = currentSegmentCoor;
                }

                indexOriginPoint++;
                if (indexOriginPoint == originPoints.Count)
                {
                    indexOriginPoint = 0;
                }

                index++;
                if (index > originPoints.Count * 2)
                    return new List<Coordinate>();
            }

            // segmentCoor is the run's starting crossing; vertices within 0.1 of it are dropped.
            RemoveDuplicateAroundCoor(newSegment, segmentCoor);
            RemoveConsecutiveDuplicate(newSegment);

            if (reverse)
                newSegment.Reverse();

            return newSegment;
        }

        /// <summary>
        /// Tests a square box: each axis must differ by strictly less than tolerance. So (0,0) and
        /// (0.4,0.4) are equal at tolerance 0.5, although their distance is about 0.57.
        /// </summary>
        static private bool IsEqual(Coordinate c1, Coordinate c2, double tolerance = 0.00001)
        {
            return Math.Abs(c1.X - c2.X) < tolerance && Math.Abs(c1.Y - c2.Y) < tolerance;
        }

        /// <summary>
        /// Removes in place each point lying within 0.5 per axis of an earlier point, when only
        /// such points lie between them, and keeps the earlier one. Example: for
        /// [(0,0),(0.2,0.1),(0.4,0),(3,3)], the two points after (0,0) are within 0.5 and (3,3)
        /// stops the scan, so [(0,0),(3,3)] remains.
        /// </summary>
        static public void RemoveConsecutiveDuplicate(List<Coordinate> coordinates)
        {
            List<Coordinate> duplicatePoints = new List<Coordinate>();
            double toleance = .5;
            for (int i = 0; i < coordinates.Count; i++)
            {
                for (int j = 1; j < coordinates.Count - i; j++)
                {
                    if (IsEqual(coordinates[i], coordinates[i + j], toleance))
                    {
                        duplicatePoints.Add(coordinates[i + j]);
                    }
                    else
                        break;
                }
            }

            // Removal waits until the scan ends so the indexes stay valid. List.Remove deletes the
            // first element equal to each collected point.
            foreach (var point in duplicatePoints)
            {
                coordinates.Remove(point);
            }
        }



        /// <summary>
        /// Drops entries within 0.1 per axis of coor, except those whose hash code equals coor's.
        /// It then rebuilds the list through a HashSet, so entries equal under Coordinate equality
        /// appear once.
        /// </summary>
        static private void RemoveDuplicateAroundCoor(List<Coordinate> listCoor, Coordinate coor)
        {
            List<Coordinate> duplicatePoints = new List<Coordinate>();
            foreach (var point in listCoor)
            {
                if (point.GetHashCode() != coor.GetHashCode() && IsEqual(point, coor, 0.1))
                {
                    duplicatePoints.Add(point);
                }
            }

            foreach (var point in duplicatePoints)
            {
                listCoor.Remove(point);
            }

            var hashset = new HashSet<Coordinate>(listCoor);
            listCoor.Clear();
            listCoor.AddRange(hashset);
        }




        /// <summary>
        /// Builds a segment perpendicular to line through originPoint, using the unit direction u
        /// of P0→P1: (uy,−ux) points right and (−uy,ux) points left in a y-up frame. Example: for
        /// line (0,0)→(10,0), length 2 and origin (5,0), null gives (5,−2)→(5,2), false gives
        /// (5,0)→(5,−2) and true gives (5,0)→(5,2).
        /// </summary>
        static public LineSegment GeneratePerpendicularLine(LineSegment line, double perpendicularLength, Coordinate originPoint, bool? extendLeft)
        {
            Coordinate p1 = line.P1;
            Coordinate p0 = line.P0;

            double dx = p1.X - p0.X;
            double dy = p1.Y - p0.Y;
            // A zero-length line makes unitX and unitY non-finite rather than throwing.
            double length = Math.Sqrt(dx * dx + dy * dy);
            double unitX = dx / length;
            double unitY = dy / length;

            if (extendLeft == null)
            {
                // Centred on originPoint, so the segment's total length is twice
                // perpendicularLength.
                Coordinate p1Perpendicular =
                    new Coordinate(originPoint.X + (perpendicularLength * unitY), originPoint.Y + (perpendicularLength * (-unitX)));

                Coordinate p2Perpendicular =
                    new Coordinate(originPoint.X + (perpendicularLength * (-unitY)), originPoint.Y + (perpendicularLength * (unitX)));

                return new LineSegment(p1Perpendicular, p2Perpendicular);
            }
            else
            {
                double localUnitX;
                double localUnitY;
                if (extendLeft == false)
                {
                    localUnitX = unitY;
                    localUnitY = (-unitX);
                }
                else
                {
                    localUnitX = (-unitY);
                    localUnitY = unitX;
                }
                double xPerpendicular = originPoint.X + (perpendicularLength * localUnitX);
                double yPerpendicular = originPoint.Y + (perpendicularLength * localUnitY);
                var pPerpendicular = new Coordinate(xPerpendicular, yPerpendicular);
                return new LineSegment(originPoint, pPerpendicular);
            }
        }

        /// <summary>
        /// Returns the coordinates strictly between the first match of coordinate1 and the next
        /// match of coordinate2, using IsEqual's 1e-5 default. The result is empty if coordinate2
        /// matches first, and holds everything after coordinate1 if coordinate2 never follows.
        /// </summary>
        internal static List<Coordinate> GetSegmentBetweenPointAndPoint(Coordinate[] innerLineIndi, Coordinate coordinate1, Coordinate coordinate2)
        {
            var start = false;
            List<Coordinate> listCoors = new List<Coordinate>();
            foreach (var coor in innerLineIndi)
            {
                // Tested before the start check, so a point matching both coordinates ends the run
                // rather than opening it.
                if (IsEqual(coor, coordinate2))
                    break;

                if (start)
                    listCoors.Add(coor);

                if (IsEqual(coor, coordinate1))
                    start = true;
            }

            return listCoors;
        }


        /// <summary>
        /// Returns the ring path between two vertices that are also innerLine coordinates. It stops
        /// at the first such vertex whose innerLine index is higher (isLeft) or lower than that of
        /// the vertex the run started from; a vertex on the wrong side restarts the run there.
        /// </summary>
        internal static List<Coordinate> GetSegmentBetweenTwoIntersect(NtsGeometry polygon, LineString innerLine, bool isLeft)
        {
            List<Coordinate> segment = new List<Coordinate>();

            var originalPoints = polygon.Coordinates.ToList();
            originalPoints.RemoveAt(originalPoints.Count - 1);

            int indexOringinalPoint = 0;
            bool started = false;

            // innerLine index of the vertex the current run starts from.
            int indiIndex = -1;
            int step = 0;

            while (true)
            {
                if (started)
                {
                    segment.Add(originalPoints[indexOringinalPoint]);
                    if (innerLine.Coordinates.Contains(originalPoints[indexOringinalPoint]))
                    {
                        if (isLeft)
                        {
                            // Single throws unless the IndexOf extension yields exactly one index.
                            if (innerLine.Coordinates.IndexOf(originalPoints[indexOringinalPoint]).Single() > indiIndex)
                                break;
                            else
                            {
                                segment.Clear();
                                segment.Add(originalPoints[indexOringinalPoint]);
                            }
                        }
                        else
                        {
                            if (innerLine.Coordinates.IndexOf(originalPoints[indexOringinalPoint]).Single() < indiIndex)
                                break;
                            else
                            {
                                segment.Clear();
                                segment.Add(originalPoints[indexOringinalPoint]);
                            }
                        }
                    }
                }

                // Also runs right after a restart, adding that vertex a second time;
                // RemoveConsecutiveDuplicate below collapses the pair.
                if (innerLine.Coordinates.Contains(originalPoints[indexOringinalPoint]))
                {
                    started = true;
                    segment.Add(originalPoints[indexOringinalPoint]);
                    indiIndex = innerLine.Coordinates.IndexOf(originalPoints[indexOringinalPoint]).Single();
                }

                indexOringinalPoint++;
                if (indexOringinalPoint == originalPoints.Count)
                {
                    indexOringinalPoint = 0;
                }

                step++;
                if (step > originalPoints.Count * 2)
                    return new List<Coordinate>();
            }

            // Saved because RemoveConsecutiveDuplicate can drop the closing innerLine vertex when
            // it lies within 0.5 of an earlier kept point. It is appended again if no equal point
            // remains.
            var lastPoint = segment.Last();

            RemoveConsecutiveDuplicate(segment);

            if (!segment.Contains(lastPoint))
                segment.Add(lastPoint);

            return segment;
        }
    }
}
