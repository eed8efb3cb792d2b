using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace DALSARIO.Geometry.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void LinesCrossWhereTheirEquationsMeet()
        {
            // y = x and y = 4 - x meet at (2, 2), inside both segments.
            var rising = new LineD(new PointD(0, 0), new PointD(4, 4));
            // Results are compared to 9 decimal places, so small rounding errors in the crossing
            // do not fail the test.
            Assert.True(rising.Intersect(new LineD(new PointD(0, 4), new PointD(4, 0)), out PointD crossing));
            Assert.Equal(2, crossing.X, 9);
            Assert.Equal(2, crossing.Y, 9);

            // The lines through (0,4)-(1,3) meet y = x at (2, 2) too, but past that short segment.
            Assert.False(rising.Intersect(new LineD(new PointD(0, 4), new PointD(1, 3)), out _));
        }

        [Fact]
        public void LinesRunningOppositeWaysDoNotCross()
        {
            // y = 0 eastward and y = 1 westward are parallel, so they have no crossing.
            var east = new Line3D(new Point3D(0, 0, 0), new Point3D(1, 0, 0));

            Assert.False(Line3D.Intersection(east, new Line3D(new Point3D(1, 1, 0), new Point3D(0, 1, 0)), out _, out _));
        }

        [Fact]
        public void PaddingMovesEveryEdgeOutward()
        {
            // A clockwise 10 by 10 square padded by 1 becomes the counter-clockwise 12 by 12
            // square around it; a negative thickness shrinks it to 8 by 8.
            I2DGeometry square = Shapes.Square(0, 0, 10).ReturnClockWise();

            // 144 is 12 × 12 and 64 is 8 × 8. The padded bounds start at (-1, -1), one unit
            // outside the original corner.
            PolygonD padded = square.Pad(1);
            Assert.Equal(144, padded.Area, 9);
            Assert.Equal(PolyDirection.CounterClockwise, padded.Direction);
            Assert.Equal(new RectangleD(-1, -1, 12, 12), padded.RectBound());
            Assert.Equal(64, square.Pad(-1).Area, 9);
        }

        /// <summary>
        /// A positive angle in degrees turns (1, 0) to (0, -1), which is clockwise. Passing radians
        /// here would give a different point.
        /// </summary>
        [Fact]
        public void RotationMatrixTurnsClockwiseByDegrees()
        {
            var matrix = new MatrixD();
            matrix.Rotate(90);

            PointD turned = matrix.TransformPoint(new PointD(1, 0));

            Assert.Equal(0, turned.X, 9);
            Assert.Equal(-1, turned.Y, 9);
        }

        [Fact]
        public void RotationAboutAPointLeavesThatPointInPlace()
        {
            var matrix = new MatrixD();
            // Any angle must leave the pivot itself where it is; 30 degrees is just one case.
            matrix.RotateAt(30, new PointD(1, 0));

            PointD pivot = matrix.TransformPoint(new PointD(1, 0));

            Assert.Equal(1, pivot.X, 9);
            Assert.Equal(0, pivot.Y, 9);
        }

        [Fact]
        public void ArcSwapReversesItsDirection()
        {
            // The arguments are start angle, end angle, centre x, centre y and radius: a quarter
            // arc from (1, 0) to (0, 1).
            var arc = new Arc(0, Math.PI / 2, 0, 0, 1);

            arc.Swap();

            // After the swap the arc runs from (0, 1) back to (1, 0).
            Assert.Equal(0, arc.StartPoint.X, 9);
            Assert.Equal(1, arc.StartPoint.Y, 9);
            Assert.Equal(1, arc.EndPoint.X, 9);
        }

        [Fact]
        public void ClockwiseArcGoesTheLongWayFromAQuarterTurnAhead()
        {
            // Clockwise from (1, 0) to (0, 1) is the three-quarter arc through (-1, -1)/sqrt(2).
            var arc = Arc.CreateArc(new PointD(1, 0), new PointD(0, 1), new PointD(0, 0), true);

            Assert.Equal(-Math.Sqrt(0.5), arc.MidPoint.X, 9);
            Assert.Equal(-Math.Sqrt(0.5), arc.MidPoint.Y, 9);
        }

        [Fact]
        public void ArcsMeetOnlyWhereBothOfThemRun()
        {
            // The unit circles about (0, 0) and (1, 0) meet at (0.5, 0.866) and (0.5, -0.866). The
            // upper half of the first holds (0.5, 0.866), at 120 degrees about (1, 0).
            var upperHalf = new Arc(0, Math.PI, 0, 0, 1);

            // The arc about (1, 0) from 0 to 90 degrees only holds points with y ≥ 0 and x ≥ 1, so
            // it misses the crossing at 120 degrees. The 90 to 180 degree arc contains it.
            Assert.Empty(upperHalf.arcIntersection(new Arc(0, Math.PI / 2, 1, 0, 1)));
            Assert.Single(upperHalf.arcIntersection(new Arc(Math.PI / 2, Math.PI, 1, 0, 1)));
        }

        [Fact]
        public void ShortSegmentsAreFoundWithinTheTolerance()
        {
            // The segments are 5 and 0.05 long, so only 0.05 falls under 0.1, and nothing falls
            // under 0.01.
            var line = new PolyLine3D(new List<Point3D> { new Point3D(0, 0, 0), new Point3D(3, 4, 0), new Point3D(3, 4, 0.05) });

            Assert.True(line.AnyLengthSmall(0.1));
            Assert.False(line.AnyLengthSmall(0.01));
        }

        [Fact]
        public void PolygonWithHolesSurvivesBinarySerialization()
        {
            // Both shapes go into one stream and are read back in the same order. Each Deserialize
            // must consume exactly its own bytes, or the outline reads the wrong data.
            var shape = new PolyHoles(Shapes.Square(0, 0, 10), Shapes.Square(2, 2, 2).ReturnClockWise(), Shapes.Square(6, 6, 3).ReturnClockWise());
            var outline = new Polygon3D(new Point3D(0, 0, 1), new Point3D(5, 0, 2), new Point3D(5, 5, 3));

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            shape.Serialize(writer);
            outline.Serialize(writer);
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            var shapeRead = new PolyHoles();
            shapeRead.Deserialize(reader);
            var outlineRead = new Polygon3D();
            outlineRead.Deserialize(reader);

            Assert.Equal(shape.Exterior.PointList, shapeRead.Exterior.PointList);
            Assert.Equal(shape.Interiors.Select(h => h.PointList), shapeRead.Interiors.Select(h => h.PointList));
            Assert.Equal(outline.PtList, outlineRead.PtList);
        }

        [Fact]
        public void TrimKeepsTheHolesOfAShape()
        {
            var shape = new PolyHoles(Shapes.Square(0, 0, 10), Shapes.Square(2, 2, 2).ReturnClockWise());

            shape.Trim();

            // An area of 4 is the 2 × 2 hole, kept unchanged.
            Assert.Equal(4, Assert.Single(shape.Interiors).Area, 9);
        }

        [Fact]
        public void SanitizeDropsRepeatedPointsAndSpikes()
        {
            // The repeated corner (10,0) goes, and so does the spike out to (10,15) and back.
            var messy = new PolygonD(new PointD(0, 0), new PointD(10, 0), new PointD(10, 0), new PointD(10, 10),
                new PointD(10, 15), new PointD(10, 10), new PointD(0, 10));

            // Sanitize returns a list of polygons, and this input must give exactly one: the 10 ×
            // 10 square with its 4 corners.
            PolygonD clean = Assert.Single(messy.Sanitize());

            Assert.Equal(100, clean.Area, 9);
            Assert.Equal(4, clean.PCount);
        }
    }
}
