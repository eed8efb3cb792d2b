/*
 * Describes one polygon segment by its start point Pt1 and up to two more points, and expands it
 * into the points to append to an outline. With only Pt1 it yields Pt1; with Pt2 it yields a
 * straight end; with Pt3 it samples either an arc through the three points or, for
 * InputType.Curve, a quadratic Bezier curve with Pt2 as control point. The first sample is
 * skipped, so the start point is not repeated.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.VM.InputModes;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class SegmentDefinition
    {
        /// <summary>
        /// Number of pieces a sampled arc or curve is split into.
        /// </summary>
        private readonly int _curveSegments;

        public InputType Type { get; }

        public PointD Pt1 { get; }

        public PointD? Pt2 { get; }

        public PointD? Pt3 { get; }

        public Arc GetArc()
        {
            // Pt2 and Pt3 must both be set; Value throws on either being null.
            return Arc.CreateArc2(this.Pt1, this.Pt2.Value, this.Pt3.Value);
        }

        public IEnumerable<PointD> Points
        {
            get
            {
                // Bezier curves are always sampled; an arc is sampled if one through the three points
                // can be built, otherwise the code falls back to Pt2 and Pt3.
                if (Pt3 != null)
                {
                    Arc a = GetArc();
                    // GetArc also runs for curves, so a segment with Pt3 also needs Pt2.
                    if (a != null || Type == InputType.Curve)
                    {
                        PointD[] points;
                        if (Type == InputType.Curve)
                        {
                            PointD[] bc = new PointD[3];
                            bc[0] = Pt1;
                            bc[1] = Pt2.Value;
                            bc[2] = Pt3.Value;
                            points = GetBezierApproximation(bc, _curveSegments);
                        }
                        else
                        {
                            points = a.GetSegment(_curveSegments);
                        }

                        foreach (var p in points.Skip(1))
                        {
                            yield return p;
                        }
                        yield break;
                    }
                }

                // Straight fallback: Pt2, then Pt3 when an arc could not be built.
                if (Pt2 != null)
                {
                    yield return Pt2.Value;
                    if (Pt3 != null)
                        yield return Pt3.Value;
                    yield break;
                }

                // Only reached by a start segment with no further points.
                yield return Pt1;
            }
        }

        /// <summary>
        /// Samples count + 1 evenly spaced parameters; with 10 pieces t runs 0, 0.1, ..., 1, giving
        /// 11 points, of which Points yields the last 10.
        /// </summary>
        static PointD[] GetBezierApproximation(PointD[] controlPoints, int outputSegmentCount)
        {
            var points = new PointD[outputSegmentCount + 1];
            for (int i = 0; i <= outputSegmentCount; i++)
            {
                double t = (double)i / outputSegmentCount;
                points[i] = GetBezierPoint(t, controlPoints, 0, controlPoints.Length);
            }
            return points;
        }

        /// <summary>
        /// De Casteljau recursion: the point at t is the linear blend of the points from the first
        /// and last count - 1 control points; for three points at t = 0.5 it is the midpoint of the
        /// two edge midpoints.
        /// </summary>
        static PointD GetBezierPoint(double t, PointD[] controlPoints, int index, int count)
        {
            if (count == 1) return controlPoints[index];
            var p1 = GetBezierPoint(t, controlPoints, index, count - 1);
            var p2 = GetBezierPoint(t, controlPoints, index + 1, count - 1);
            return new PointD((1 - t) * p1.X + t * p2.X, (1 - t) * p1.Y + t * p2.Y);
        }

        public SegmentDefinition(InputType type, PointD pt1, PointD? pt2 = null, PointD? pt3 = null, int curveSegments = 10)
        {
            this.Type = type;
            this.Pt1 = pt1;
            this.Pt2 = pt2;
            this.Pt3 = pt3;
            _curveSegments = curveSegments;
        }
    }
}
