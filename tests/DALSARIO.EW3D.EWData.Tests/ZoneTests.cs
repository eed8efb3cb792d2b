using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using Xunit;

namespace DALSARIO.EW3D.EWData.Tests
{
    public class ZoneTests
    {
        private static Zone Build()
        {
            var p1 = Shapes.Square();
            var broken = new Platform { Name = "P2", PtList = { new Point3D(0, 0, 0), new Point3D(1, 0, 0) } };
            var p3 = Shapes.Square(5);
            p3.Name = "P3";
            p3.InputIndexReference = 2;
            var boundary = new PolygonD(new PointD(-5, -5), new PointD(30, -5), new PointD(30, 30));
            return new Zone(new List<Point3D> { new Point3D(1, 2, 3) }, new List<Platform> { p1, broken, p3 }, new List<PolygonD> { boundary }, new List<string> { "B1" });
        }

        [Fact]
        public void ZoneOffersOnlyItsValidPlatforms()
        {
            var zone = Build();

            Assert.Equal(new[] { "P1", "P3" }, zone.Platforms.Select(p => p.Name));
            Assert.Null(zone.GetPlatform("P2"));
            Assert.Same(zone.AllPlatforms[2], zone.GetPlatform("P3"));
            Assert.Equal(new[] { 0.0 }, zone.Offset);
        }

        [Fact]
        public void AssignedPlatformsReplaceTheirInputSlot()
        {
            var zone = Build();
            var replacement = Shapes.Square(7);
            replacement.InputIndexReference = 2;

            zone.Platforms = new List<Platform> { replacement };

            Assert.Same(replacement, zone.AllPlatforms[2]);
            Assert.Equal("P1", zone.AllPlatforms[0].Name);
        }

        [Fact]
        public void ZoneLoadedOverAnotherOffersTheLoadedPlatforms()
        {
            var zone = Build();
            Assert.Equal(2, zone.Platforms.Count);
            var other = Shapes.Square();
            other.Name = "Q1";

            Shapes.RoundTrip(new Zone(new List<Point3D>(), new List<Platform> { other }, new List<PolygonD>(), new List<string>()), zone);

            Assert.Equal(new[] { "Q1" }, zone.Platforms.Select(p => p.Name));
        }

        [Fact]
        public void ZoneComesBackWithPointsPlatformsAndBoundaries()
        {
            var copy = Shapes.RoundTrip(Build(), new Zone());

            Assert.Equal(new[] { "P1", "P2", "P3" }, copy.AllPlatforms.Select(p => p.Name));
            Assert.Equal(new Point3D(1, 2, 3), copy.ScatteredPoints.Single());
            Assert.Equal(3, copy.Boundaries.Single().PCount);
            Assert.Equal(new[] { 0.0 }, copy.Offset);
            Assert.Equal(new[] { "B1" }, copy.BoundaryMarks);
        }
    }
}
