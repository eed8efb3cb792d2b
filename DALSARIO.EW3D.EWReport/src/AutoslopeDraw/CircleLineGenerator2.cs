/*
 * Lays a chain of arcs along successive base lines, each with a chord of 2 × radius and its apex
 * raised radius toward the side set by the top lines. Generate hands a SpecialArcManipulator a
 * base-line index and a distance along that line. It reads back the arc plus the next index and
 * position, and repeats until the index passes the last base line or the position is NaN. An arc
 * whose chord does not fit on its line ends on a later base line, where a circle round its chord
 * midpoint meets that line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport.AutoslopeDraw
{
    public class CircleLineGenerator2 : ICircleLineGenerator
    {
        public List<Arc> Generate(PlatFormCondition platFormCondition, SubPlatform subPlatform)
        {
            // A zero radius or no base lines gives no arcs; the arcs themselves use MaxPlanValue
            // as their radius.
            if (subPlatform.Radius == 0)
            {
                return new List<Arc>();
            }
            var arcs = new List<Arc>();
            var baseLines = subPlatform.GetBaseLines();
            if (baseLines.Count == 0)
            {
                return new List<Arc>();
            }

            int currIndex = 0;
            double currPosition = 0d;
            var topLines = subPlatform.GetTopLines();

            var maxPlatValue = subPlatform.MaxPlanValue();
            var core = new SpecialArcManipulator(topLines, baseLines, maxPlatValue);
            do
            {
                core.GenerateArc(currIndex, currPosition);
                arcs.Add(core.GeneratedArc);
                currIndex = core.NextBaseIndex;
                currPosition = core.NextPos;
            }
            while (currIndex < baseLines.Count && !double.IsNaN(currPosition));
            return arcs;
        }

        /// <summary>
        /// Arc over the base-line chord from dist1 to dist1 + 2·radius, with its apex raised radius
        /// from the chord midpoint along the reversed perpendicular to the top line's midpoint. For
        /// example, dist1 3 and radius 2 span 3 to 7, with the apex 2 off position 5.
        /// </summary>
        private static Arc CreateArc(double dist1, double radius, LineD baseLine, LineD topLine)
        {
            var startPt = baseLine.Interpolate_Abs(dist1);
            var endPt = baseLine.Interpolate_Abs(dist1 + 2 * radius);
            var midOnBaseLine = baseLine.Interpolate_Abs(dist1 + radius);
            var normalLine = baseLine.GetPerpLine(topLine.MidPoint).Reverse();
            var direction = normalLine.UnitVector();
            var centerLine = new LineD(midOnBaseLine, midOnBaseLine + direction);
            var arcMidPt = centerLine.Interpolate_Abs(radius);
            return Arc.CreateArc(startPt, arcMidPt, endPt);
        }

        /// <summary>
        /// Each GenerateArc call overwrites GeneratedArc and NextBaseIndex, and also NextPos except
        /// when no later base line is long enough.
        /// </summary>
        class SpecialArcManipulator
        {
            public List<Line3D> TopLines { get; set; }

            public List<Line3D> BaseLines { get; set; }

            public int NextBaseIndex { get; private set; }
            public double NextPos { get; private set; }
            public Arc GeneratedArc { get; private set; }

            /// <summary>
            /// arc的半径值
            /// </summary>
            public double Radius { get; set; }

            public SpecialArcManipulator(List<Line3D> topLines, List<Line3D> baseLines, double radius)
            {
                Radius = radius;
                TopLines = topLines;
                BaseLines = baseLines;
            }

            /// <summary>
            /// Casts a unit-length line from the base line's midpoint along its perpendicular and
            /// returns its first hit on a top-line segment, in list order, or PointD.Empty; this
            /// hit sets the side the arcs rise toward.
            /// </summary>
            private static PointD InterseptPts(List<LineD> topLines, LineD baseLine)
            {
                var perpendicularUnitVector = baseLine.PerpendicularUnitVector();
                var extendedBaseLine = new LineD(baseLine.MidPoint, baseLine.MidPoint + perpendicularUnitVector);
                foreach (var topLine in topLines)
                {
                    PointD interSectionPt;
                    if (extendedBaseLine.Intersection(IntersectionType.OnSecondLine, topLine, out interSectionPt))
                    {
                        return interSectionPt;
                    }
                }
                return PointD.Empty;
            }
            /// <summary>
            /// Like the outer CreateArc, but the apex direction comes from the top-line hit of
            /// InterseptPts.
            /// </summary>
            private static Arc CreateArc(double dist1, double radius, LineD baseLine, List<LineD> topLine)
            {
                var secondDistance = InterseptPts(topLine, baseLine);
                var pt1 = baseLine.Interpolate_Abs(dist1);
                var pt3 = baseLine.Interpolate_Abs(dist1 + 2 * radius);
                var pt2OnBaseLine = baseLine.Interpolate_Abs(dist1 + radius);
                var normalLine = baseLine.GetPerpLine(secondDistance).Reverse();
                var unitVector = normalLine.UnitVector();
                var centerLine = new LineD(pt2OnBaseLine, pt2OnBaseLine + unitVector);
                var pt2 = centerLine.Interpolate_Abs(radius);
                return Arc.CreateArc(pt1, pt2, pt3);
            }
            /// <summary>
            /// Sums the whole lengths of the lines after the current one and returns the first
            /// index where the sum exceeds the radius, else Count. Radius 5 with next lengths 2 and
            /// 4 gives sums 2 then 6, so current + 2 is returned.
            /// </summary>
            private int FindNextBaseIndex(int currBaseIndex)
            {
                double currDist = 0;
                for (int i = currBaseIndex + 1; i < BaseLines.Count; i++)
                {
                    currDist += BaseLines[i].Length;
                    if (currDist > Radius)
                    {
                        return i;
                    }
                }
                return BaseLines.Count;
            }

            /// <summary>
            /// Distance along the line of the arc's start when it projects within the segment
            /// (fraction 0 to 1), else the end point's projected distance, which may lie outside.
            /// </summary>
            private double GetIntersectPositionArcLine(LineD lineD, Arc arc)
            {
                var startLen = lineD.MapPointToLinePos(arc.StartPoint);
                if (startLen >= 0 && startLen <= 1)
                {
                    return startLen * lineD.Length;
                }
                return lineD.MapPointToLinePos(arc.EndPoint) * lineD.Length;
            }
            public void GenerateArc(int currBaseIndex, double currPos)
            {
                var currBaseLine = (LineD)this.BaseLines[currBaseIndex];
                var pt1 = currBaseLine.Interpolate_Abs(currPos);
                var pt2OnBaseLine = currBaseLine.Interpolate_Abs(currPos + Radius);
                // With line length 10 and radius 2, the arcs at 0 and 4 fit, while the one at 8
                // needs 12 and spills over.
                if (currPos + 2 * Radius > currBaseLine.Length)
                {
                    NextBaseIndex = FindNextBaseIndex(currBaseIndex);
                    // With no later line, the arc is placed past the current line's end, NextPos
                    // is not updated, and the caller stops on the index.
                    if (NextBaseIndex >= this.BaseLines.Count)
                    {
                        GeneratedArc = CreateArc(currPos, this.Radius, currBaseLine, this.TopLines.Select(topLine => (LineD)topLine).ToList());
                        return;
                    }

                    var nextBaseLine = (LineD)this.BaseLines[NextBaseIndex];
                    var pt2OnBaseLine2 = nextBaseLine.MapPointToLinePos(pt2OnBaseLine);
                    var distance = nextBaseLine.GetPerpLine(pt2OnBaseLine).Length;
                    var secondOffset = Math.Sqrt(Radius * Radius - distance * distance);
                    // The end point is where a circle of the radius round the chord midpoint meets
                    // the next line, ahead of the midpoint's projection. Distance d gives the
                    // offset √(r² − d²), turned into a fraction of the line: r 2 and d 1.2 give
                    // 1.6, and d above r gives NaN.
                    var pt3 = nextBaseLine.Interpolate(pt2OnBaseLine2 + secondOffset / nextBaseLine.Length);
                    var secondDistance = InterseptPts(this.TopLines.Select(topLine1 => (LineD)topLine1).ToList(), currBaseLine);
                    var normalLine = currBaseLine.GetPerpLine(secondDistance).Reverse();
                    var unitVector = normalLine.UnitVector();
                    var centerLine = new LineD(pt2OnBaseLine, pt2OnBaseLine + unitVector);
                    var pt2 = centerLine.Interpolate_Abs(Radius);
                    GeneratedArc = Arc.CreateArc(pt1, pt2, pt3);
                    // The next arc starts where this arc's start or end projects onto the next
                    // line.
                    NextPos = GetIntersectPositionArcLine(nextBaseLine, GeneratedArc);
                    GetRerr(currBaseLine, nextBaseLine, currPos);
                }
                else
                {
                    NextBaseIndex = currBaseIndex;
                    GeneratedArc = CreateArc(currPos, this.Radius, currBaseLine, this.TopLines.Select(topLine => (LineD)topLine).ToList());
                    // The chord fits, so the next arc follows directly on the same line.
                    NextPos = currPos + 2 * Radius;
                }
            }

            /// <summary>
            /// Radius minus the length left after currPos, times the sine of the angle between the
            /// two lines' directions, converted from degrees.
            /// </summary>
            private double GetRerr(LineD baseLine, LineD baseLine2, double currPos)
            {
                var leftHalf = baseLine.Length - currPos;
                var angle = XMath.Deg2Rad(XMath.GetAngleBetween2Vec2D(baseLine.UnitVector(), baseLine2.UnitVector()));
                var err = (Radius - leftHalf) * Math.Sin(angle);
                return err;

            }
        }


    }
}
