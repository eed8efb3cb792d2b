/*
 * Builds an offset path beside a polyline, starting at startPoint and walking the points in
 * lineDirection. CreateParallels makes one ParallelLine for each non-degenerate segment, pairing
 * the original piece with a copy shifted sideways by offsetDistance. TrimOverlaps then cuts out
 * loops where parallels cross, editing the list and its endpoints in place. InsertArcs fills the
 * gaps left at outer corners, so the steps must run in this order. The result alternates offset
 * lines with connectors that reference the original vertex.
 */
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Engine.Junctions.Generating
{
    public class IntersectableCreator
    {
        /// <summary>
        /// lineDirection is used as the index step when walking the points, so 1 walks forward and
        /// -1 walks backward; the sign of offsetDirection chooses the side.
        /// </summary>
        public static List<ParallelIntersectable> createIntersectables(IList<PointD> original, PointD startPoint, int lineDirection, int offsetDirection, double offsetDistance, bool isClosed = false)
        {
            var intersectables = CreateParallels(original, isClosed, startPoint, lineDirection, offsetDirection, offsetDistance);

            TrimOverlaps(intersectables);

            return InsertArcs(lineDirection, offsetDirection, offsetDistance, intersectables);
        }

        private static List<ParallelLine> CreateParallels(IList<PointD> original, bool isClosed, PointD startPoint, int lineDirection, int offsetDirection, double offsetDistance)
        {
            int index;
            // Only the out index is used here; it marks where startPoint sits in the point list
            // and is where the walk begins.
            PointDExtension.IsPointOnLine(original, startPoint, 0.001, out index);

            if (isClosed)
            {
                // For a closed path, the farthest point from startPoint becomes the seam. The walk
                // starting at startPoint can then run in either direction without wrapping past
                // the list end.
                var maxDistancePoint = original.First();

                foreach (var point in original)
                {
                    if(point.Distance(startPoint) > maxDistancePoint.Distance(startPoint))
                    {
                        maxDistancePoint = point;
                    }
                }

                var maxDistancePointIndex = original.IndexOf(maxDistancePoint);

                var rotated = new List<PointD>();

                // Example: [A,B,C,D,A] with C farthest (index 2) gives C,D, then A,B,C, which is
                // [C,D,A,B,C]. The last original point is skipped because the second loop supplies
                // the closing point.
                for (int i = maxDistancePointIndex; i < original.Count - 1; i++)
                {
                    rotated.Add(original[i]);
                }

                for (int i = 0; i <= maxDistancePointIndex; i++)
                {
                    rotated.Add(original[i]);
                }

                original = rotated;

                // The rotation shifted every position, so startPoint's index must be found again.
                PointDExtension.IsPointOnLine(original, startPoint, 0.001, out index);
            }

            List<PointD> generated = new List<PointD>();
            List<PointD> origPoints = new List<PointD>();

            PointD from = startPoint;

            origPoints.Add(from);

            // Walking forward, the first target is the next point after the start segment; walking
            // backward, the first target is the point at index itself.
            for (int i = index + (lineDirection == 1 ? 1 : 0); i < original.Count && i >= 0; i += lineDirection)
            {
                var seg = new LineD(from, original[i]);

                if (seg.Length != 0)
                {
                    // Multiplying by lineDirection keeps the offset on the same physical side,
                    // since walking backward reverses each segment. Both perpendicular points are
                    // taken, at t=0 and t=1.
                    generated.Add(seg.PerpendicularPoint(offsetDirection * lineDirection * offsetDistance, 0));
                    generated.Add(seg.PerpendicularPoint(offsetDirection * lineDirection * offsetDistance, 1));

                    from = original[i];

                    // Zero-length steps add nothing, so generated holds two points per kept
                    // segment and origPoints holds one more point than segments.
                    origPoints.Add(from);
                }
            }

            var parallelLines = new List<ParallelLine>();
            for (int i = 0; i < generated.Count - 1; i += 2)
            {
                // Offset pair k belongs to the original points k and k+1.
                parallelLines.Add(new ParallelLine(new LineD(origPoints[i / 2], origPoints[i / 2 + 1]), new LineD(generated[i], generated[i + 1])));
            }

            return parallelLines;
        }

        private static void TrimOverlaps(List<ParallelLine> parallelLines)
        {
            var searchTree = new QuadTree<ParallelLineQuadObj>(new Tuple<double, double>(1, 1), 10, true);

            for (int i = 0; i < parallelLines.Count; i++)
            {
                searchTree.Insert(new ParallelLineQuadObj(parallelLines[i], i));
            }

            // Works from the last segment back, comparing each one only with earlier segments that
            // share its bounding-box area.
            for (int i = parallelLines.Count - 1; i >= 0; i--)
            {
                foreach (var obj in searchTree.Query(parallelLines[i].BoundingBox))
                {
                    // Candidates whose index is not below i are not tested; the loop stops at the
                    // first one.
                    if (obj.Index >= i)
                    {
                        break;
                    }

                    var intersect = obj.Line.Intersect(parallelLines[i]);

                    if (intersect.Count == 1)
                    {
                        var intersectObjIndex = obj.Index;

                        // The earlier segment now ends at the crossing and the current one starts
                        // there. Example: i=7 crossing segment 3 removes segments 4 to 6 (7-3-1 =
                        // 3 items), so the current segment moves to index 4 and i becomes 4.
                        // Adjacent segments crossing at an inner corner remove nothing (count 0).
                        parallelLines[intersectObjIndex].parallel.EndPoint = intersect.Single();
                        parallelLines[i].parallel.StartPoint = intersect.Single();

                        parallelLines.RemoveRange(intersectObjIndex + 1, i - intersectObjIndex - 1);

                        i = intersectObjIndex + 1;
                    }
                }
            }
        }

        private static List<ParallelIntersectable> InsertArcs(int lineDirection, int offsetDirection, double offsetDistance, List<ParallelLine> parallelLines)
        {
            var list = new List<ParallelIntersectable>();

            ParallelLine temp = null;
            foreach (var parallelLine in parallelLines)
            {
                if (temp != null)
                {
                    // Segments trimmed to the same crossing share the exact PointD assigned above,
                    // so exact equality finds the corners that need no connector.
                    if (!temp.parallel.EndPoint.Equals(parallelLine.parallel.StartPoint))
                    {
                        var center = temp.original.EndPoint;

                        // Example: with offsetDistance 10, gaps under 0.5 get a straight connector
                        // whose original is the degenerate vertex line (center, center).
                        if (temp.parallel.EndPoint.Distance(parallelLine.parallel.StartPoint) < offsetDistance / 20)
                        {
                            list.Add(new ParallelLine(new LineD(center, center), new LineD(temp.parallel.EndPoint, parallelLine.parallel.StartPoint)));
                        }
                        else
                        {
                            var circle = new Circle(center, offsetDistance);

                            var a = new LineD(temp.parallel.EndPoint, temp.parallel.StartPoint);
                            var b = new LineD(temp.parallel.EndPoint, parallelLine.parallel.StartPoint);

                            var radAngle = a.AngleR(b);

                            // flip is true when the angle between the previous segment's reversed
                            // direction and the gap direction is between 90° and 270° and
                            // offsetDirection is negative. It is inverted when walking backward,
                            // then passed to Arc.CreateArc.
                            var flip = radAngle > Math.PI / 2 && radAngle < 3 * Math.PI / 2 && offsetDirection < 0;

                            if (lineDirection < 0)
                            {
                                flip = !flip;
                            }

                            list.Add(new ParallelArc(center, Arc.CreateArc(temp.parallel.EndPoint, parallelLine.parallel.StartPoint, center, flip)));
                        }

                    }
                }

                // Every parallel line is kept, after its connector if one was added.
                list.Add(parallelLine);


                temp = parallelLine;
            }

            return list;
        }

        /// <summary>
        /// Quad-tree entry pairing a ParallelLine with its position in the list at insertion time.
        /// Bounds is copied once from the line's bounding box.
        /// </summary>
        private class ParallelLineQuadObj : IQuadObject
        {
            public ParallelLine Line { get; private set; }

            public int Index { get; private set; }

            public ParallelLineQuadObj(ParallelLine line, int index)
            {
                Line = line;
                Index = index;

                Bounds = line.BoundingBox;
            }

            public RectangleD Bounds { get; }

            /// <summary>
            /// The accessors discard handlers, so this entry never raises BoundsChanged.
            /// </summary>
            public event EventHandler BoundsChanged
            {
                add { }
                remove { }
            }
        }
    }
}
