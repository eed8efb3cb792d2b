// Stand-in for VectorDraw's construction helpers (VectorDraw.Geometry: Globals, gPoint.Polar,
// gPoints.makeClosed, Box corners, Matrix to GDI points, and the GpcWrapper polygon-to-mesh
// conversion): they compute. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Generics;
using VectorDraw.Geometry.GpcWrapper;

namespace VectorDraw.Geometry
{
    public partial class gPoint
    {
        /// <summary>The point at distance from pt in the direction angle (radians) in plan.</summary>
        public static gPoint Polar(gPoint pt, double angle, double distance)
            => new gPoint(pt.x + distance * Math.Cos(angle), pt.y + distance * Math.Sin(angle), pt.z);
    }

    public partial class gPoints
    {
        /// <summary>Repeats the first point at the end when the last one is not already there.</summary>
        public void makeClosed()
        {
            if (items.Count > 1 && !items[0].AreEqual(items[items.Count - 1])) items.Add(new gPoint(items[0]));
        }
    }

    public partial class Box
    {
        public gPoint UpperLeft => new gPoint(Left, Top, ZMin);
        public gPoint LowerRight => new gPoint(Right, Bottom, ZMin);
    }

    public partial class Matrix
    {
        /// <summary>The transformed point as a GDI point, rounded to whole pixels.</summary>
        public System.Drawing.Point Transform2GDIPoint(gPoint pt)
        {
            var p = Transform(pt);
            return new System.Drawing.Point((int)Math.Round(p.x), (int)Math.Round(p.y));
        }
    }

    public static partial class Globals
    {
        /// <summary>The centre of the circle through three points in plan; null when they are in line.</summary>
        public static gPoint getCircleCenFrom3Pts(gPoint p1, gPoint p2, gPoint p3)
        {
            double bx = p2.x - p1.x, by = p2.y - p1.y, cx = p3.x - p1.x, cy = p3.y - p1.y;
            double d = 2 * (bx * cy - by * cx);
            if (Math.Abs(d) <= DefaultPointEquality) return null;
            double b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
            return new gPoint(p1.x + (cy * b2 - by * c2) / d, p1.y + (bx * c2 - cx * b2) / d, p1.z);
        }

        /// <summary>
        /// The arc from p1 through p2 to p3: centre, radius and the start and end angles (radians,
        /// counter-clockwise); false when the points are in line.
        /// </summary>
        public static bool ArcFrom3Points(gPoint p1, gPoint p2, gPoint p3, out gPoint center, out double radius, out double startAngle, out double endAngle)
        {
            center = getCircleCenFrom3Pts(p1, p2, p3);
            radius = startAngle = endAngle = 0;
            if (center == null) { center = new gPoint(); return false; }
            radius = center.Distance2D(p1);
            bool counterClockwise = (p2.x - p1.x) * (p3.y - p1.y) - (p2.y - p1.y) * (p3.x - p1.x) > 0;
            startAngle = GetAngle(center, counterClockwise ? p1 : p3);
            endAngle = GetAngle(center, counterClockwise ? p3 : p1);
            return true;
        }

        /// <summary>True when point lies on the segment from start to end.</summary>
        public static bool PointOnLine(gPoint start, gPoint end, gPoint point)
        {
            double length = start.Distance3D(end);
            return Math.Abs(start.Distance3D(point) + point.Distance3D(end) - length) <= DefaultLengthEquality * Math.Max(1.0, length);
        }

        /// <summary>The closed polygons split into triangles (ear clipping in plan).</summary>
        public static ClippingPolyFace ConvertToMesh(vdArray<gPoints> polygons)
        {
            var res = new ClippingPolyFace();
            foreach (var polygon in polygons)
            {
                var pts = polygon.ToList();
                if (pts.Count > 1 && pts[0].AreEqual(pts[pts.Count - 1])) pts.RemoveAt(pts.Count - 1);
                int first = res.vertices.Count;
                res.vertices.AddRange(pts.Select(p => new ClippingVertex(p)));
                double area = 0;
                for (int i = 0; i < pts.Count; i++) area += pts[i].x * pts[(i + 1) % pts.Count].y - pts[(i + 1) % pts.Count].x * pts[i].y;
                var left = Enumerable.Range(0, pts.Count).ToList();
                while (left.Count > 2)
                {
                    int n = left.Count, ear = -1;
                    for (int i = 0; i < n && ear < 0; i++)
                    {
                        gPoint a = pts[left[(i + n - 1) % n]], b = pts[left[i]], c = pts[left[(i + 1) % n]];
                        if (Cross(a, b, c) * Math.Sign(area) <= 0) continue;
                        if (!left.Where(k => k != left[(i + n - 1) % n] && k != left[i] && k != left[(i + 1) % n]).Any(k => Inside(pts[k], a, b, c))) ear = i;
                    }
                    if (ear < 0) ear = 0;
                    foreach (var k in new[] { left[(ear + n - 1) % n], left[ear], left[(ear + 1) % n], left[(ear + 1) % n] }) res.facelist.Add(first + k + 1);
                    res.facelist.Add(256);
                    left.RemoveAt(ear);
                }
            }
            return res;
        }

        private static double Cross(gPoint a, gPoint b, gPoint c) => (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);

        private static bool Inside(gPoint p, gPoint a, gPoint b, gPoint c)
        {
            double d1 = Cross(a, b, p), d2 = Cross(b, c, p), d3 = Cross(c, a, p);
            return !((d1 < 0 || d2 < 0 || d3 < 0) && (d1 > 0 || d2 > 0 || d3 > 0));
        }
    }
}

namespace VectorDraw.Geometry.GpcWrapper
{
    /// <summary>A vertex of a mesh made from polygons.</summary>
    public class ClippingVertex
    {
        public ClippingVertex(gPoint point) { VertexPoint = point; }
        public gPoint VertexPoint { get; }
    }

    /// <summary>A mesh made from polygons: vertices, and five numbers a face (four 1-based vertex indexes, a colour).</summary>
    public class ClippingPolyFace
    {
        public List<ClippingVertex> vertices = new List<ClippingVertex>();
        public Int32Array facelist = new Int32Array();
    }
}
