/*
 * Converts between integer System.Drawing points and PointD; ToPoint casts, which truncates toward
 * zero, so (2.7, −2.7) becomes (2, −2).
 */
using System.Drawing;

namespace DALSARIO.Geometry.Extension
{
    public static class PointExtension
    {
        public static PointD ToPointD(this Point pt)
        {
            return new PointD(pt.X, pt.Y);
        }

        public static Point ToPoint(this PointD pt)
        {
            return new Point((int) pt.X, (int) pt.Y);
        }
    }
}
