/*
 * A polygon holding exactly the three given points, in that order.
 */
namespace DALSARIO.Geometry.TriangulationAlgo2
{
    internal class Triangle : Polygon
    {
        public Triangle(PointD p0, PointD p1, PointD p2)
        {
            this.Points = new PointD[] { p0, p1, p2 };
        }
    }
}
