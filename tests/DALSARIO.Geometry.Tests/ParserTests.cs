using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DALSARIO.Geometry.Parser;
using Xunit;

namespace DALSARIO.Geometry.Tests
{
    /// <summary>
    /// Delimited text files written by the parsers' Save and read back by Parse.
    /// </summary>
    public class ParserTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own file name, and
        /// Dispose removes that file afterwards.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "DALSARIO.Geometry.Tests." + Guid.NewGuid().ToString("N") + ".csv");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void PolygonsComeBackSplitAtEachIndexOne()
        {
            var triangle = new PolygonD(new PointD(0, 0), new PointD(4, 0), new PointD(0, 3));
            var square = Shapes.Square(10, 10, 2);
            new PolygonDListParser().Save(file, triangle, square);

            // Header "Index,X,Y", then index 1.. per polygon and a blank line after each.
            Assert.StartsWith("Index,X,Y", File.ReadAllText(file));
            List<PolygonD> read = new PolygonDListParser().Parse(file);

            Assert.Equal(2, read.Count);
            Assert.Equal(triangle.PointList, read[0].PointList);
            Assert.Equal(square.PointList, read[1].PointList);
            // The triangle's area is 4 × 3 / 2 = 6.
            Assert.Equal(6, read[0].Area, 9);
        }

        [Fact]
        public void Polygons3DComeBackWithTheirHeights()
        {
            var first = new Polygon3D(new Point3D(0, 0, 1), new Point3D(1, 0, 2), new Point3D(0, 1, 3));
            // One corner has a height of 0.5 to check that heights are kept point by point.
            var second = new Polygon3D(new Point3D(5, 5, 0), new Point3D(6, 5, 0), new Point3D(6, 6, 0), new Point3D(5, 6, 0.5));
            new Polygon3DListParser().Save(file, first, second);

            List<Polygon3D> read = new Polygon3DListParser().Parse(file);

            Assert.Equal(2, read.Count);
            Assert.Equal(first.PtList, read[0].PtList);
            Assert.Equal(second.PtList, read[1].PtList);
        }

        [Fact]
        public void PointsWithAHeaderRowRoundTrip()
        {
            var points = new List<Point3D> { new Point3D(1.5, 2, 3), new Point3D(-4, 5.25, 6) };
            // The column names given by the caller are written as the first line and are expected
            // on reading.
            new Point3DListParseHeader(',', new[] { "E", "N", "Z" }).Save(file, points);

            Assert.StartsWith("E,N,Z", File.ReadAllText(file));
            Assert.Equal(points, new Point3DListParseHeader(',', new[] { "E", "N", "Z" }).Parse(file));
        }

        [Fact]
        public void PlainPointListsNeedThreeFieldsOnEveryLine()
        {
            var points = new List<Point3D> { new Point3D(1, 2, 3), new Point3D(4, 5, 6) };
            new Point3DListParse(';').Save(file, points);

            Assert.Equal(points, new Point3DListParse(';').Parse(file));

            // A single line with two fields fails the whole parse with ArgumentException rather
            // than being skipped.
            File.WriteAllText(file, "1;2;3" + Environment.NewLine + "4;5" + Environment.NewLine);
            Assert.Throws<ArgumentException>(() => new Point3DListParse(';').Parse(file));
        }

        [Fact]
        public void PointsSavedUnderADecimalCommaCultureReadBack()
        {
            var points = new List<Point3D> { new Point3D(1.5, 2, 3.25) };
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma. The file must still read back under the same
            // culture. CurrentCulture is per thread, so it is restored in finally.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                new Point3DListParse().Save(file, points);

                Assert.Equal(points, new Point3DListParse().Parse(file));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
