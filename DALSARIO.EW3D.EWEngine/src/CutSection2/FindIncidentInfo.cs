/*
 * Finds where a 2D cut line meets the edges of a single triangle and returns each hit as a
 * position along the cut line paired with its point. An edge lying along the cut line is reported
 * by its two endpoints. Otherwise the bounded crossings with all three edges are collected.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

using PointDictionary = System.Collections.Generic.KeyValuePair<double, DALSARIO.Geometry.PointD>;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    class FindIncidentInfo
    {
        public TriangleD TriangleD { get; private set; }
        public LineD CutLine { get; private set; }

        public FindIncidentInfo(TriangleD triangleD, LineD cutLine)
        {
            TriangleD = triangleD;
            CutLine = cutLine;
        }

        private static List<PointDictionary> Intersection(LineD cutLine, LineD triangleLine)
        {
            PointD pt1;
            double value, valueLine1;
            // Bounded means a crossing counts only when it lies within both segments. The key is the
            // crossing's position along the cut line (value), not along the triangle edge.
            var result = cutLine.Intersection(IntersectionType.OnBoth, triangleLine, out pt1, out value, out valueLine1);

            if (!result) { return new List<PointDictionary>(); }
            return new List<PointDictionary>() { new PointDictionary(value, pt1) };
        }

        /// <summary>
        /// Treats the edge as overlapping when IsLineOverlap accepts it with a tolerance of 0.01.
        /// </summary>
        private static bool GotOverlap(LineD cutLine, LineD triangleLine)
        {
            if (cutLine.IsLineOverlap(0.01, triangleLine)) { return true; }
            
            return false;
        }

        /// <summary>
        /// The bool from IsPointOnLine is ignored, and only the out position is returned. Callers
        /// use it only for edge endpoints already judged to overlap the line.
        /// </summary>
        private static double GetPtOnLine(LineD cutLine, PointD pt)
        {
            double val;
            cutLine.IsPointOnLine(pt, out val);
            return val;
        }

        /// <summary>
        /// When the edge lies along the cut line, returns its two endpoints keyed by their
        /// positions on the cut line. Otherwise returns an empty list.
        /// </summary>
        private static List<PointDictionary> FindLineFullOverlap(LineD cutLine, LineD l1)
        {
            if (GotOverlap(cutLine, l1))
            {

                var val1 = GetPtOnLine(cutLine, l1.StartPoint);
                var val2 = GetPtOnLine(cutLine, l1.EndPoint);

                return new List<PointDictionary>()
                {
                    new PointDictionary( val1, l1.StartPoint),
                    new PointDictionary(val2,l1.EndPoint)
                };
            }

            return new List<PointDictionary>();

        }

        /// <summary>
        /// Overlap is checked edge by edge in the order 12, 23, 31, and the first overlapping edge
        /// ends the search. In that case no crossing points are computed.
        /// </summary>
        public List<PointDictionary> IntersectingPoints()
        {
            var t_line12 = new LineD(TriangleD.Pt1, TriangleD.Pt2);
            var t_line23 = new LineD(TriangleD.Pt2, TriangleD.Pt3);
            var t_line31 = new LineD(TriangleD.Pt3, TriangleD.Pt1);

            var line1 = FindLineFullOverlap(CutLine, t_line12);
            if (line1.Count != 0) { return line1; }

            var line2 = FindLineFullOverlap(CutLine, t_line23);
            if (line2.Count != 0) { return line2; }

            var line3 = FindLineFullOverlap(CutLine, t_line31);
            if (line3.Count != 0) { return line3; }

            // If the line passes exactly through a vertex, both edges meeting there report it, so
            // one position can appear twice. Example: cut (0,0)-(10,0) with triangle
            // (2,-1),(4,1),(6,-1) gives hits at x=3 on edge 12 and x=5 on edge 23, and none on
            // edge 31.
            List<PointDictionary> pts = new List<PointDictionary>();
            pts.AddRange(Intersection(CutLine, t_line12));
            pts.AddRange(Intersection(CutLine, t_line23));
            pts.AddRange(Intersection(CutLine, t_line31));
            return pts;
        }
    }
}
