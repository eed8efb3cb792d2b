using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using Xunit;

namespace DALSARIO.EW3D.EWData.Tests
{
    public class GridTests
    {
        private static Grid Line(string mark, double x1, double y1, double x2, double y2)
        {
            return new Grid { Mark = mark, StartPoint = new PointD(x1, y1), EndPoint = new PointD(x2, y2) };
        }

        [Fact]
        public void GridLinesFormOneCellBetweenEachPairOfNeighbours()
        {
            // Given out of order: the grids are sorted across before cells are built.
            var columns = new List<Grid> { Line("C", 20, -1, 20, 11), Line("A", 0, -1, 0, 11), Line("B", 5, -1, 5, 11) };
            var rows = new List<Grid> { Line("1", -1, 0, 21, 0), Line("2", -1, 10, 21, 10) };
            var grid = new GridSystem(columns, rows);

            grid.PolygonFormation();

            // Three columns times two rows give six nodes.
            Assert.Equal(6, grid.GeneratedPoints.Count);
            // The key lists the row first, which matches because GridNode ignores the order of its
            // marks.
            Assert.Equal(new PointD(5, 10), grid.GeneratedPoints[new GridNode("2", "B")]);
            Assert.Equal(new[] { "0", "1" }, grid.GenerateGridArea.Select(a => a.AreaName));
            // Cell A-B is 5 x 10 = 50 and cell B-C is 15 x 10 = 150.
            Assert.Equal(new[] { 50.0, 150.0 }, grid.PolygonList.Select(p => System.Math.Round(p.Area, 9)).OrderBy(a => a));
        }

        [Fact]
        public void NodesAndCellsAreEqualWhateverTheOrder()
        {
            // Equality and hash ignore the order of the two marks, so either order finds the same
            // dictionary entry.
            Assert.Equal(new GridNode("A", "1"), new GridNode("1", "A"));
            Assert.Equal(new GridNode("A", "1").GetHashCode(), new GridNode("1", "A").GetHashCode());
            Assert.NotEqual(new GridNode("A", "1"), new GridNode("A", "2"));

            var cell = new GridArea { new GridNode("A", "1"), new GridNode("B", "1"), new GridNode("B", "2") };
            var reordered = new GridArea { new GridNode("2", "B"), new GridNode("A", "1"), new GridNode("1", "B") };
            Assert.True(cell.Equals(reordered));
            Assert.Equal(cell.GetHashCode(), reordered.GetHashCode());
            // A cell with fewer nodes is never equal, even when the nodes it has are shared.
            Assert.False(cell.Equals(new GridArea { new GridNode("A", "1"), new GridNode("B", "1") }));
        }
    }
}
