/*
 * Splits a 3D drain polyline into drain pieces of bounded length. GetExtrema finds the turning
 * points in Z and tags each one with whether the line runs downhill from it. GetDrains cuts the
 * line into runs between consecutive turning points, wrapping around when the line is closed.
 * ProcessSegment then divides each run into equal pieces no longer than the maximum. Orientate
 * reverses uphill pieces and flips the side flag to match, so each emitted drain is ordered from
 * the run's high end toward its low end.
 */
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;

namespace DALSARIO.MiTS.Data.Engine.RoadDrainage
{
    public class DrainLine3D
    {
        /// <summary>
        /// When true, the last point connects back to the first; the first point is not repeated at
        /// the end.
        /// </summary>
        public bool IsClosed { get; set; }

        public bool LeftOfRoad { get; set; }

        public List<Point3D> Points { get; set; }

        public IDrainDimension DrainType { get; set; }

        public IEnumerable<DrainDefinition> GetDrains(double minSpacing, double maxLength)
        {
            if (Points.Count < 2) yield break;
            var extrema = GetExtrema().ToList();
            // Only a closed line can get here with no extrema, e.g. a ring that is flat or never
            // changes direction. The ring is then split into two halves at index 0 and Count / 2.
            if (!extrema.Any())
            {
                if (IsClosed)
                {
                    extrema = new List<KeyValuePair<int, bool>>() { new KeyValuePair<int, bool>(0, true), new KeyValuePair<int, bool>(Points.Count / 2, false) };
                }
                else
                {
                    extrema = new List<KeyValuePair<int, bool>>() { new KeyValuePair<int, bool>(0, true), new KeyValuePair<int, bool>(Points.Count - 1, false) };
                }
            }
            int segments = IsClosed ? extrema.Count : extrema.Count - 1;
            for (int subsec = 0; subsec < segments; subsec++)
            {
                int start = extrema[subsec].Key;
                // Pairing extrema with the next one, using the modulo, lets a closed line's last
                // run wrap back to its first turning point.
                int end = extrema[(subsec + 1) % extrema.Count].Key;
                if (end < start) end += Points.Count;
                bool downhill = extrema[subsec].Value;
                // Concatenating the list with itself lets a wrapped run be taken in one slice.
                // With Count 8, start 6 and end 2 the run becomes 6..10, i.e. points 6, 7, 0, 1,
                // 2.
                var points = Points.Concat(Points).Skip(start).Take(end - start + 1).ToArray();
                // The limit is lowered by 0.001 so that pieces come out under maxLength rather
                // than equal to it.
                foreach (var v in ProcessSegment(points, downhill, minSpacing, maxLength - 0.001))
                {
                    yield return v;
                }
            }
        }

        private IEnumerable<DrainDefinition> ProcessSegment(Point3D[] points, bool downhill, double minSpacing, double maxLength)
        {
            var path = points;
            // Downhill runs start at a high point. Their head is trimmed to where the path leaves
            // a circle of radius minSpacing + 0.01, and the last crossing found wins.
            if (downhill)
            {
                var c = new Circle(points[0].ToPointD(), minSpacing + 0.01);
                for (int i = 1; i < points.Length; i++)
                {
                    var l = new LineD(points[i - 1].ToPointD(), points[i].ToPointD());
                    var intersect = c.LineSegmentIntersection(l);

                    if (intersect.Any())
                    {
                        var pos = intersect.First();
                        double inlinepos = l.MapPointToLinePos(pos);
                        var l2 = new Line3D(points[i - 1], points[i]);
                        var pos2 = l2.Interpolate(inlinepos);
                        path = pos2.Yield().Concat(points.Skip(i)).ToArray();
                    }
                }
            }
            double totallen = path.Pairwise((p1, p2) => new LineD(p1.ToPointD(), p2.ToPointD())).Sum(l => l.Length);

            // Equal pieces: a run of length 25 with a limit of 10 gives count 3 and pieces of
            // about 8.33.
            double count = Math.Ceiling(totallen / maxLength);
            double length = totallen / count;
            var currentSection = new List<Point3D> { path.First() };
            int i1 = 1;
            double subsum = 0;
            for (int i2 = 0; i2 < count; i2++)
            {
                do
                {
                    var lastPoint = currentSection.Last();
                    var l = new LineD(lastPoint.ToPointD(), path[i1].ToPointD());
                    // The edge overshoots the current piece, so it is cut at the interpolated
                    // point. That point closes this piece and opens the next.
                    if (l.Length + subsum > length)
                    {
                        double percent = (length - subsum) / l.Length;

                        var line = new Line3D(currentSection.Last(), path[i1]);

                        var gap = line.Interpolate(percent);
                        currentSection.Add(gap);
                        if (FormsValidDrain(currentSection, minSpacing))
                        {
                            yield return Orientate(currentSection, downhill);
                        }
                        currentSection = new List<Point3D> { gap };
                        subsum = 0;
                        break;
                    }
                    else
                    {
                        subsum += l.Length;
                        currentSection.Add(path[i1]);
                        i1++;
                    }
                } while (i1 < path.Length);
            }
            // The remainder after the last cut is emitted if it is long enough.
            if (FormsValidDrain(currentSection, minSpacing))
            {
                yield return Orientate(currentSection, downhill);
            }
        }

        private bool FormsValidDrain(List<Point3D> points, double minSpacing)
        {
            var p1 = points[0];
            var c = p1.ToPointD();
            var p2 = points.Last().ToPointD();
            // This measures the straight distance between the end points, not the length along the
            // path.
            return c.Distance(p2) >= minSpacing;
        }

        private DrainDefinition Orientate(List<Point3D> input, bool downHill)
        {
            // Reverse works in place on the list that goes into the definition. Reversing the
            // direction swaps which side is left, hence the XOR.
            if (!downHill) input.Reverse();
            bool leftly = downHill ^ LeftOfRoad;
            return new DrainDefinition(input, leftly, DrainType);
        }

        /// <summary>
        /// Each pair holds an index and a flag that is true when the line falls after that point.
        /// In a flat run, the turning point is placed at the middle index of the run.
        /// </summary>
        private IEnumerable<KeyValuePair<int, bool>> GetExtrema()
        {
            if (Points.Any())
            {
                double lz = Points[0].Z;
                bool? down = null;
                bool firstDown = false;
                int startFlat = -1;
                int flatTo = 0;
                for (int i = 1; i < Points.Count; i++)
                {
                    if (Points[i].Z < lz)
                    {
                        if (!down.HasValue)
                        {
                            // flatTo records the end of any leading flat run, which a closed line
                            // later merges with the trailing flat run.
                            flatTo = i - 1;
                            firstDown = true;
                            if (!IsClosed) yield return new KeyValuePair<int, bool>(0, true);
                        }
                        else if (!down.Value)
                        {
                            if (startFlat != -1) yield return new KeyValuePair<int, bool>((startFlat + i - 1) / 2, true);
                            else yield return new KeyValuePair<int, bool>(i - 1, true);
                        }
                        down = true;
                        startFlat = -1;
                    }
                    else if (Points[i].Z > lz)
                    {
                        if (!down.HasValue)
                        {
                            flatTo = i - 1;
                            firstDown = false;
                            if (!IsClosed) yield return new KeyValuePair<int, bool>(0, false);
                        }
                        else if (down.Value)
                        {
                            if (startFlat != -1) yield return new KeyValuePair<int, bool>((startFlat + i - 1) / 2, false);
                            else yield return new KeyValuePair<int, bool>(i - 1, false);
                        }
                        down = false;
                        startFlat = -1;
                    }
                    else
                    {
                        if (startFlat == -1) startFlat = i - 1;
                    }
                    lz = Points[i].Z;
                }
                if (IsClosed)
                {
                    // The wrap-around extremum lies midway through the trailing and leading flats.
                    // With Count 10, startFlat 8 and flatTo 1, (8 + 1 + 10) / 2 % 10 = 9. With no
                    // flats, (10 + 0 + 10) / 2 % 10 = 0.
                    if (startFlat == -1) startFlat = Points.Count;
                    if (down.HasValue && firstDown != down.Value)
                    {
                        yield return new KeyValuePair<int, bool>((startFlat + flatTo + Points.Count) / 2 % Points.Count, !down.Value);
                    }
                }
                else
                {
                    // An open line always gets its last point as an extremum. A line that is flat
                    // throughout runs from 0, as downhill, to the end.
                    if (down.HasValue) yield return new KeyValuePair<int, bool>(Points.Count - 1, !down.Value);
                    else
                    {
                        yield return new KeyValuePair<int, bool>(0, true);
                        yield return new KeyValuePair<int, bool>(Points.Count - 1, false);
                    }
                }
            }
        }
    }
}
