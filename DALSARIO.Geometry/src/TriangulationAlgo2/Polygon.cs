using System;
using System.Collections.Generic;
using DALSARIO.Geometry.TriangulationAlgo;

namespace DALSARIO.Geometry.TriangulationAlgo2
{
    /// <summary>
    /// A simple polygon, cut into triangles by ear clipping. The triangles keep the polygon's
    /// direction, clockwise or not.
    /// </summary>
    internal class Polygon
    {
        protected Polygon()
        {
        }

        public Polygon(PointD[] points)
        {
            this.Points = points;
        }

        public PointD[] Points { get; protected set; }

        /// <summary>
        /// n points give n - 2 triangles. Throws InvalidInputGeometryDataException for fewer than
        /// three points or no area, and NonValidReturnException when no ear is left to cut, as
        /// when the edges cross.
        /// </summary>
        public List<Triangle> Triangulate()
        {
            if (Points == null || Points.Length < 3)
                throw new InvalidInputGeometryDataException("A polygon needs three points or more.");
            var remaining = new List<PointD>(Points);
            double direction = Math.Sign(TwiceSignedArea(remaining));
            if (direction == 0)
                throw new InvalidInputGeometryDataException("The polygon has no area.");

            var triangles = new List<Triangle>();
            while (remaining.Count > 3)
            {
                int ear = FindEar(remaining, direction);
                if (ear < 0)
                    throw new NonValidReturnException("No ear left in the polygon.");
                int n = remaining.Count;
                triangles.Add(new Triangle(remaining[(ear + n - 1) % n], remaining[ear], remaining[(ear + 1) % n]));
                remaining.RemoveAt(ear);
            }
            triangles.Add(new Triangle(remaining[0], remaining[1], remaining[2]));
            return triangles;
        }

        /// <summary>
        /// The first convex corner whose triangle holds no other vertex, or -1.
        /// </summary>
        private static int FindEar(List<PointD> pts, double direction)
        {
            int n = pts.Count;
            for (int i = 0; i < n; i++)
            {
                PointD prev = pts[(i + n - 1) % n];
                PointD cur = pts[i];
                PointD next = pts[(i + 1) % n];
                if (Classify(prev, cur, next, direction) != VertexType.ConvexPoint)
                    continue;
                bool empty = true;
                for (int j = 0; j < n && empty; j++)
                {
                    PointD p = pts[j];
                    if (p == prev || p == cur || p == next)
                        continue;
                    empty = !InTriangle(p, prev, cur, next, direction);
                }
                if (empty)
                    return i;
            }
            return -1;
        }

        private static VertexType Classify(PointD prev, PointD cur, PointD next, double direction)
        {
            double turn = Cross(prev, cur, next) * direction;
            if (turn > 0)
                return VertexType.ConvexPoint;
            return turn < 0 ? VertexType.ConcavePoint : VertexType.ErrorPoint;
        }

        /// <summary>
        /// Inside or on the edge of the triangle a, b, c that turns in the given direction.
        /// </summary>
        private static bool InTriangle(PointD p, PointD a, PointD b, PointD c, double direction)
        {
            return Cross(a, b, p) * direction >= 0
                && Cross(b, c, p) * direction >= 0
                && Cross(c, a, p) * direction >= 0;
        }

        private static double Cross(PointD a, PointD b, PointD c)
        {
            return (b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X);
        }

        /// <summary>
        /// Positive when when the points run counter-clockwise.
        /// </summary>
        private static double TwiceSignedArea(List<PointD> pts)
        {
            double sum = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                PointD a = pts[i];
                PointD b = pts[(i + 1) % pts.Count];
                sum += a.X * b.Y - b.X * a.Y;
            }
            return sum;
        }
    }
}
