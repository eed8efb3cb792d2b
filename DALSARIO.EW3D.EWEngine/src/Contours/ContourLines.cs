/*
 * Holds one joined contour chain as points, together with the level it lies at.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.Contours
{
    public class ContourLines
    {
        public List<LineD> Lines
        {
            get
            {
                var lines = new List<LineD>();
                // i stops at Count - 2, so the modulo never wraps. The result is an open chain
                // with no closing segment, and fewer than two points give no segments.
                for(int i=0 ;i < Points.Count-1;++i)
                {
                    lines.Add(new LineD(Points[i], Points[(i + 1) % Points.Count]));
                }
                return lines;
            }
        }
        public List<PointD> Points { get; set; }
        public double ZLevel { get; private set; }

        public ContourLines(double zLevel, List<PointD> points)
        {
            ZLevel = zLevel;
            Points = points;
        }
    }
}
