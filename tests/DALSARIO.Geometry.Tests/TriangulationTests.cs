using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DALSARIO.Geometry.Tests
{
    public class TriangulationTests
    {
        private static double SignedArea(PointD[] t)
        {
            return ((t[1].X - t[0].X) * (t[2].Y - t[0].Y) - (t[2].X - t[0].X) * (t[1].Y - t[0].Y)) / 2;
        }

        [Fact]
        public void ConcavePolygonBreaksIntoNMinusTwoTrianglesCoveringItsArea()
        {
            // An arrow notch: shoelace area (0 + 16 - 4 + 8 + 0) / 2 = 10. Five corners give three
            // triangles, each turning the same way as the polygon and none reaching into the
            // notch below (2,1).
            var arrow = new PolygonD(new PointD(0, 0), new PointD(4, 0), new PointD(4, 4), new PointD(2, 1), new PointD(0, 4));

            List<PointD[]> triangles = arrow.BreakIntoTriangles();

            Assert.Equal(3, triangles.Count);
            Assert.Equal(10, triangles.Sum(SignedArea), 9);
            Assert.All(triangles, t => Assert.True(SignedArea(t) > 0));
            Assert.All(triangles, t => Assert.True(arrow.Contains(new PointD(t.Average(p => p.X), t.Average(p => p.Y)))));
        }

        [Fact]
        public void SelfCrossingPolygonIsTriangulatedByItsEvenOddArea()
        {
            // A bow tie crossing at (2,2): two triangles of area 4 each.
            var bowTie = new PolygonD(new PointD(0, 0), new PointD(4, 4), new PointD(4, 0), new PointD(0, 4));

            List<PointD[]> triangles = bowTie.BreakIntoTriangles();

            Assert.Equal(8, triangles.Sum(t => System.Math.Abs(SignedArea(t))), 6);
        }

        [Fact]
        public void FewerThanThreePointsGiveNoTriangle()
        {
            Assert.Empty(new PolygonD(new PointD(0, 0), new PointD(1, 0)).BreakIntoTriangles());
        }

        [Fact]
        public void Polygon3DTrianglesStayOnItsPlane()
        {
            // A 2 by 2 square tilted along x: z = x. Its area is 2 * 2 * sqrt(2), and every
            // triangle corner keeps z = x.
            var tilted = new Polygon3D(new Point3D(0, 0, 0), new Point3D(2, 0, 2), new Point3D(2, 2, 2), new Point3D(0, 2, 0));

            List<Plane3D> planes = tilted.BreakIntoTriangles();

            Assert.Equal(2, planes.Count);
            Assert.All(planes.SelectMany(p => new[] { p.Pt1, p.Pt2, p.Pt3 }), pt => Assert.Equal(pt.X, pt.Z, 6));
            Assert.Equal(4 * System.Math.Sqrt(2), planes.Sum(p => p.Area()), 6);
        }
    }
}
