using System.Linq;
using Xunit;

namespace DALSARIO.Geometry.Tests
{
    /// <summary>
    /// Boolean operations between polygons (the Gpc clipper behind PolygonD and PolyHoles).
    /// </summary>
    public class ClippingTests
    {
        [Fact]
        public void IntersectionOfTwoOverlappingSquaresIsTheirSharedSquare()
        {
            // (0,0)-(10,10) and (5,5)-(15,15) share (5,5)-(10,10): area 25, counter-clockwise.
            var result = Shapes.Square(0, 0, 10).IntersectGpc(Shapes.Square(5, 5, 10), 0.01);

            var overlap = Assert.Single(result);
            Assert.Equal(25, overlap.Area, 6);
            Assert.Equal(PolyDirection.CounterClockwise, overlap.Direction);
            Assert.True(overlap.PointList.All(p => p.X >= 5 - 1e-9 && p.Y >= 5 - 1e-9 && p.X <= 10 + 1e-9 && p.Y <= 10 + 1e-9));
        }

        [Fact]
        public void IntersectionOfManySidedPolygonsIsFound()
        {
            // Two 100-sided circles of radius 1000, 500 apart: the overlap's trace runs over more
            // than fifty points, and its area is the one the Gpc clipper finds.
            PolygonD Circle(double cx) => new PolygonD(Enumerable.Range(0, 100)
                .Select(i => new PointD(cx + 1000 * System.Math.Cos(i * System.Math.PI / 50), 1000 * System.Math.Sin(i * System.Math.PI / 50))).ToArray());

            var overlap = Circle(0).Intersect(Circle(500));

            Assert.NotNull(overlap);
            Assert.Equal(1, overlap.Area / Assert.Single(Circle(0).IntersectGpc(Circle(500), 0.01)).Area, 4);
        }

        [Fact]
        public void SubtractingAnInnerSquareLeavesAHole()
        {
            // 100 - 16: the exterior keeps the 10 by 10 square, and the 4 by 4 square becomes a
            // clockwise hole of it.
            var result = new PolyHoles(Shapes.Square(0, 0, 10)).Substract(Shapes.Square(3, 3, 4));

            var shape = Assert.Single(result);
            Assert.Equal(100, shape.Exterior.Area, 6);
            var hole = Assert.Single(shape.Interiors);
            Assert.Equal(16, hole.Area, 6);
            Assert.Equal(PolyDirection.Clockwise, hole.Direction);
            Assert.Equal(PolyDirection.CounterClockwise, shape.Exterior.Direction);
        }

        [Fact]
        public void SubstractGpcTakesTheArgumentAwayFromThisPolygon()
        {
            var big = Shapes.Square(0, 0, 10);
            var small = Shapes.Square(2, 2, 2);

            // big minus small: a ring of area 100 - 4 = 96.
            var ring = Assert.Single(big.SubstractGpc(small));
            Assert.Equal(96, ring.Exterior.Area - ring.Interiors.Sum(h => h.Area), 6);
            // small minus big is nothing.
            Assert.Empty(small.SubstractGpc(big));
        }

        [Fact]
        public void UnionJoinsOverlapsAndKeepsApartShapesSeparate()
        {
            // Overlapping: 100 + 100 - 25 = 175 in one shape.
            var joined = Assert.Single(Shapes.Square(0, 0, 10).Union(Shapes.Square(5, 5, 10), 0.01));
            Assert.Equal(175, joined.Exterior.Area, 6);
            Assert.Empty(joined.Interiors);

            // Apart: two shapes of 100 and 4.
            var apart = Shapes.Square(0, 0, 10).Union(Shapes.Square(20, 0, 2), 0.01);
            Assert.Equal(new[] { 4.0, 100.0 }, apart.Select(s => s.Exterior.Area).OrderBy(a => a).Select(a => System.Math.Round(a, 6)));
        }

        [Fact]
        public void HolesOfTheResultGoToTheShapeThatHoldsThem()
        {
            // Two squares apart, each with a hole, united: each hole stays with its own exterior.
            var left = new PolyHoles(Shapes.Square(0, 0, 10), Shapes.Square(2, 2, 2).ReturnClockWise());
            var right = new PolyHoles(Shapes.Square(20, 0, 10), Shapes.Square(25, 5, 3).ReturnClockWise());

            var result = left.Union(right, 0.01).OrderBy(s => s.Exterior.RectBound().Left).ToList();

            Assert.Equal(2, result.Count);
            Assert.Equal(4, Assert.Single(result[0].Interiors).Area, 6);
            Assert.Equal(9, Assert.Single(result[1].Interiors).Area, 6);
        }
    }
}
