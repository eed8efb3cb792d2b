using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData.AdvancedGeometry;
using DALSARIO.Geometry;
using Xunit;

namespace DALSARIO.EW3D.EWData.Tests
{
    public class TriangulationTests
    {
        [Fact]
        public void TiltedConcavePolygonSplitsIntoTrianglesOnItsPlane()
        {
            // An L shape of area 12 on the plane z = x + 2y.
            var plan = new[] { (0, 0), (4, 0), (4, 2), (2, 2), (2, 4), (0, 4) };
            var polygon = new Polygon3D(plan.Select(p => new Point3D(p.Item1, p.Item2, p.Item1 + 2 * p.Item2)).ToList());

            List<Plane3D> triangles = polygon.Triangulate();

            Assert.Equal(4, triangles.Count);
            Assert.Equal(polygon.Area(), triangles.Sum(t => t.Area()), 6);
            Assert.All(triangles.SelectMany(t => t.PointList), pt => Assert.Equal(pt.X + 2 * pt.Y, pt.Z, 6));
            Assert.All(triangles, t => Assert.True(new PolygonD(plan.Select(p => new PointD(p.Item1, p.Item2)).ToList())
                .Contains(new PointD(t.PointList.Average(p => p.X), t.PointList.Average(p => p.Y)))));
        }

        [Fact]
        public void FlatPolygonIsEarClippedInsideItsOutline()
        {
            var arrow = new PolygonD(new PointD(0, 0), new PointD(4, 0), new PointD(4, 4), new PointD(2, 1), new PointD(0, 4));

            List<PolygonD> triangles = arrow.Triangulate();

            Assert.Equal(3, triangles.Count);
            Assert.Equal(arrow.Area, triangles.Sum(t => t.Area), 9);
            Assert.All(triangles, t => Assert.True(arrow.Contains(new PointD(t.PointList.Average(p => p.X), t.PointList.Average(p => p.Y)))));
        }

        [Fact]
        public void PolygonWithoutAreaGivesNoTriangles()
        {
            var line = new Polygon3D(new List<Point3D> { new Point3D(0, 0, 0), new Point3D(1, 1, 1), new Point3D(2, 2, 2) });

            Assert.Empty(line.Triangulate());
        }
    }
}
