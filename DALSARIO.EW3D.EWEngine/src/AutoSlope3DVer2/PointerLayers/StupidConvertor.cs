/*
 * Converts points, planes and triangles between the DALSARIO.Geometry types and DigitalRune's
 * single-precision Vector3F and Triangle.
 */
namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers
{
    using DigitalRune.Geometry.Shapes;
    using DigitalRune.Mathematics.Algebra;
    using DALSARIO.Geometry;

    /// <summary>
    /// 2种3d类型的转换
    /// </summary>
    static class StupidConvertor
    {
        public static Triangle Convert(Point3D pt1, Point3D pt2, Point3D pt3)
        {
            return new Triangle(Convert(pt1), Convert(pt2), Convert(pt3));
        }

        public static DALSARIO.Geometry.Plane3D Convert(Triangle triangle)
        {
            return Convert(triangle, DALSARIO.Geometry.PointD.Empty);
        }

        public static DALSARIO.Geometry.Plane3D Convert(Triangle triangle, DALSARIO.Geometry.PointD offset)
        {
            // Adds the offset back to X and Y only; Z is copied as is.
            return new Plane3D(new Point3D(triangle.Vertex0.X + offset.X, triangle.Vertex0.Y + offset.Y, triangle.Vertex0.Z),
                                new Point3D(triangle.Vertex1.X + offset.X, triangle.Vertex1.Y + offset.Y, triangle.Vertex1.Z),
                                new Point3D(triangle.Vertex2.X + offset.X, triangle.Vertex2.Y + offset.Y, triangle.Vertex2.Z));
        }

        public static Triangle Convert(Plane3D plane)
        {
            return Convert(plane, PointD.Empty);
        }

        /// <summary>
        /// Each vertex has the offset subtracted, so converting back with the Triangle overload and
        /// the same offset restores X and Y up to float precision.
        /// </summary>
        public static Triangle Convert(Plane3D plane, DALSARIO.Geometry.PointD offset)
        {
            return new Triangle(Convert(plane.Pt1, offset), Convert(plane.Pt2, offset), Convert(plane.Pt3, offset));
        }

        public static Point3D Convert(Vector3F vector3F)
        {
            return new Point3D(vector3F.X, vector3F.Y, vector3F.Z);
        }

        public static Vector3F Convert(this Point3D point3D)
        {
            return Convert(point3D, PointD.Empty);
        }

        public static Vector3F Convert(this Point3D point3D, DALSARIO.Geometry.PointD offset)
        {
            // Subtracts the offset from X and Y before narrowing to float, so an offset near the
            // data keeps the float values small and loses less precision than converting large
            // coordinates directly.
            return new Vector3F((float)(point3D.X - offset.X), (float)(point3D.Y - offset.Y), (float)(point3D.Z));
        }

        public static Vector3F Convert(this PointD pointD)
        {
            // Z is set to 0.
            return new Vector3F((float)pointD.X, (float)pointD.Y, 0);
        }

        public static Vector3F Convert(PointD pointD, double z)
        {
            return new Vector3F((float)pointD.X, (float)pointD.Y, (float)z);
        }
    }
}
