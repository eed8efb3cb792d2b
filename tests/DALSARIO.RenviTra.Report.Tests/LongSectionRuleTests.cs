using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Parameters.Road;
using DALSARIO.RenviTra.Report.VerticalDetailing;
using Xunit;

namespace DALSARIO.RenviTra.Report.Tests
{
    /// <summary>The rules the long section rests on: datum, sheets, clipping, viewport records.</summary>
    public class LongSectionRuleTests
    {
        /// <summary>
        /// Re-listing IRoadString lets these explicit members replace TestRoad's for calls made
        /// through the interface. Every other member still comes from TestRoad.
        /// </summary>
        private class Levels : TestRoad, IRoadString
        {
            private readonly double[] _ground;
            private readonly double _length;
            public Levels(double length, params double[] ground) { _length = length; _ground = ground; }
            double IRoadString.Length => _length;
            IEnumerable<double> IRoadString.GetGroundLevels() => _ground;
            IEnumerable<IVertPoint> IRoadString.VertPoints => Enumerable.Empty<IVertPoint>();
        }

        /// <summary>
        /// Only the datum mode and the break interval vary here. The 50 is the manual datum that
        /// the non-auto case returns.
        /// </summary>
        private static VertDetailingSettings Settings(bool autoDatum, double breakInterval = 0)
            => new VertDetailingSettings(autoDatum, 50, 1, 1, 3, Color.Black, breakInterval, 20, 5);

        [Fact]
        public void DatumAndTopFollowTheLevelsAndSkipMissingSamples()
        {
            // Auto: floor of the lowest design or ground level, less 5; NaN samples are dropped.
            Assert.Equal(94, Settings(true).GetDatum(new TestRoad()));
            // There are no vertical points, so only ground counts: floor(102.7) - 5 = 97, with the
            // NaN ignored.
            Assert.Equal(97, Settings(true).GetDatum(new Levels(100, double.NaN, 102.7, 110)));
            // With no valid level at all, the datum falls back to 0.
            Assert.Equal(0, Settings(true).GetDatum(new Levels(100, double.NaN)));
            // A manual datum returns the configured value unchanged.
            Assert.Equal(50, Settings(false).GetDatum(new TestRoad()));
            // Top: highest valid level plus the margin.
            Assert.Equal(120, new ElevationHelper().TopElevation(new Levels(100, double.NaN, 110)));
            // The check above gives 110 + margin = 120. With no levels the top is the margin
            // alone.
            Assert.Equal(ElevationHelper.TopElevationMargin, new ElevationHelper().TopElevation(new Levels(100)));
            // The 3 passed to Settings comes back as the format string "N3".
            Assert.Equal("N3", Settings(true).Decimals);
        }

        [Fact]
        public void SheetsSplitTheRoadByTheBreakInterval()
        {
            // 250 m at 100 m per sheet gives two full sheets and a 50 m remainder.
            var sheets = RoadVerticalSegments.Create(new Levels(250), Settings(true, 100)).VerticalSegments;
            Assert.Equal(new[] { (0.0, 100.0), (100, 200), (200, 250) }, sheets.Select(s => (s.StartCH, s.EndCH)));
            // A break interval of 0 keeps the whole road on one sheet.
            Assert.Single(RoadVerticalSegments.Create(new Levels(250), Settings(true)).VerticalSegments);
            // A zero-length road gives no sheets at all.
            Assert.Empty(RoadVerticalSegments.Create(new Levels(0), Settings(true, 100)).VerticalSegments);
        }

        [Fact]
        public void PolylinesAreClippedToTheSheetRange()
        {
            var line = new List<PointD> { new PointD(0, 0), new PointD(100, 10), new PointD(200, 30) };
            var road = new Levels(200);
            // Ends are interpolated. At 50 the first leg gives 5, and at 150 the second leg gives
            // 20.
            Assert.Equal(new[] { new PointD(50, 5), new PointD(100, 10), new PointD(150, 20) }, LineHelper.ClippedPolyline(line, 50, 150, road));
            // A range ending at the road's length keeps the last point as it is.
            Assert.Equal(new[] { new PointD(100, 10), new PointD(200, 30) }, LineHelper.ClippedPolyline(line, 100, 200, road));
            // A range that starts at the road's end has nothing left to keep.
            Assert.Empty(LineHelper.ClippedPolyline(line, 200, 300, road));
        }

        [Fact]
        public void ViewportRecordsRoundTripAndPairByRoundedChainage()
        {
            var vert = new VertViewPortInformation
            {
                RoadMark = "R1", StartCH = 10.004, EndCH = 150, DrawingCenter = new PointD(1, 2), RotateDir = new PointD(0, 1),
                Width = 80, TopHeight = 3, BottomHeight = 4, Scale = new PointD(1, 10), TableHeaderWidth = 20,
            };
            var horz = HorzViewPortInformation.Parse(vert.ToString());
            // The record keeps two decimals, so 10.004 comes back as 10. Height is TopHeight +
            // BottomHeight = 3 + 4 = 7.
            Assert.Equal((10.0, 150.0, 80.0, 7.0, new PointD(1, 10)), (horz.StartCH, horz.EndCH, horz.Width, horz.Height, horz.Scale));
            // Pairing uses the rounded chainages, so 10.004 and 10.0 still pair. A different road
            // mark breaks the pair.
            Assert.True(ViewPortInformation.IsPair(horz, vert));
            horz.RoadMark = "R2";
            Assert.False(ViewPortInformation.IsPair(horz, vert));
            // Left edge: centre X + header - width / 2.
            Assert.Equal(-19, vert.Left);
            // A record with too few fields throws instead of taking defaults.
            Assert.Throws<IndexOutOfRangeException>(() => VertViewPortInformation.Parse("R1;0;10"));
        }
    }
}
