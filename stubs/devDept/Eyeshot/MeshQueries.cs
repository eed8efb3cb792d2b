// Stand-in for devDept Eyeshot's mesh building from triangles and its segment query
// (devDept.Eyeshot.Entities.Mesh.FromTriangles, FindClosestTriangle): own code.
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

namespace devDept.Eyeshot.Entities
{
    public partial class Mesh
    {
        /// <summary>
        /// Replaces the mesh with the triangles given as consecutive triples of points; equal
        /// points become one vertex.
        /// </summary>
        public void FromTriangles(Point3D[] points)
        {
            var index = new Dictionary<(double, double, double), int>();
            var vertices = new List<Point3D>();
            var corners = points.Select(p =>
            {
                var key = (p.X, p.Y, p.Z);
                if (!index.TryGetValue(key, out int i))
                {
                    index[key] = i = vertices.Count;
                    vertices.Add(p);
                }
                return i;
            }).ToList();
            Vertices = vertices.ToArray();
            Triangles = Enumerable.Range(0, corners.Count / 3)
                .Select(t => new IndexTriangle(corners[3 * t], corners[3 * t + 1], corners[3 * t + 2])).ToArray();
        }

        /// <summary>
        /// The triangles (of the mesh moved by the transformation) that the segment crosses or
        /// touches, nearest to the segment's start first.
        /// </summary>
        public List<HitTriangle> FindClosestTriangle(Transformation transformation, Segment3D segment)
        {
            var hits = new List<(double T, HitTriangle Hit)>();
            for (int i = 0; i < Triangles.Length; i++)
            {
                var a = transformation.Apply(Vertices[Triangles[i].V1]);
                var b = transformation.Apply(Vertices[Triangles[i].V2]);
                var c = transformation.Apply(Vertices[Triangles[i].V3]);
                if (Crossing(segment, a, b, c, out double t))
                {
                    hits.Add((t, new HitTriangle(i)));
                }
            }
            return hits.OrderBy(h => h.T).Select(h => h.Hit).ToList();
        }

        /// <summary>
        /// Moeller-Trumbore test of the segment against triangle abc, edges included.
        /// </summary>
        private static bool Crossing(Segment3D segment, Point3D a, Point3D b, Point3D c, out double t)
        {
            const double tolerance = 1e-9;
            t = 0;
            double[] e1 = { b.X - a.X, b.Y - a.Y, b.Z - a.Z }, e2 = { c.X - a.X, c.Y - a.Y, c.Z - a.Z };
            double[] d = { segment.P1.X - segment.P0.X, segment.P1.Y - segment.P0.Y, segment.P1.Z - segment.P0.Z };
            double[] h = Cross(d, e2);
            double det = Dot(e1, h);
            if (Math.Abs(det) < 1e-15)
            {
                return false;
            }
            double[] s = { segment.P0.X - a.X, segment.P0.Y - a.Y, segment.P0.Z - a.Z };
            double u = Dot(s, h) / det;
            double[] q = Cross(s, e1);
            double v = Dot(d, q) / det;
            t = Dot(e2, q) / det;
            return u >= -tolerance && v >= -tolerance && u + v <= 1 + tolerance && t >= -tolerance && t <= 1 + tolerance;
        }

        private static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];

        private static double[] Cross(double[] a, double[] b) =>
            new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
    }

    /// <summary>
    /// A triangle that a query found, by its index in the mesh.
    /// </summary>
    public partial class HitTriangle
    {
        public HitTriangle(int triangleIndex)
        {
            TriangleIndex = triangleIndex;
        }

        public int TriangleIndex { get; }
    }
}
