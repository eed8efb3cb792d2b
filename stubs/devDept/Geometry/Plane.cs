// Stand-in for devDept Eyeshot's plane, segment and transformation (devDept.Geometry.Plane,
// Segment3D, Transformation): own code that computes distances and crossings in double precision.
using System;

namespace devDept.Geometry
{
    /// <summary>
    /// The plane through three points, with its unit normal and the offset d of n.p = d.
    /// </summary>
    public partial class Plane
    {
        public Plane(Point3D p1, Point3D p2, Point3D p3)
        {
            double ux = p2.X - p1.X, uy = p2.Y - p1.Y, uz = p2.Z - p1.Z;
            double vx = p3.X - p1.X, vy = p3.Y - p1.Y, vz = p3.Z - p1.Z;
            double nx = uy * vz - uz * vy, ny = uz * vx - ux * vz, nz = ux * vy - uy * vx;
            double length = Math.Sqrt(nx * nx + ny * ny + nz * nz);
            Normal = new Point3D(nx / length, ny / length, nz / length);
            D = Normal.X * p1.X + Normal.Y * p1.Y + Normal.Z * p1.Z;
        }

        internal Point3D Normal { get; private set; }

        internal double D { get; private set; }

        /// <summary>
        /// Signed distance: positive on the side that the normal faces.
        /// </summary>
        public double DistanceTo(Point3D point) => Normal.X * point.X + Normal.Y * point.Y + Normal.Z * point.Z - D;
    }

    public class Segment3D
    {
        public Segment3D(Point3D p0, Point3D p1)
        {
            P0 = p0;
            P1 = p1;
        }

        public Segment3D(double x0, double y0, double z0, double x1, double y1, double z1)
            : this(new Point3D(x0, y0, z0), new Point3D(x1, y1, z1))
        {
        }

        public Point3D P0 { get; set; }

        public Point3D P1 { get; set; }

        /// <summary>
        /// The point where the segment crosses the plane; false when it lies parallel to the plane
        /// or both ends are on the same side.
        /// </summary>
        public bool IntersectWith(Plane plane, out Point3D intersection)
        {
            intersection = null;
            double d0 = plane.DistanceTo(P0), d1 = plane.DistanceTo(P1);
            if (d0 == d1 || d0 * d1 > 0)
            {
                return false;
            }
            double t = d0 / (d0 - d1);
            intersection = At(t);
            return true;
        }

        internal Point3D At(double t) => new Point3D(P0.X + t * (P1.X - P0.X), P0.Y + t * (P1.Y - P0.Y), P0.Z + t * (P1.Z - P0.Z));
    }

    /// <summary>
    /// A uniform scaling about the origin.
    /// </summary>
    public class Transformation
    {
        private readonly double _scale;

        public Transformation(double scale)
        {
            _scale = scale;
        }

        internal Point3D Apply(Point3D point) => new Point3D(point.X * _scale, point.Y * _scale, point.Z * _scale);
    }
}
