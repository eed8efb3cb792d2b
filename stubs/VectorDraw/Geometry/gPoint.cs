// Stand-in for VectorDraw's geometry types (VectorDraw.Geometry): a 3D point with its arithmetic.
// Own code written from the callers in this repository; it computes, nothing is drawn.
using System;

namespace VectorDraw.Geometry
{
    /// <summary>A point (or position vector) in 3D space; equal when all three coordinates are equal.</summary>
    public partial class gPoint : ICloneable
    {
        public double x;
        public double y;
        public double z;

        public gPoint() { }
        public gPoint(double x, double y) : this(x, y, 0.0) { }
        public gPoint(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public gPoint(gPoint other) : this(other.x, other.y, other.z) { }

        /// <summary>A new point at (0,0,0) on each call, so callers can change it freely.</summary>
        public static gPoint origin => new gPoint();

        public void CopyFrom(gPoint other) { x = other.x; y = other.y; z = other.z; }

        public virtual object Clone() => new gPoint(this);

        public double Distance2D(gPoint other) => Math.Sqrt((x - other.x) * (x - other.x) + (y - other.y) * (y - other.y));
        public double Distance3D(gPoint other) => Math.Sqrt((x - other.x) * (x - other.x) + (y - other.y) * (y - other.y) + (z - other.z) * (z - other.z));

        public bool AreEqual(gPoint other) => AreEqual(other, Globals.DefaultPointEquality);
        public bool AreEqual(gPoint other, double equality)
            => other != null && Math.Abs(x - other.x) <= equality && Math.Abs(y - other.y) <= equality && Math.Abs(z - other.z) <= equality;

        public static gPoint operator +(gPoint a, gPoint b) => new gPoint(a.x + b.x, a.y + b.y, a.z + b.z);
        public static gPoint operator -(gPoint a, gPoint b) => new gPoint(a.x - b.x, a.y - b.y, a.z - b.z);
        public static gPoint operator -(gPoint a) => new gPoint(-a.x, -a.y, -a.z);
        public static gPoint operator *(gPoint a, double f) => new gPoint(a.x * f, a.y * f, a.z * f);
        public static gPoint operator *(double f, gPoint a) => a * f;
        public static gPoint operator /(gPoint a, double f) => new gPoint(a.x / f, a.y / f, a.z / f);

        public static bool operator ==(gPoint a, gPoint b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }
        public static bool operator !=(gPoint a, gPoint b) => !(a == b);
        public override bool Equals(object obj) => obj is gPoint p && this == p;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() * 397) ^ (z.GetHashCode() * 7919);
        public override string ToString() => FormattableString.Invariant($"{x},{y},{z}");
    }

    /// <summary>A direction in 3D space.</summary>
    public class Vector : gPoint
    {
        public Vector() { }
        public Vector(double x, double y, double z) : base(x, y, z) { }
        public Vector(gPoint from, gPoint to) : base(to.x - from.x, to.y - from.y, to.z - from.z) { }

        public double Length => Math.Sqrt(x * x + y * y + z * z);
        public double Dot(Vector v) => x * v.x + y * v.y + z * v.z;
        public Vector Cross(Vector v) => new Vector(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);
        public override object Clone() => new Vector(x, y, z);
    }

    /// <summary>A polyline vertex: a point with the bulge of the segment that starts at it.</summary>
    public class Vertex : gPoint
    {
        public Vertex() { }
        public Vertex(double x, double y, double z) : base(x, y, z) { }
        public Vertex(double x, double y, double z, double bulge) : base(x, y, z) { Bulge = bulge; }
        public Vertex(gPoint pt) : base(pt) { if (pt is Vertex v) Bulge = v.Bulge; }

        public double Bulge { get; set; }
        public override object Clone() => new Vertex(x, y, z, Bulge);
    }
}
