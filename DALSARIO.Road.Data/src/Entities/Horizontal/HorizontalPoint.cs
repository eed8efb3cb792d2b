using DALSARIO.Geometry;

namespace DALSARIO.Road.Data.Entities.Horizontal
{
    /// <summary>
    /// A point on the horizontal alignment.
    /// </summary>
    public class HorizontalPoint : Point
    {
        public HorizontalPoint()
        {
        }

        /// <summary>
        /// Position-only constructor; any mark is set separately.
        /// </summary>
        public HorizontalPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Explicitly converts the position of the point into a PointD
        /// </summary>
        /// <returns></returns>
        public PointD ToPointD()
        {
            return new PointD(X, Y);
        }
    }
}
