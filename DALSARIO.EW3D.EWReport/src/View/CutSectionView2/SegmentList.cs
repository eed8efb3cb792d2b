/*
 * Indexes section line segments by their x range so the heights of one segment type can be read at
 * any x. AddSegment files each segment under whole-unit start and end keys and merges ranges that
 * share a start key. Stab finds the ranges around the truncated x, tests the segments filed at
 * their ends against the exact x, and interpolates heights in insertion order. GetSegments returns
 * the stored segments of one type.
 */
using DALSARIO.Geometry;
using System;
using System.Linq;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2
{
    public class SegmentList
    {
        public enum SegmentType
        {
            Terrain,
            Platform,
            Earthworks,
            Ogl
        }

        /// <summary>
        /// Insertion counter; it gives each stored segment its own id and fixes the order in which
        /// Stab returns heights.
        /// </summary>
        private int segmentCount;
        /// <summary>
        /// Start key to end key of each range; keys are x values rounded to two places and then
        /// truncated to whole units.
        /// </summary>
        private readonly SortedDictionary<double, double> _segments;
        /// <summary>
        /// Key, a range start or end, to the segments filed there, each tagged with its type and
        /// insertion id.
        /// </summary>
        private readonly SortedDictionary<double, HashSet<Tuple<SegmentType, int, LineD>>> _segmentInfo;

        public SegmentList()
        {
            this._segments = new SortedDictionary<double, double>();
            this._segmentInfo = new SortedDictionary<double, HashSet<Tuple<SegmentType, int, LineD>>>();
        }

        public void AddSegment(LineD segment, SegmentType type)
        {
            // Rounding first keeps a near-integer x from losing a unit: 12.996 rounds to 13.00 and
            // truncates to 13, while 12.994 becomes 12.
            var startX = System.Math.Truncate(System.Math.Round(segment.StartPoint.X, 2));
            var endX = System.Math.Truncate(System.Math.Round(segment.EndPoint.X, 2));
            // Segments whose ends fall in the same whole unit, e.g. x 5.2 to 5.8, are not stored.
            if (DALSARIO.Geometry.Epsilon.IsEqual(startX, endX, double.Epsilon))
            {
                return; // ignore small segment
            }

            // A second segment with the same start key widens the range when it ends further out,
            // otherwise it reuses the existing end key.
            if (!this._segments.ContainsKey(startX))
            {
                this._segments[startX] = endX;
                // The start may already exist as another range's end key, so its bucket is only
                // created when absent.
                if (!this._segmentInfo.ContainsKey(startX))
                {
                    this._segmentInfo[startX] = new HashSet<Tuple<SegmentType, int, LineD>>();
                }

                if (!this._segmentInfo.ContainsKey(endX))
                {
                    this._segmentInfo[endX] = new HashSet<Tuple<SegmentType, int, LineD>>();
                }
            }
            else if (endX > this._segments[startX])
            {
                this._segments[startX] = endX;
                if (!this._segmentInfo.ContainsKey(endX))
                {
                    this._segmentInfo[endX] = new HashSet<Tuple<SegmentType, int, LineD>>();
                }
            }
            else
            {
                // The segment is filed under the existing, longer range end instead of its own end
                // key.
                endX = this._segments[startX];
            }

            // Each segment goes into both of its buckets under its own id.
            this._segmentInfo[startX].Add(Tuple.Create(type, this.segmentCount, segment));
            this._segmentInfo[endX].Add(Tuple.Create(type, this.segmentCount, segment));
            this.segmentCount++;
        }

        /// <summary>
        /// Runs lazily as an iterator, so nothing is searched until the caller enumerates the
        /// result.
        /// </summary>
        public IEnumerable<double> Stab(double x, SegmentType type)
        {
            // Ranges are matched on the truncated x by scanning all of them, but the segments
            // found are tested against the exact x.
            var queryX = System.Math.Truncate(x);
            var containingSegments = this._segments.Where(p => queryX >= p.Key && queryX <= p.Value);
            var targetSegmentLines = new HashSet<Tuple<SegmentType, int, LineD>>();
            // A segment matches when it has the requested type and x lies within Epsilon of an end
            // or strictly between its start and end X.
            var match = new Func<Tuple<SegmentType, int, LineD>, bool>(t =>
            {
                if (t.Item1 == type)
                {
                    if (System.Math.Abs(t.Item3.StartPoint.X - x) < DALSARIO.Geometry.Epsilon.Value ||
                        System.Math.Abs(t.Item3.EndPoint.X - x) < DALSARIO.Geometry.Epsilon.Value)
                    {
                        return true;
                    }

                    return x > t.Item3.StartPoint.X && x < t.Item3.EndPoint.X;
                }

                return false;
            });
            foreach (var segment in containingSegments)
            {
                foreach (var t in this._segmentInfo[segment.Key].Where(match).ToList())
                {
                    targetSegmentLines.Add(t);
                }

                foreach (var t in this._segmentInfo[segment.Value].Where(match).ToList())
                {
                    targetSegmentLines.Add(t);
                }
            }

            if (targetSegmentLines.Count == 0)
            {
                yield break;
            }

            // Heights come out in insertion order, not sorted by height.
            var sortedTargetSegments = targetSegmentLines.OrderBy(t => t.Item2).Select(t => t.Item3).ToList();
            var lastHeight = double.NaN;
            foreach (var targetSegment in sortedTargetSegments)
            {
                if (System.Math.Abs(targetSegment.StartPoint.X - x) < DALSARIO.Geometry.Epsilon.Value ||
                    (x > targetSegment.StartPoint.X && x < targetSegment.EndPoint.X) ||
                     System.Math.Abs(targetSegment.EndPoint.X - x) < DALSARIO.Geometry.Epsilon.Value)
                {
                    // param is the fraction along the segment's x span, e.g. x 15 on a segment
                    // from 10 to 20 gives 0.5; Abs keeps it non-negative.
                    var param = System.Math.Abs((x - targetSegment.StartPoint.X) / (targetSegment.EndPoint.X - targetSegment.StartPoint.X));
                    var val = targetSegment.Interpolate(param).Y;
                    // A height equal to the one just returned is skipped, so two segments meeting
                    // at x yield their shared point once.
                    if (System.Math.Abs(val - lastHeight) < DALSARIO.Geometry.Epsilon.Value)
                    {
                        continue;
                    }

                    lastHeight = val;
                    yield return val;
                }
            }
        }

        public List<LineD> GetSegments(SegmentType type)
        {
            // Each segment sits in two buckets, so Distinct drops the second copy.
            return this._segmentInfo.Values.SelectMany(s => s.Where(t => t.Item1 == type).Select(t => t.Item3)).Distinct().ToList();
        }
    }
}
