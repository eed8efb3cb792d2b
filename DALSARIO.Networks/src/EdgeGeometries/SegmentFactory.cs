/*
 * Cuts a left and a right offset line into segments at every parameter value where either line has
 * a point that covers a single parameter. Generate sorts those values, starts from the first point
 * of each line, and for each later value finds the matching point on both lines with GetPoint,
 * yielding a segment from the previous pair to the new one. Search indices only move forward
 * because the values are sorted.
 */
using DALSARIO.Geometry;
using DALSARIO.Networks.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Networks.EdgeGeometries
{
    /// <summary>
    /// Start and End each hold a pair with the left point first and the right point second.
    /// </summary>
    public class Segment
    {
        public Tuple<SegmentPoint, SegmentPoint> Start { get; }
        public Tuple<SegmentPoint, SegmentPoint> End { get; }

        public Segment(Tuple<SegmentPoint, SegmentPoint> start, Tuple<SegmentPoint, SegmentPoint> end)
        {
            Start = start;
            End = end;
        }
    }

    public class SegmentFactory
    {
        private readonly Edges _edges;

        public SegmentFactory(Edges edges)
        {
            _edges = edges;
        }

        protected virtual IEnumerable<double> GetTs()
        {
            // Only points whose TStart equals TEnd count, so a point spanning a range of the
            // parameter adds no cut.
            return _edges.Left.Points
                .Concat(_edges.Right.Points)
                .Where(p => p.TStart == p.TEnd)
                .Select(p => p.TStart);
        }

        protected virtual Segment CreateSegment(Tuple<SegmentPoint, SegmentPoint> start, Tuple<SegmentPoint, SegmentPoint> end, double t)
        {
            return new Segment(start, end);
        }

        public IEnumerable<Segment> Generate()
        {
            var left = _edges.Left;
            var right = _edges.Right;
            // If either line has no points, no segments are produced.
            if (left.Points.Any() && right.Points.Any())
            {
                var ts = GetTs().Distinct().OrderBy(d => d).ToList();
                var indexRight = 1;
                var indexLeft = 1;
                var lastSegment =
                    Tuple.Create(new SegmentPoint(left.Points[0]), new SegmentPoint(right.Points[0]));
                // The first value is skipped because the first points of both lines already start
                // the first segment.
                foreach (var t in ts.Skip(1))
                {
                    var next = Tuple.Create(GetPoint(left.Points, ref indexLeft, t), GetPoint(right.Points, ref indexRight, t));
                    yield return CreateSegment(lastSegment, next, t);
                    lastSegment = next;
                }
            }
        }

        /// <summary>
        /// Advances i from its last position until points[i] reaches t, and writes i back so the
        /// next call resumes there.
        /// </summary>
        private SegmentPoint GetPoint(IReadOnlyList<OffsetPoint> points, ref int i, double t)
        {
            while (true)
            {
                // A parameter past the last point snaps to the last point.
                if (i == points.Count)
                {
                    return new SegmentPoint(points.Last());
                }
                if (t < points[i].TStart)
                {
                    // Between two points the position is interpolated linearly from the end of the
                    // previous point's range to the start of the next; for example a TEnd of 0.2,
                    // a TStart of 0.6 and t 0.3 give fraction 0.25.
                    var fraction = (t - points[i - 1].TEnd) / (points[i].TStart - points[i - 1].TEnd);
                    return new SegmentPoint(points[i - 1].Position + fraction * (points[i].Position - points[i - 1].Position), t, t);
                }
                // A t inside the point's own range returns that point with its whole range.
                if (t <= points[i].TEnd)
                {
                    return new SegmentPoint(points[i]);
                }
                i++;
            }
        }
    }

    public class SegmentPoint
    {
        public Point3D Position { get; }
        public double TStart { get; }
        public double TEnd { get; }

        /// <summary>
        /// Interpolated points get a range of one value, with TStart and TEnd both set to t.
        /// </summary>
        public SegmentPoint(Point3D position, double ts, double te)
        {
            Position = position;
            TStart = ts;
            TEnd = te;
        }

        public SegmentPoint(OffsetPoint reference)
            : this(reference.Position, reference.TStart, reference.TEnd)
        {
        }
    }
}
