// Stand-in for devDept Eyeshot's ear-clipping triangulation (devDept.Eyeshot.Triangulation.EarClipping):
// own code that triangulates a simple polygon by cutting off ears.
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

namespace devDept.Eyeshot.Triangulation
{
    /// <summary>
    /// Triangulates one outer contour. The triangles keep the contour's winding and index the
    /// contour's points. Holes are not supported by this stand-in.
    /// </summary>
    public class EarClipping
    {
        private readonly List<Point2D> _contour;

        /// <param name="contoursClosed">true when the contour repeats its first point at the end; the
        /// repeated point is then dropped.</param>
        public EarClipping(IList<Point2D> outerContour, IList<IList<Point2D>> holes, bool contoursClosed)
        {
            if (holes != null && holes.Count > 0)
            {
                throw new NotSupportedException("Holes are not supported by this triangulation.");
            }
            _contour = outerContour.ToList();
            int last = _contour.Count - 1;
            if (contoursClosed && last > 0 && _contour[0].X == _contour[last].X && _contour[0].Y == _contour[last].Y)
            {
                _contour.RemoveAt(last);
            }
        }

        public void Triangulate(out Point2D[] vertices, out IndexTriangle[] triangles)
        {
            vertices = _contour.ToArray();
            triangles = Clip(_contour.Select(pt => (pt.X, pt.Y)).ToList()).ToArray();
        }

        /// <summary>
        /// Cuts ears off the polygon until three corners are left. An ear is a convex corner whose
        /// triangle holds no other corner. Where no ear is found (a degenerate outline) a straight
        /// corner is dropped, or else the most convex corner is cut all the same.
        /// </summary>
        internal static List<IndexTriangle> Clip(IList<(double X, double Y)> pts)
        {
            var triangles = new List<IndexTriangle>();
            double area = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                var next = pts[(i + 1) % pts.Count];
                area += pts[i].X * next.Y - next.X * pts[i].Y;
            }
            int winding = Math.Sign(area);
            if (winding == 0)
            {
                return triangles;
            }

            var corners = Enumerable.Range(0, pts.Count).ToList();
            while (corners.Count > 3)
            {
                int n = corners.Count;
                int cut = Enumerable.Range(0, n).Where(i => IsEar(pts, corners, i, winding)).DefaultIfEmpty(-1).First();
                bool emit = true;
                if (cut < 0)
                {
                    var turns = Enumerable.Range(0, n).Select(i => winding * Turn(pts, corners, i)).ToList();
                    cut = turns.IndexOf(0);
                    emit = cut < 0;
                    if (emit)
                    {
                        cut = turns.IndexOf(turns.Max());
                    }
                }
                if (emit)
                {
                    triangles.Add(new IndexTriangle(corners[(cut + n - 1) % n], corners[cut], corners[(cut + 1) % n]));
                }
                corners.RemoveAt(cut);
            }
            if (corners.Count == 3 && Turn(pts, corners, 1) != 0)
            {
                triangles.Add(new IndexTriangle(corners[0], corners[1], corners[2]));
            }
            return triangles;
        }

        /// <summary>
        /// Cross product of the two edges at corner i: positive for a left turn.
        /// </summary>
        private static double Turn(IList<(double X, double Y)> pts, List<int> corners, int i)
        {
            int n = corners.Count;
            var a = pts[corners[(i + n - 1) % n]];
            var b = pts[corners[i]];
            var c = pts[corners[(i + 1) % n]];
            return Cross(a, b, c);
        }

        private static double Cross((double X, double Y) a, (double X, double Y) b, (double X, double Y) c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        private static bool IsEar(IList<(double X, double Y)> pts, List<int> corners, int i, int winding)
        {
            int n = corners.Count;
            if (winding * Turn(pts, corners, i) <= 0)
            {
                return false;
            }
            var a = pts[corners[(i + n - 1) % n]];
            var b = pts[corners[i]];
            var c = pts[corners[(i + 1) % n]];
            for (int j = 0; j < n; j++)
            {
                var p = pts[corners[j]];
                if (p == a || p == b || p == c)
                {
                    continue;
                }
                // Inside or on the border of the triangle: cutting here would cross the outline.
                if (winding * Cross(a, b, p) >= 0 && winding * Cross(b, c, p) >= 0 && winding * Cross(c, a, p) >= 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
