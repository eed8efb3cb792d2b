/*
 * Keeps two opposite, parallel sides of the given segments as 3D lines whose heights come from a
 * SubPlatform2: TopLine is the higher one and BottomLine the lower. The constructor runs Init at
 * once. SlopeSymbolGenerator passes the edges of a minimum-area bounding box.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport.AutoslopeDraw
{
    /// <summary>
    /// 彷照tunnel範本定義的創作區域
    /// </summary>
    public class DrawingArea
    {
        /// <summary>
        /// Init reads the first two entries, so at least two segments are needed.
        /// </summary>
        private readonly List<LineD> lineSegments;

        private readonly SubPlatform2 platform;

        public DrawingArea(List<LineD> lineSegments, SubPlatform2 platform)
        {
            this.lineSegments = lineSegments;
            this.platform = platform;
            this.Init();
        }

        public double GetZ(double x, double y)
        {
            return this.platform.GetZ(new PointD(x, y));
        }

        public double GetZ(PointD pt)
        {
            return this.platform.GetZ(pt);
        }

        public void Init()
        {
            var startOffset = (LineD)this.platform.SlopeStartEdge;

            var line1 = this.lineSegments.First();
            var line2 = this.lineSegments[1];

            // The absolute dot product of unit vectors measures alignment regardless of direction.
            // A segment along x against a slope start edge along x scores 1, and one along y
            // scores 0, so the x segment becomes topLine.
            var line1Dot = System.Math.Abs(PointD.Dot(line1.UnitVector(), startOffset.UnitVector()));
            var line2Dot = System.Math.Abs(PointD.Dot(line2.UnitVector(), startOffset.UnitVector()));

            var topLine = line1Dot > line2Dot ? line1 : line2;

            // The partner is any other segment parallel to topLine within Epsilon.
            var botLine = lineSegments.Find(
                (line) => !line.Equals(topLine) &&
                          line.IsLineParallelEx(topLine, Epsilon.Value));

            this.TopLine = new Line3D(topLine.StartPoint.X, topLine.StartPoint.Y, this.platform.GetZ(topLine.StartPoint),
                topLine.EndPoint.X, topLine.EndPoint.Y, this.platform.GetZ(topLine.EndPoint));
            this.BottomLine = new Line3D(botLine.StartPoint.X, botLine.StartPoint.Y, this.platform.GetZ(botLine.StartPoint),
                botLine.EndPoint.X, botLine.EndPoint.Y, this.platform.GetZ(botLine.EndPoint));

            //設定第一條設定為top

            if (this.TopLine.MidPoint.Z < this.BottomLine.MidPoint.Z)
            {
                (this.TopLine, this.BottomLine) = (this.BottomLine, this.TopLine);
            }

            //設定第二條設定為bottom
            if (!((LineD)this.BottomLine).IsPtOnLeftSide((PointD)this.TopLine.MidPoint))
            {
                // Reversed so that TopLine's midpoint lies on BottomLine's left.
                this.BottomLine = this.BottomLine.Reverse();
            }
        }

        public Line3D TopLine { get; private set; }

        public Line3D BottomLine { get; private set; }
    }
}
