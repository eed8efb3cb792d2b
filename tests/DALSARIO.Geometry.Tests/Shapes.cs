namespace DALSARIO.Geometry.Tests
{
    internal static class Shapes
    {
        /// <summary>
        /// Counter-clockwise square with its lower-left corner at (x, y).
        /// </summary>
        public static PolygonD Square(double x, double y, double side)
        {
            return new PolygonD(new PointD(x, y), new PointD(x + side, y), new PointD(x + side, y + side), new PointD(x, y + side));
        }
    }
}
