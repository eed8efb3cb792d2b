/*
 * Shifts 3D polylines sideways in the XY plane by a fixed distance, and records for every
 * resulting point where it falls along its source polyline as a fraction of its length. Offset
 * first builds one shifted segment for each non-empty input segment. JoinLines then trims
 * neighbouring segments back to where they cross, and RemoveLoops cuts out stretches that a later
 * segment crosses back over. Both steps change the OffsetLine list and its OffsetPoint objects in
 * place, so loop removal sees corners that are already trimmed. Heights come from the input and
 * are interpolated at new corners.
 */
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Networks.Helper
{
    /// <summary>
    /// TStart is the position fraction used by the segment ending at this point, and TEnd the one
    /// used by the segment starting here. Along a segment the fraction runs from the start point's
    /// TEnd to the end point's TStart.
    /// </summary>
    public class OffsetPoint
    {
        public Point3D Position { get; set; }
        public double TStart { get; set; }
        public double TEnd { get; set; }

        public OffsetPoint(OffsetPoint copyFrom) : this(copyFrom.Position, copyFrom.TStart, copyFrom.TEnd)
        {

        }

        public OffsetPoint(Point3D position, double t) : this(position, t, t)
        {

        }

        public OffsetPoint(Point3D position, double ts, double te)
        {
            Position = position;
            TStart = ts;
            TEnd = te;
        }
    }


    public class LineOffsetHelper
    {

        public List<List<OffsetPoint>> Offset(List<List<Point3D>> points, double offset)
        {
            var lines = CreateOffsetLines(points, offset);

            JoinLines(lines);

            RemoveLoops(lines);

            // Removed segments are dropped and each kept segment adds both of its ends. Distinct
            // compares OffsetPoint by reference, so a corner shared by two segments appears once,
            // while separate ends at the same position both stay.
            return lines.Select(g => g.Where(l => !l.Remove).SelectMany(l => new[] { l.Line.Item1, l.Line.Item2 }).Distinct().ToList()).ToList();
        }

        private static void JoinLines(List<List<OffsetLine>> lines)
        {
            // Pairs run over the flattened list, so the last segment of one polyline is also
            // paired with the first of the next. joinLines keeps such pairs from sharing a point
            // in the crossing case.
            foreach (var pair in lines.SelectMany(g => g).Pairwise())
            {
                bool joinLines = pair.Item1.Group == pair.Item2.Group;

                var firstLine = pair.Item1.GetLine();
                var secondLine = pair.Item2.GetLine();

                var firstLine2 = (LineD)firstLine;
                var secondLine2 = (LineD)secondLine;

                // A segment with no XY length cannot give a crossing, so its pair is left
                // untouched.
                if (firstLine2.Length == 0)
                    continue;

                if (firstLine2.Intersection(IntersectionType.OnBoth, secondLine2, out var point, out var t1, out var t2))
                {
                    // Height is interpolated along the first segment. For example, Z from 2 to 4
                    // with t1 = 0.25 gives 2.5.
                    var z = firstLine.StartPoint.Z + (firstLine.EndPoint.Z - firstLine.StartPoint.Z) * t1;
                    pair.Item1.Line.Item2.Position = new Point3D(point.X, point.Y, z);

                    // The fraction is scaled the same way. A start TEnd of 0 and an end TStart of
                    // 0.75 with t1 = 0.8 gives 0.6.
                    if(t1 < 1)
                        pair.Item1.Line.Item2.TStart = pair.Item1.Line.Item1.TEnd + t1 * (pair.Item1.Line.Item2.TStart - pair.Item1.Line.Item1.TEnd);


                    if (joinLines)
                        pair.Item2.Line = System.Tuple.Create(pair.Item1.Line.Item2, pair.Item2.Line.Item2);
                    pair.Item2.Line.Item1.Position = new Point3D(point.X, point.Y, z);
                    if (t2 > 0)
                        pair.Item2.Line.Item1.TEnd = pair.Item2.Line.Item1.TEnd + t2 * (pair.Item2.Line.Item2.TStart - pair.Item2.Line.Item1.TEnd);
                }
                else if (pair.Item1.Line.Item2.Position == pair.Item2.Line.Item1.Position)
                {
                    // The segments only touch, with no crossing, so the second segment takes over
                    // the first one's end object. Distinct then emits that corner once.
                    pair.Item2.Line = System.Tuple.Create(pair.Item1.Line.Item2, pair.Item2.Line.Item2);
                }
            }
        }

        private static void RemoveLoops(List<List<OffsetLine>> lines)
        {
            var flat = lines.SelectMany(l => l).ToArray();

            for (int index1 = 0; index1 < flat.Length; index1++)
            {
                // Scanning index2 from the far end finds the most distant crossing first, so the
                // largest loop is cut in one step. break then moves on to the next index1.
                for (int index2 = flat.Length - 1; index2 > index1; index2--)
                {
                    var line1 = flat[index1].GetLine();
                    var line2 = flat[index2].GetLine();

                    var line1_ = (LineD)line1;
                    var line2_ = (LineD)line2;

                    if (line1_.Intersection(IntersectionType.OnBoth, line2_, 0, out var point, out var t1, out var t2))
                    {
                        var line1Org = (LineD)flat[index1].GetOrigLine();
                        var line2Org = (LineD)flat[index2].GetOrigLine();
                        // The t values come from crossing the original segments, so positions
                        // along the original polyline stay right for the new corner; the corner
                        // itself and its height stay those of the crossing found above.
                        line1Org.Intersection(IntersectionType.OnBoth, line2Org, out _, out var ot1, out var ot2);

                        // The crossing fraction on the unmoved segment is mapped to the polyline.
                        // With ends at 0.25 and 0.5 and ot1 = 0.4, ots1 is 0.35.
                        var ots1 = flat[index1].OriginalLine.Item1.TEnd + ot1 * (flat[index1].OriginalLine.Item2.TStart - flat[index1].OriginalLine.Item1.TEnd);
                        var ots2 = flat[index2].OriginalLine.Item1.TEnd + ot2 * (flat[index2].OriginalLine.Item2.TStart - flat[index2].OriginalLine.Item1.TEnd);

                        var z = line1.StartPoint.Z + (line1.EndPoint.Z - line1.StartPoint.Z) * t1;

                        // One corner ends the first segment and starts the second, so it carries a
                        // separate fraction for each.
                        var newPoint = new OffsetPoint(new Point3D(point.X, point.Y, z), ots1, ots2);
                        flat[index1].Line = System.Tuple.Create(flat[index1].Line.Item1, newPoint);
                        flat[index2].Line = System.Tuple.Create(newPoint, flat[index2].Line.Item2);

                        // Segments in between are only flagged, which keeps the indices into flat
                        // valid.
                        for (int i = index1 + 1; i < index2; i++)
                        {
                            flat[i].Remove = true;
                        }

                        break;
                    }
                }
            }
        }

        private class OffsetLine
        {
            internal System.Tuple<OffsetPoint, OffsetPoint> Line { get; set; }

            internal System.Tuple<OffsetPoint, OffsetPoint> OriginalLine { get; }

            /// <summary>
            /// The input polyline, compared by reference in JoinLines to tell whether two segments
            /// come from the same polyline.
            /// </summary>
            public List<Point3D> Group { get; }
            public bool Remove { get; set; }

            public OffsetLine(List<Point3D> group, System.Tuple<OffsetPoint, OffsetPoint> line)
            {
                Group = group;
                Line = line;
                // Copies of the points are kept, because JoinLines moves OffsetPoint objects in
                // place. RemoveLoops needs the unmoved segment to map crossings back to fractions.
                OriginalLine = System.Tuple.Create(new OffsetPoint(line.Item1), new OffsetPoint(line.Item2));
            }

            public Line3D GetLine()
            {
                return new Line3D(Line.Item1.Position, Line.Item2.Position);
            }

            public Line3D GetOrigLine()
            {
                return new Line3D(OriginalLine.Item1.Position, OriginalLine.Item2.Position);
            }
        }

        private static List<List<OffsetLine>> CreateOffsetLines(List<List<Point3D>> points, double offset)
        {
            var res = new List<List<OffsetLine>>();

            foreach (var groupPoints in points)
            {
                var lines = groupPoints.Pairwise((p1, p2) => new Line3D(p1, p2)).ToArray();

                var origTVals = new List<double>();
                var group = new List<OffsetLine>();

                var t = 0.0;
                origTVals.Add(t);
                foreach (var line in lines)
                {
                    t += line.Length;
                    origTVals.Add(t);
                }
                var totalT = origTVals.Last();
                // Cumulative lengths become fractions. Segment lengths 3 and 1 give 0, 0.75 and 1.
                for (int i = 0; i < origTVals.Count; i++)
                    origTVals[i] = origTVals[i] / totalT;

                // The last value is set to exactly 1 so rounding in the division cannot leave the
                // end short of it.
                origTVals[origTVals.Count - 1] = 1;

                for (int i = 0; i < lines.Length; i++)
                {
                    var line = lines[i];
                    // Skipping a segment does not shift indices, because fractions are still read
                    // through i and i + 1.
                    if (line.Length == 0)
                        continue;

                    var line2 = (LineD)line;
                    // A vertical segment has no XY direction, so its ends are shifted along +X by
                    // offset instead.
                    if (line2.Length == 0)
                    {
                        var p1 = new Point3D(line.StartPoint.X + offset, line.StartPoint.Y, line.StartPoint.Z);
                        var p2 = new Point3D(line.EndPoint.X + offset, line.EndPoint.Y, line.EndPoint.Z);
                        var res1 = new OffsetLine(groupPoints, System.Tuple.Create(new OffsetPoint(p1, origTVals[i]), new OffsetPoint(p2, origTVals[i + 1])));

                        group.Add(res1);
                        continue;
                    }

                    // The shifted ends come from PerpendicularPoint at parameters 0 and 1 of the
                    // XY segment. Their heights come from the original 3D ends.
                    var l = line2.PerpendicularPoint(offset, 0);
                    var l2 = line2.PerpendicularPoint(offset, 1);

                    var p = new Point3D(l.X, l.Y, line.StartPoint.Z);
                    var p3 = new Point3D(l2.X, l2.Y, line.EndPoint.Z);

                    var res2 = new OffsetLine(groupPoints, System.Tuple.Create(new OffsetPoint(p, origTVals[i]), new OffsetPoint(p3, origTVals[i + 1])));

                    group.Add(res2);
                }

                res.Add(group);
            }

            return res;
        }

        public List<OffsetPoint> Offset(List<Point3D> points, double offset)
        {
            // The single polyline is wrapped as one group, and Single returns its only result.
            return Offset(new List<List<Point3D>>() {points }, offset).Single();
        }
    }
}
