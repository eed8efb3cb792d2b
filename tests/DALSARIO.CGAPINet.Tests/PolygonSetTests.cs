using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Logs;
using Xunit;
using static DALSARIO.CGAPINet.Tests.Shapes;

namespace DALSARIO.CGAPINet.Tests
{
    public class PolygonSetTests
    {
        [Fact]
        public void DifferenceOfTwoOverlappingSquaresIsTheLOfTheFirst()
        {
            // 4 − 1 of overlap leaves an L of area 3 with six corners.
            var result = CGAPIInteropWrapper.BatchDifference(Square(0, 0, 2), Square(1, 1, 2));

            var piece = Assert.Single(result);
            Assert.Equal(3, piece.Area, 9);
            Assert.Equal(6, piece.Exterior.PCount);
            Assert.Empty(piece.Interiors);
        }

        [Fact]
        public void DifferenceWithAPolygonInsideTheMasterLeavesAHole()
        {
            // 16 − 1 leaves 15. The square at (10, 10) misses the master and changes nothing.
            var result = CGAPIInteropWrapper.BatchDifference(Square(0, 0, 4), Square(1, 1, 1), Square(10, 10, 1));

            var piece = Assert.Single(result);
            Assert.Single(piece.Interiors);
            Assert.Equal(15, piece.Area, 9);
        }

        [Fact]
        public void BooleanOperationsOfTwoSquaresHaveTheirAreas()
        {
            PolyHoles a = new PolyHoles(Square(0, 0, 2)), b = new PolyHoles(Square(1, 1, 2));

            // 4 + 4 − 2·1 of overlap gives 6.
            var xor = CGAPIInteropWrapper.PolygonBoolean(a, b, PolyOp.XOR);

            // The two L shapes meet only at corners, so they stay two polygons.
            Assert.Equal(2, xor.Count);
            Assert.Equal(6, Area(xor), 9);
            Assert.Equal(1, Area(CGAPIInteropWrapper.PolygonBoolean(a, b, PolyOp.Intersection)), 9);
            Assert.Equal(3, Area(CGAPIInteropWrapper.PolygonBoolean(a, b, PolyOp.Difference)), 9);
        }

        [Fact]
        public void BooleanOperationsUseOnlyTheExteriors()
        {
            var withHole = new PolyHoles(Square(0, 0, 4), Square(1, 1, 1));

            // The hole is ignored, so the intersection is 16, not 15.
            var result = CGAPIInteropWrapper.PolygonBoolean(withHole, new PolyHoles(Square(0, 0, 4)), PolyOp.Intersection);

            Assert.Equal(16, Area(result), 9);
        }

        [Fact]
        public void UnionMergesOverlappingSquaresAndKeepsTheHoleTheyEnclose()
        {
            // 4 + 4 − 1 of overlap gives 7.
            var pair = CGAPIInteropWrapper.PolygonUnion(Square(0, 0, 2), Square(1, 1, 2));
            Assert.Equal(7, Assert.Single(pair).Area, 9);

            // Four bars around the square (1, 1)-(2, 2).
            var frame = CGAPIInteropWrapper.PolygonUnion(
                new PolygonD(new PointD(0, 0), new PointD(3, 0), new PointD(3, 1), new PointD(0, 1)),
                new PolygonD(new PointD(0, 2), new PointD(3, 2), new PointD(3, 3), new PointD(0, 3)),
                new PolygonD(new PointD(0, 0), new PointD(1, 0), new PointD(1, 3), new PointD(0, 3)),
                new PolygonD(new PointD(2, 0), new PointD(3, 0), new PointD(3, 3), new PointD(2, 3)));
            var ring = Assert.Single(frame);
            Assert.Equal(4, ring.Exterior.PCount);
            Assert.Equal(1, Assert.Single(ring.Interiors).Area, 9);
            // The 3 × 3 frame minus its 1 × 1 hole leaves 8.
            Assert.Equal(8, ring.Area, 9);
        }

        [Fact]
        public void XorOfAGridWithInnerHolesCutsTheHolesOut()
        {
            // A 2 x 2 grid of unit cells with a hole over its middle.
            var points = new List<PointD>();
            // Point y·3 + x is grid node (x, y).
            for (int y = 0; y < 3; y++)
                for (int x = 0; x < 3; x++)
                    points.Add(new PointD(x, y));
            var lines = new List<EdgeIndex>();
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 2; j++)
                {
                    // The edge along row i from column j to j + 1.
                    lines.Add(new EdgeIndex(i * 3 + j, i * 3 + j + 1));
                    // The edge up column i from row j to j + 1.
                    lines.Add(new EdgeIndex(j * 3 + i, (j + 1) * 3 + i));
                }

            // The 2 × 2 grid of area 4 with the unit square around its centre cut out leaves 3.
            var result = CGAPIInteropWrapper.PolygonXor(points, lines, Square(0.5, 0.5, 1));

            var piece = Assert.Single(result);
            Assert.Equal(4, piece.Exterior.PCount);
            Assert.Single(piece.Interiors);
            Assert.Equal(3, piece.Area, 9);
        }

        [Fact]
        public void CutPolygonKeepsThePiecesOnEachSideOfTheLine()
        {
            // The line runs upwards through x = 0.5, so its left side is x < 0.5.
            var cut = new CutPolygon(Square(0, 0, 2), new LineD(new PointD(0.5, -5), new PointD(0.5, 5)));

            var sides = cut.GetAllPolygons();

            // The left side is 0.5 × 2 = 1, the right 1.5 × 2 = 3.
            Assert.Equal(1, Area(sides[0]), 9);
            Assert.Equal(3, Area(sides[1]), 9);
            Assert.True(sides[0].Single().Exterior.PointList.All(p => p.X <= 0.5));
        }

        [Fact]
        public void CutPolygonRefusesUndefinedAndSelfIntersectingPolygons()
        {
            var line = new LineD(new PointD(0.5, -5), new PointD(0.5, 5));
            var withNaN = new PolygonD(new PointD(0, 0), new PointD(double.NaN, 0), new PointD(1, 1));
            // A NaN coordinate throws before any polygon test.
            Assert.Throws<ArithmeticException>(() => new CutPolygon(withNaN, line));

            // A fresh folder per run, so the check sees only this test's log file.
            var folder = Path.Combine(Path.GetTempPath(), "cgapinet-tests-" + Guid.NewGuid());
            ErrorLogger.OutputDirectory = folder;
            var bowTie = new PolygonD(new PointD(0, 0), new PointD(2, 2), new PointD(2, 0), new PointD(0, 2));
            Assert.Throws<PolygonInvalidException>(() => new CutPolygon(bowTie, line));
            // The refused polygon is written to Error/poly error.polyerr under the output
            // directory.
            Assert.True(File.Exists(Path.Combine(folder, "Error", "poly error.polyerr")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ConnectHolesGivesOneRingAroundTheHole()
        {
            var poly = new PolyHoles(Square(0, 0, 4), Square(1, 1, 1));

            // 16 − 1 gives 15.
            var ring = CGAPIInteropWrapper.ConnectHoles(poly);

            // The bridge is walked there and back, so the ring's area is the polygon's.
            Assert.Equal(15, ring.Area, 9);
            Assert.All(Square(1, 1, 1).PointList, p => Assert.Contains(p, ring.PointList));
        }

        [Fact]
        public void OverlappedPolygonsPairsOnlyInteriorsThatOverlap()
        {
            // The third square only touches the second along an edge.
            var pairs = CGAPIInteropWrapper.OverlappedPolygons(Square(0, 0, 2), Square(1, 1, 2), Square(3, 0, 1));

            // Pairs use 0-based input indices. The second square spans x from 1 to 3, so the third
            // only shares the edge x = 3.
            Assert.Equal(new[] { new KeyValuePair<int, int>(0, 1) }, pairs);
        }

        [Fact]
        public void OverlappingPolygonsGoIntoDifferentGroups()
        {
            var groups = CGAPIInteropWrapper.GroupPolygonIntoNonOverlappingParts(
                new List<PolygonD> { Square(0, 0, 2), Square(1, 1, 2), Square(5, 5, 1) });

            // The overlapping squares take different groups. The disjoint one reuses group 0.
            Assert.Equal(new[] { 0, 1, 0 }, groups.OrderBy(g => g.Key).Select(g => g.Value));
        }

        [Fact]
        public void GetFacesTellsWhichPolygonsCoverEachFace()
        {
            var faces = CGAPIInteropWrapper.GetFaces(new List<PolygonD> { Square(0, 0, 2), Square(1, 1, 2) });

            // Two L pieces and their overlap make three faces of total area 4 + 4 − 1.
            Assert.Equal(3, faces.Count);
            Assert.Equal(7, faces.Sum(f => f.Poly.Area), 9);
            // Keys are 1-based polygon numbers; the input index is the first polygon over the face.
            var overlap = faces.Single(f => f.FaceIndexInfo.Count == 2);
            Assert.Equal(new[] { 1, 2 }, overlap.FaceIndexInfo.Keys);
            Assert.Equal(1, overlap.Poly.Area, 9);
            Assert.Equal(0, overlap.InputIndex);
            Assert.Equal(1, faces.Single(f => f.FaceIndexInfo.Keys.SequenceEqual(new[] { 2 })).InputIndex);
        }

        [Fact]
        public void SnapRoundingMovesSegmentsOntoTheCentresOfHotPixels()
        {
            var lines = new List<LineD> { new LineD(0.1, 0.1, 10.2, 0.1), new LineD(5.05, -3, 5.05, 4) };

            // The crossing at (5.05, 0.1) falls in the unit pixel whose centre is (5.5, 0.5).
            var rounded = CGAPIInteropWrapper.SegmentRounding(new SnapRoundingOption(1.0), lines);

            Assert.Equal(2, rounded.Count);
            // Both segments pass through the pixel of their crossing.
            Assert.All(rounded, line => Assert.Contains(new PointD(5.5, 0.5), line));
            Assert.All(rounded.SelectMany(l => l), p =>
            {
                // Every vertex ends at a pixel centre, so each fractional part is 0.5.
                Assert.Equal(0.5, p.X - Math.Floor(p.X), 9);
                Assert.Equal(0.5, p.Y - Math.Floor(p.Y), 9);
            });
        }

        [Fact]
        public void FaceGenerationFindsTheFaceThatCrossingLinesEnclose()
        {
            // A hash sign: only its middle square is closed. The default hot pixel is 100 wide.
            var lines = new List<LineD>
            {
                new LineD(1000, 0, 1000, 3000), new LineD(2000, 0, 2000, 3000),
                new LineD(0, 1000, 3000, 1000), new LineD(0, 2000, 3000, 2000),
            };

            var face = Assert.Single(CGAPIInteropWrapper.FaceGeneration(lines));

            // All four corners move by the same 50 to their pixel centres, so the side stays 1000.
            Assert.Equal(1000 * 1000, face.Area, 6);
            Assert.Contains(new PointD(1050, 1050), face.PointList);
        }

        [Fact]
        public void FaceGeneration2JoinsCollinearEdgesAndDropsDanglingLines()
        {
            var lines = new List<LineD>
            {
                new LineD(0, 0, 1, 0), new LineD(1, 0, 2, 0), new LineD(2, 0, 2, 2),
                new LineD(2, 2, 0, 2), new LineD(0, 2, 0, 0), new LineD(1, 1, 1.5, 1.5),
                new LineD(5, 5, 5, 5),
            };

            // (0, 0)-(1, 0)-(2, 0) merge into one edge. The diagonal stub and the zero-length line
            // form no face.
            var face = Assert.Single(CGAPIInteropWrapper.FaceGeneration2(lines));

            Assert.Equal(4, face.PCount);
            Assert.Equal(4, face.Area, 9);
        }
    }
}
