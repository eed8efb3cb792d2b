using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.CGAPINet.Tests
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

        /// <summary>
        /// The L made of the square (0, 0)-(2, 2) less its upper right quarter: area 3.
        /// </summary>
        public static PolygonD LShape()
        {
            return new PolygonD(new PointD(0, 0), new PointD(2, 0), new PointD(2, 1), new PointD(1, 1), new PointD(1, 2), new PointD(0, 2));
        }

        /// <summary>
        /// A mesh of the square split along its diagonal into two triangles.
        /// </summary>
        public static ElementCoordinate2D SquareMesh(double x, double y, double side)
        {
            return new ElementCoordinate2D
            {
                Coordinates = Square(x, y, side).PointList.ToList(),
                Elements = new List<Element> { new Element(0, 1, 2), new Element(0, 2, 3) },
            };
        }

        public static double Area(IEnumerable<PolyHoles> polygons) => polygons.Sum(p => p.Area);

        public static double Area(IEnumerable<PolygonD> polygons) => polygons.Sum(p => p.Area);
    }
}
