/*
 * Compares 3D line segments by their endpoints without regard to direction. Line3DAutodesk does it
 * as a small class whose Equals and GetHashCode let it serve as a dictionary or hash set key, and
 * the Line3d extension applies the same test to an AutoCAD Line3d.
 */
using Autodesk.AutoCAD.Geometry;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public class Line3DAutodesk
    {
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }

        public Line3DAutodesk(Point3d startPoint, Point3d endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public bool IsSame(Point3d startPt, Point3d endPt)
        {
            if (StartPoint == startPt && EndPoint == endPt)
                return true;

            if (StartPoint == endPt && EndPoint == startPt)
                return true;

            return false;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Line3DAutodesk line))
                return false;
            // A line from A to B equals a line from B to A, because the endpoints are also matched
            // crosswise.
            return Equals(StartPoint, line.StartPoint) && Equals(EndPoint, line.EndPoint) || Equals(StartPoint, line.EndPoint) && Equals(EndPoint, line.StartPoint);
        }

        public override int GetHashCode()
        {
            // XOR gives the same result in either order, so reversed lines hash alike, which keeps
            // the hash consistent with the direction-free Equals.
            return StartPoint.GetHashCode() ^ EndPoint.GetHashCode();
        }
    }
    public static class AutodeskGeometryExtension
    {
        public static bool IsSame(this Line3d line3d, Point3d startPt, Point3d endPt)
        {
            if (line3d.StartPoint == startPt && line3d.EndPoint == endPt)
                return true;

            if (line3d.StartPoint == endPt && line3d.EndPoint == startPt)
                return true;

            return false;
        }
    }
}
