// Stand-in for DigitalRune.Geometry.GeometryHelper: exact tests between triangles and rays, own
// code (Moeller-Trumbore for segment/triangle crossings), computed in double precision.
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry
{
    public static class GeometryHelper
    {
        private const double Tolerance = 1e-6;

        /// <summary>
        /// True when the two triangles touch or cross, coplanar overlaps included.
        /// </summary>
        public static bool HaveContact(Triangle triangleA, Triangle triangleB)
        {
            return GetContact(triangleA, triangleB, out _);
        }

        /// <summary>
        /// Finds where the ray's segment crosses the triangle. hitDistance is the distance from the
        /// ray's origin along its (unit) direction. A one-sided triangle is hit only from its front,
        /// the side that its normal faces.
        /// </summary>
        public static bool GetContact(Ray ray, Triangle triangle, bool isTwoSided, ref float hitDistance)
        {
            var direction = ray.Direction.Normalized;
            if (!isTwoSided && Vector3F.Dot(direction, triangle.Normal) > 0)
            {
                return false;
            }
            if (!SegmentCrossing(ray.Origin, ray.Origin + direction * ray.Length, triangle, out double t))
            {
                return false;
            }
            hitDistance = (float)(t * ray.Length);
            return true;
        }

        /// <summary>
        /// Contact point of two triangles: the mean of the points where the edges of each cross the
        /// other, or of the corners that lie in the other when both lie in one plane.
        /// </summary>
        internal static bool GetContact(Triangle a, Triangle b, out Vector3F point)
        {
            var points = new List<Vector3F>();
            AddEdgeCrossings(a, b, points);
            AddEdgeCrossings(b, a, points);
            if (points.Count == 0 && AreCoplanar(a, b))
            {
                AddCoplanarContacts(a, b, points);
            }
            point = points.Count == 0 ? Vector3F.Zero : points.Aggregate((p, q) => p + q) / points.Count;
            return points.Count > 0;
        }

        private static void AddEdgeCrossings(Triangle edges, Triangle face, List<Vector3F> points)
        {
            for (int i = 0; i < 3; i++)
            {
                var p = edges[i];
                var q = edges[(i + 1) % 3];
                if (SegmentCrossing(p, q, face, out double t))
                {
                    points.Add(p + (q - p) * (float)t);
                }
            }
        }

        /// <summary>
        /// Moeller-Trumbore test of segment p-q against the triangle, in double precision; t is the
        /// crossing's parameter on the segment (0 at p, 1 at q). Segments lying in the triangle's
        /// plane never cross it here.
        /// </summary>
        internal static bool SegmentCrossing(Vector3F p, Vector3F q, Triangle triangle, out double t)
        {
            t = 0;
            double[] v0 = D(triangle.Vertex0), e1 = Sub(D(triangle.Vertex1), v0), e2 = Sub(D(triangle.Vertex2), v0);
            double[] origin = D(p), direction = Sub(D(q), origin);
            double[] h = Cross(direction, e2);
            double det = Dot(e1, h);
            double scale = Math.Sqrt(Dot(e1, e1) * Dot(e2, e2) * Dot(direction, direction));
            if (scale == 0 || Math.Abs(det) <= 1e-9 * scale)
            {
                return false;
            }
            double[] s = Sub(origin, v0);
            double u = Dot(s, h) / det;
            if (u < -Tolerance || u > 1 + Tolerance)
            {
                return false;
            }
            double[] k = Cross(s, e1);
            double v = Dot(direction, k) / det;
            if (v < -Tolerance || u + v > 1 + Tolerance)
            {
                return false;
            }
            t = Dot(e2, k) / det;
            return t >= -Tolerance && t <= 1 + Tolerance;
        }

        private static bool AreCoplanar(Triangle a, Triangle b)
        {
            var normal = a.Normal;
            if (normal.LengthSquared == 0)
            {
                return false;
            }
            double size = Math.Max((a.Vertex1 - a.Vertex0).Length, (a.Vertex2 - a.Vertex0).Length);
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(Vector3F.Dot(normal, b[i] - a.Vertex0)) > Tolerance * Math.Max(size, 1))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Both triangles lie in one plane: they are projected on the coordinate plane that the
        /// normal faces most and compared in 2D (crossing edges, or a corner inside the other).
        /// </summary>
        private static void AddCoplanarContacts(Triangle a, Triangle b, List<Vector3F> points)
        {
            var n = a.Normal;
            int drop = Math.Abs(n.X) >= Math.Abs(n.Y) && Math.Abs(n.X) >= Math.Abs(n.Z) ? 0 : Math.Abs(n.Y) >= Math.Abs(n.Z) ? 1 : 2;
            Func<Vector3F, (double, double)> flat = v => drop == 0 ? (v.Y, v.Z) : drop == 1 ? (v.Z, v.X) : (v.X, v.Y);
            for (int i = 0; i < 3; i++)
            {
                if (Inside2D(flat(a[i]), flat(b[0]), flat(b[1]), flat(b[2])))
                {
                    points.Add(a[i]);
                }
                if (Inside2D(flat(b[i]), flat(a[0]), flat(a[1]), flat(a[2])))
                {
                    points.Add(b[i]);
                }
                for (int j = 0; j < 3; j++)
                {
                    if (SegmentsCross2D(flat(a[i]), flat(a[(i + 1) % 3]), flat(b[j]), flat(b[(j + 1) % 3]), out double s))
                    {
                        points.Add(a[i] + (a[(i + 1) % 3] - a[i]) * (float)s);
                    }
                }
            }
        }

        private static bool Inside2D((double X, double Y) p, (double X, double Y) a, (double X, double Y) b, (double X, double Y) c)
        {
            double d1 = Cross2D(a, b, p), d2 = Cross2D(b, c, p), d3 = Cross2D(c, a, p);
            bool hasNegative = d1 < 0 || d2 < 0 || d3 < 0;
            bool hasPositive = d1 > 0 || d2 > 0 || d3 > 0;
            return !(hasNegative && hasPositive);
        }

        private static bool SegmentsCross2D((double X, double Y) p1, (double X, double Y) p2, (double X, double Y) q1, (double X, double Y) q2, out double s)
        {
            s = 0;
            double rx = p2.X - p1.X, ry = p2.Y - p1.Y, sx = q2.X - q1.X, sy = q2.Y - q1.Y;
            double denominator = rx * sy - ry * sx;
            if (Math.Abs(denominator) < 1e-12)
            {
                return false;
            }
            s = ((q1.X - p1.X) * sy - (q1.Y - p1.Y) * sx) / denominator;
            double u = ((q1.X - p1.X) * ry - (q1.Y - p1.Y) * rx) / denominator;
            return s >= -Tolerance && s <= 1 + Tolerance && u >= -Tolerance && u <= 1 + Tolerance;
        }

        private static double Cross2D((double X, double Y) a, (double X, double Y) b, (double X, double Y) p) =>
            (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);

        private static double[] D(Vector3F v) => new double[] { v.X, v.Y, v.Z };

        private static double[] Sub(double[] a, double[] b) => new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };

        private static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];

        private static double[] Cross(double[] a, double[] b) =>
            new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
    }
}
