// Stand-in for VectorDraw's global geometry helpers (VectorDraw.Geometry.Globals): tolerances and
// comparisons. Own code written from the callers.
using System;

namespace VectorDraw.Geometry
{
    public static partial class Globals
    {
        public const double DefaultPointEquality = 1e-10;
        public const double DefaultLengthEquality = 1e-10;
        public const double DefaultAngleEquality = 1e-10;
        public const double DefaultTextSizeEquality = 1e-6;

        public static bool AreEqual(double a, double b, double equality) => Math.Abs(a - b) <= equality;
        public static bool AreEqualLength(double a, double b) => AreEqual(a, b, DefaultLengthEquality);
        public static bool AreEqualAngle(double a, double b) => AreEqual(a, b, DefaultAngleEquality);
        public static bool AreEqualScale(double a, double b) => AreEqual(a, b, DefaultLengthEquality);

        public static double DegreesToRadians(double degrees) => degrees * Math.PI / 180.0;

        /// <summary>The angle of the direction from p1 to p2 in plan, in radians, from 0 to 2 pi.</summary>
        public static double GetAngle(gPoint p1, gPoint p2)
        {
            double angle = Math.Atan2(p2.y - p1.y, p2.x - p1.x);
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }
    }
}
