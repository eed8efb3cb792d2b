using System.Linq;
using DALSARIO.Geometry;
using Xunit;

namespace DALSARIO.RenviTra.Engine.Tests
{
    public class PlatformTests
    {
        [Fact]
        public void RoadPlatformsCoverTheCarriagewaysAtTheirLevels()
        {
            var road = Roads.Prepared(Roads.Road(Roads.Standards(), 1, 60, 300, 0, 0, 200, 0));
            Roads.Level(road, 10);
            road.CWThickness = 400;

            var platforms = road.Get2DPlatformEx(0, true, true);
            Assert.NotEmpty(platforms);
            Assert.All(platforms, p =>
            {
                Assert.Equal(RoadPlatform.Type.CarriageWay, p.PlatformType);
                Assert.Equal(400, p.Thickness);
                // 2.5% crossfall down from the centreline on both sides.
                Assert.All(p.Polygon, pt => Assert.Equal(10 - 0.025 * System.Math.Abs(pt.Y), pt.Z, 6));
            });
            // The road is 200 m long and 2 × 3.5 = 7 m wide.
            Assert.Equal(200 * 7, platforms.Sum(p => p.Polygon.Area2D()), 6);
        }

        [Fact]
        public void TwistedPanelsAreSplitIntoPlanarPieces()
        {
            var flat = new Polygon3D(new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(10, 10, 0), new Point3D(0, 10, 0));
            // A polygon that is already planar comes back as the same instance, not as a copy.
            Assert.Same(flat, PlatformsGenHelper.GetPlanarPolies(flat).Single());

            // Lifting one corner by 1 makes the quad non-planar. It splits into two triangles
            // whose plan areas still add up to 100, whether or not collinear points are allowed.
            var twisted = new Polygon3D(new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(10, 10, 1), new Point3D(0, 10, 0));
            foreach (var allowCollinear in new[] { false, true })
            {
                var pieces = PlatformsGenHelper.GetPlanarPolies(twisted, allowCollinear).ToList();
                Assert.Equal(2, pieces.Count);
                Assert.All(pieces, p => Assert.Equal(3, p.Count()));
                Assert.Equal(100, pieces.Sum(p => p.Area2D()), 6);
            }
        }
    }
}
