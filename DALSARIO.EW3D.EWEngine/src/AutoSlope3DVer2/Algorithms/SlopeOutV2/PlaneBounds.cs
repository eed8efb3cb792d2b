/*
 * Holds the boundary lines that limit a slope plane part. PlaneBounds keeps a chain of start
 * bounds and a chain of end bounds, each seeded with one line. A new line is appended only where
 * it intersects the last bound in its chain, and subscribers are told about the appended segment.
 * PlanePartBounds derives the side lines of a part from its top and bottom edges. It also builds
 * an extended bottom line that overshoots or falls short of the bottom edge depending on how the
 * edges lie.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    public class PlaneBounds
    {
        public List<LineD> StartBounds { get; private set; }
        public List<LineD> EndBounds { get; private set; }

        public PlaneBounds(LineD start, LineD end)
        {
            StartBounds = new List<LineD> { start };
            EndBounds = new List<DALSARIO.Geometry.LineD> { end };
        }

        /// <summary>
        /// Raised with the segment just appended to the matching chain.
        /// </summary>
        public event Action<LineD> StartBoundApplied;
        public event Action<LineD> EndBoundApplied;

        public void AddStartBound(LineD line)
        {
            if (AddLine(line, StartBounds))
            {
				StartBoundApplied?.Invoke(StartBounds.Last());
			}
        }
        public void AddEndBound(LineD line)
        {
            if (AddLine(line, EndBounds))
            {
				EndBoundApplied?.Invoke(EndBounds.Last());
			}
        }

        private bool AddLine(LineD line, List<LineD> lines)
        {
            PointD intersectPt = default;
            // A line that misses the last bound is ignored, and no event is raised.
            if (line.IntersectAny(lines.Last(), out intersectPt))
            {
                // The new segment starts at the intersection and points the same way as the first
                // bound, so every segment in a chain shares one sense; its length is that of
                // line.Direction.
                var dir = PointD.Dot(line.Direction, lines.First().Direction) > 0 ? line.Direction : -line.Direction;
                lines.Add(new LineD(intersectPt, intersectPt + dir));
                return true;
            }
            return false;
        }
    }

    public class PlanePartBounds
    {
        public Line3D FirstLine { get; private set; }
        public Line3D LastLine { get; private set; }
        public LineD? AdditionalStartBound { get; set; }
        public LineD? AdditionalEndBound { get; set; }
        public LineD ExtendedBottomLine { get; private set; }

        public PlanePartBounds(Line3D topLine, Line3D bottomLine)
        {
            // FirstLine joins the start points of top and bottom, and LastLine joins their end
            // points.
            FirstLine = new Line3D(topLine.StartPoint, bottomLine.StartPoint);
            LastLine = new Line3D(topLine.EndPoint, bottomLine.EndPoint);

            var topLineD = (LineD)topLine;
            var bottomLineD = (LineD)bottomLine;

            // When top and bottom run opposite ways in plan, the extended line is built from
            // offset copies of the edges rather than from the side lines.
            if (topLineD.Length > 0 && PointD.Dot(topLineD.Direction, bottomLineD.Direction) < 0)
            {
                // we go opposite directions
                double removePointDistance = topLine.Length > 0
                    ? Math.Max(topLineD.PendDistToLine(bottomLineD.StartPoint), topLineD.PendDistToLine(bottomLineD.EndPoint))
                    : bottomLineD.PendDistToLine(topLineD.EndPoint);
                // modify top and bottom line to account for the removal
                LineD first = default;
                if (topLineD.Length > 0)
                {
                    // The top is offset by 1.1 times the larger distance of the bottom's ends; the
                    // bottom offset by −0.1 times that distance and reversed replaces it if that
                    // copy is longer.
                    first = topLineD.ParallelLine(removePointDistance * 1.1);
                }
                if (bottomLineD.Length > 0)
                {
                    var parallel = bottomLineD.ParallelLine(removePointDistance * -0.1);
                    var second = parallel.Reverse();
                    if (second.Length > first.Length)
                    {
                        first = second;
                    }
                }
                ExtendedBottomLine = new LineD(first.Interpolate(-0.1), first.Interpolate(1.1));
            }
            else
            {
                // Starts from points 10% beyond the bottom end of each side line; a point that
                // falls on the bottom edge's left side is pulled back to 0.9, and its end
                // parameter then trims by 10% instead of extending.
                var fPt = (PointD)FirstLine.Interpolate(1.1);
                var sPt = (PointD)LastLine.Interpolate(1.1);
                var t = -0.1;
                var endS = 1.1;
                if (bottomLineD.Length > 0)
                {
                    if (Epsilon.WithValue(1e-20, () => bottomLineD.IsPtOnLeftSide(fPt)))
                    {
                        t = 0.1;
                        fPt = (PointD)FirstLine.Interpolate(0.9);
                    }
                    if (Epsilon.WithValue(1e-20, () => bottomLineD.IsPtOnLeftSide(sPt)))
                    {
                        endS = 0.9;
                        sPt = (PointD)LastLine.Interpolate(0.9);
                    }
                }
                ExtendedBottomLine = new LineD(fPt, sPt);
                // The line is oriented to follow the top edge, or the bottom edge when the top has
                // zero length.
                if (topLine.Length != 0 && PointD.Dot(topLineD.Direction, ExtendedBottomLine.Direction) < 0)
                {
                    // reverse
                    ExtendedBottomLine = ExtendedBottomLine.Reverse();
                }
                else if (topLine.Length == 0 && PointD.Dot(ExtendedBottomLine.Direction, bottomLineD.Direction) < 0)
                {
                    // reverse
                    ExtendedBottomLine = ExtendedBottomLine.Reverse();
                }
                // The parameters are applied after any reversal; the defaults −0.1 and 1.1 stretch
                // each end by 10%.
                ExtendedBottomLine = new LineD(ExtendedBottomLine.Interpolate(t), ExtendedBottomLine.Interpolate(endS));
            }
        }
    }
}
