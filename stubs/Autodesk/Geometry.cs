// Stand-in for AutoCAD's geometry library (Autodesk.AutoCAD.Geometry): points, vectors, matrices,
// extents and curves as plain values. Points and matrices compute; curves keep their points.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public double GetDistanceTo(Point2d other) => Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y));
        public static bool operator ==(Point2d a, Point2d b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Point2d a, Point2d b) => !(a == b);
        public override bool Equals(object obj) => obj is Point2d p && p == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => $"({X},{Y})";
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);
        public override bool Equals(object obj) => obj is Point3d p && p == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => $"({X},{Y},{Z})";
    }

    /// <summary>An affine 4x4 matrix (row-major, last row 0 0 0 1).</summary>
    public struct Matrix3d
    {
        private readonly double[] _m;

        private Matrix3d(double[] m) { _m = m; }

        /// <summary>
        /// A default Matrix3d has no array and so acts as the identity in this stub, whereas in
        /// AutoCAD a default Matrix3d is all zeros.
        /// </summary>
        private double[] M => _m ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0 };

        public static Matrix3d Identity => new Matrix3d(null);

        public static Matrix3d Scaling(double factor, Point3d center) => new Matrix3d(new[]
        {
            factor, 0, 0, center.X * (1 - factor), 0, factor, 0, center.Y * (1 - factor), 0, 0, factor, center.Z * (1 - factor)
        });

        public static Matrix3d Displacement(Vector3d v) => new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z });

        /// <summary>Rotation about an axis through a point (Rodrigues).</summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            double len = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            double x = axis.X / len, y = axis.Y / len, z = axis.Z / len, c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            var r = new[] { t * x * x + c, t * x * y - s * z, t * x * z + s * y, t * x * y + s * z, t * y * y + c, t * y * z - s * x, t * x * z - s * y, t * y * z + s * x, t * z * z + c };
            var m = new double[12];
            for (int i = 0; i < 3; i++)
            {
                m[i * 4] = r[i * 3]; m[i * 4 + 1] = r[i * 3 + 1]; m[i * 4 + 2] = r[i * 3 + 2];
                m[i * 4 + 3] = (i == 0 ? center.X : i == 1 ? center.Y : center.Z) - (r[i * 3] * center.X + r[i * 3 + 1] * center.Y + r[i * 3 + 2] * center.Z);
            }
            return new Matrix3d(m);
        }

        /// <summary>World to the plane whose normal is given (the plane's X axis lies in world XY).</summary>
        public static Matrix3d WorldToPlane(Vector3d normal)
        {
            double len = Math.Sqrt(normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z);
            double nx = normal.X / len, ny = normal.Y / len, nz = normal.Z / len;
            double ax, ay, az;
            if (Math.Abs(nx) < 1.0 / 64 && Math.Abs(ny) < 1.0 / 64) { ax = nz; ay = 0; az = -nx; } else { ax = -ny; ay = nx; az = 0; }
            double al = Math.Sqrt(ax * ax + ay * ay + az * az);
            ax /= al; ay /= al; az /= al;
            double bx = ny * az - nz * ay, by = nz * ax - nx * az, bz = nx * ay - ny * ax;
            return new Matrix3d(new[] { ax, ay, az, 0, bx, by, bz, 0, nx, ny, nz, 0 });
        }

        public Point3d Apply(Point3d p)
        {
            var m = M;
            return new Point3d(m[0] * p.X + m[1] * p.Y + m[2] * p.Z + m[3], m[4] * p.X + m[5] * p.Y + m[6] * p.Z + m[7], m[8] * p.X + m[9] * p.Y + m[10] * p.Z + m[11]);
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] x = a.M, y = b.M, r = new double[12];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 4; j++)
                    r[i * 4 + j] = x[i * 4] * y[j] + x[i * 4 + 1] * y[4 + j] + x[i * 4 + 2] * y[8 + j] + (j == 3 ? x[i * 4 + 3] : 0);
            return new Matrix3d(r);
        }
    }

    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        public void TransformBy(Matrix3d m)
        {
            Point3d a = m.Apply(MinPoint), b = m.Apply(MaxPoint);
            MinPoint = new Point3d(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
            MaxPoint = new Point3d(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
        }
    }

    public class Point3dCollection : List<Point3d>
    {
        public Point3dCollection() { }
        public Point3dCollection(Point3d[] points) : base(points) { }
    }

    public abstract class Curve3d
    {
    }

    public class Line3d : Curve3d
    {
        public Line3d(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; }
        public Point3d EndPoint { get; }
    }

    public class LineSegment3d : Line3d
    {
        public LineSegment3d(Point3d start, Point3d end) : base(start, end) { }
    }

    public class PolylineCurve3d : Curve3d
    {
        public PolylineCurve3d(Point3dCollection points) { Points = points; }
        public Point3dCollection Points { get; }
    }
}
