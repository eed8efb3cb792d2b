using System;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine.Junctions;
using Xunit;

namespace DALSARIO.RenviTra.Engine.Tests
{
    public class JunctionTests
    {
        // A major road running east along y = 0 and a minor road coming from the north that ends
        // on its centreline; both 2 × 3.5 m wide.
        private static JunctionT TJunction(out RoadString major, out RoadString minor)
        {
            var stds = Roads.Standards();
            // The major road runs from x = -100 to 100, so its centreline crosses x = 0 at
            // chainage 100.
            major = Roads.Prepared(Roads.Road(stds, 1, 60, 300, -100, 0, 100, 0));
            minor = Roads.Prepared(Roads.Road(stds, 2, 60, 300, 0, 100, 0, 0));
            Roads.Level(major, 10);
            Roads.Level(minor, 10);
            // The junction sits at chainage 100 on the major road, at the point (0, 0).
            return (JunctionT)JunctionManager.CreateJunctionT(major, minor, false, true, 100, new PointD(0, 0), 3.5);
        }

        [Fact]
        public void TJunctionIsGeneratedBetweenTwoRoads()
        {
            var jt = TJunction(out var major, out _);
            // The ID names the major road first, then the minor road.
            Assert.Equal("R1 - R2", jt.ID);

            // Each corner arc (R 8) touches the major road's edge (y = 3.5) and the minor road's
            // edge (x = ±3.5).
            foreach (var corner in new[] { jt.GetLeftGeometries().CWGeometry, jt.GetRightGeometries().CWGeometry })
            {
                Assert.Equal(8, corner.ArcRadius);
                // The arc centre lies 8 m beyond each edge: 3.5 + 8 = 11.5.
                Assert.Equal(11.5, corner.ArcCenter.Y, 6);
                Assert.Equal(11.5, Math.Abs(corner.ArcCenter.X), 6);
                Assert.Equal(corner.ArcCenter.X, corner.PointOnMajor.X, 6);
                Assert.Equal(3.5, corner.PointOnMajor.Y, 6);
                Assert.Equal(3.5, Math.Abs(corner.PointOnMinor.X), 6);
                Assert.Equal(corner.ArcCenter.Y, corner.PointOnMinor.Y, 6);
                // The major road starts at x = -100, so chainage = 100 + x.
                Assert.Equal(100 + corner.ArcCenter.X, corner.ChainageOnMajor, 6);
            }
            // The two corners lie on opposite sides of the minor road.
            Assert.True(jt.GetLeftGeometries().CWGeometry.ArcCenter.X * jt.GetRightGeometries().CWGeometry.ArcCenter.X < 0);

            // One platform per corner: the fillet between the two edges, with the arc drawn as
            // three chords (R² - 3·R²/4 = 16 m²), in millimetres.
            major.ShoulderThickness = 200;
            // The platforms take their thickness from the major road's shoulder thickness.
            var platforms = JunctionManager.GenJunctionTPlatforms(jt, true, out _);
            Assert.Equal(2, platforms.Count);
            Assert.All(platforms, p =>
            {
                Assert.Equal(RoadPlatform.Type.Junction, p.PlatformType);
                Assert.Equal(200, p.Thickness);
                Assert.Equal(16, p.Polygon.Area2D() / 1e6, 4);
                // With both roads level at 10, the crossfall keeps the corner platforms within 0.1
                // m below that level.
                Assert.All(p.Polygon, pt => Assert.InRange(pt.Z, 9.9, 10));
            });
        }

        [Fact]
        public void RadiusThatDoesNotFitIsReducedUntilItDoes()
        {
            var jt = TJunction(out _, out _);
            // A 500 m radius does not fit between the roads.
            jt.LeftRadius.MainRadius = 500;
            var corner = jt.GetLeftGeometries().CWGeometry;
            Assert.InRange(corner.ArcRadius, 8, 500);
            // The reduced radius is written back to the junction's left radius.
            Assert.Equal(corner.ArcRadius, jt.LeftRadius.MainRadius);
        }

        [Fact]
        public void JunctionNeedsTheMinorRoadToEndOnTheMajorRoad()
        {
            var stds = Roads.Standards();
            var major = Roads.Road(stds, 1, 60, 300, -100, 0, 100, 0);
            // This road starts 2 m from the major centreline, inside the 3.5 m half width, so it
            // counts as ending on the major road at its start. The road starting 20 m away does
            // not.
            var touching = Roads.Road(stds, 2, 60, 300, 0, 2, 0, 100);
            var apart = Roads.Road(stds, 3, 60, 300, 0, 20, 0, 100);

            Assert.True(JunctionManager.HasJunction(major, touching, 3.5, out var hint));
            Assert.Equal(JunctionHintType.JunctionT, hint.Type);
            Assert.True(hint.AtFront);
            Assert.False(JunctionManager.HasJunction(major, apart, 3.5, out hint));
            Assert.Null(hint);

            // No junction gives null, while a missing minor road throws.
            Assert.Null(JunctionManager.CreateJunctionT(major, apart, true, true, 100, new PointD(0, 20), 3.5));
            Assert.Throws<ArgumentException>(() => JunctionManager.CreateJunctionT(major, null, true, true, 100, PointD.Empty, 3.5));
        }
    }
}
