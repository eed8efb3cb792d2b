using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using SuperEEntries = DALSARIO.RenviTra.Engine.Superelevation.SuperEEntries;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Parameters;
using DALSARIO.Road.Engine.ChainageFormatters;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.Geometry;
using DALSARIO.Road.Engine.EntityEngines.Junctions;
using DALSARIO.Road.Engine.Ranges;
using DALSARIO.Road.Engine.Superelevation;
using NetTopologySuite.Geometries;
using Xunit;

namespace DALSARIO.Road.Engine.Tests
{
    public class RuleTests
    {
        public RuleTests() => Fixtures.Init();

        [Fact]
        public void VerticalCurveKeepsKAndLengthInStep()
        {
            // The grades are ±2 %, so |A| = 4 and K starts at 20.
            var profile = new Fixtures.Profile(100, 102, 100, 80);

            profile.Curve.Length.K = 30;                       // a new K sets L = K·|A|
            // 30 × 4 = 120.
            Assert.Equal(120, profile.CurveEngine.Length, 6);
            Assert.Equal(RoadVertCurveType.Crest, profile.Curve.CurveType);

            profile.Crest.Y = 103;                             // grades ±3 %: K kept, L follows
            // 30 × 6 = 180.
            Assert.Equal(180, profile.CurveEngine.Length, 6);

            // This profile sags, with grades of −2 % then +2 %. Here the length is held fixed
            // instead of K.
            var keepLength = new Fixtures.Profile(100, 98, 100, 80, updateVcl: false);
            Assert.Equal(RoadVertCurveType.Sag, keepLength.Curve.CurveType);
            keepLength.Crest.Y = 96;                           // grades ∓4 %: L kept, K follows
            Assert.Equal(80, keepLength.CurveEngine.Length, 6);
            // 80 / 8 = 10.
            Assert.Equal(10, keepLength.Curve.Length.K, 6);
        }

        [Fact]
        public void VerticalGradeOfPointsAtOneChainageIsNotANumber()
        {
            var profile = new Fixtures.Profile(100, 102, 100, 0);
            // The start moves onto the crest's chainage, so the incoming line has no run.
            profile.Start.X = 100;

            // A zero run gives NaN rather than an infinite gradient.
            Assert.True(double.IsNaN(profile.LineIn.Gradient));
        }

        [Fact]
        public void ChainageLookupCoversTheAlignmentOnly()
        {
            var profile = new Fixtures.Profile(100, 102, 100, 80);

            // Both ends of the alignment are valid: 102 − 2 % of 100 = 100 at CH 200.
            Assert.Equal(100.0, profile.LevelAt(0), 6);
            Assert.Equal(100.0, profile.LevelAt(200), 6);
            // Any chainage outside 0 to 200 throws, even just half a metre past the end.
            Assert.Throws<ArgumentOutOfRangeException>(() => profile.LevelAt(-1));
            Assert.Throws<ArgumentOutOfRangeException>(() => profile.LevelAt(200.5));
        }

        [Fact]
        public void GeometryClippedFromBeforeItsStartBeginsAtItsFirstVertex()
        {
            var geometry = new RoadGeometry(new[] { new GeometryItem(0, new Point3D(0, 0, 10)), new GeometryItem(10, new Point3D(10, 0, 11)) });

            var clipped = new ConstrainedGeometryProvider(null).GetConstrainedGeometry(new DoubleRange(-5, 4), geometry);

            // A range starting before the geometry starts at the first vertex, not at −5.
            Assert.Equal(new[] { 0.0, 4.0 }, clipped.Select(g => g.Chainage));
            // The cut end is interpolated: 10 + 4/10 × (11 − 10) = 10.4.
            Assert.Equal(10.4, clipped.Last().Point.Z, 6);
        }

        [Fact]
        public void EngineMappingBuildsOneEnginePerElement()
        {
            var profile = new Fixtures.Profile(100, 102, 100, 80);

            // Each line and curve engine is created once and shared, not copied per link.
            Assert.Same(profile.LineIn, profile.CurveEngine.LineIn);
            Assert.Same(profile.LineOut, profile.CurveEngine.LineOut);
            Assert.Same(profile.CurveEngine, profile.LineIn.CurveOut);
            // The last line has no curve after it.
            Assert.Null(profile.LineOut.CurveOut);
        }

        [Fact]
        public void ChainageFormatsKeepOrDropDecimalsAndSign()
        {
            // With the flag set, the trailing zero of 123.40 is dropped.
            Assert.Equal("CH 123.4", new ChainageFormatter(2, true).Format(123.4));
            Assert.Equal("CH 123", new ChainageFormatter(0, false).Format(123.4));
            // The sign stays on the thousands part.
            Assert.Equal("-1+234.5", new StationFormatter(1).Format(-1234.5));
            // The remainder is padded to three digits.
            Assert.Equal("0+050", new StationFormatter(0).Format(50));
        }

        [Fact]
        public void SuperelevationLookupHoldsEndValuesAndPicksTheSide()
        {
            // An empty list gives 0 at every chainage.
            Assert.Equal(0, new SuperElevLaneIndexer(new List<SuperElevationItem>())[10]);
            var lane = new SuperElevLaneIndexer(new List<SuperElevationItem>
            {
                new SuperElevationItem(0, -0.025), new SuperElevationItem(10, 0.04), new SuperElevationItem(30, 0.04),
            });
            Assert.Equal(0.04, lane[10]);
            // Between two equal values the crossfall stays flat.
            Assert.Equal(0.04, lane[25]);

            var outputs = new SuperEOutputs();
            outputs.LeftSide[SuperEEntries.CarriageWay] = new List<SuperElevationItem> { new SuperElevationItem(0, 0.02) };
            Assert.Same(outputs.LeftSide, outputs.GetOutput(RoadOffsetDirection.Left));
            Assert.Same(outputs.RightSide, outputs.GetOutput(RoadOffsetDirection.Right));
            // A side that was never filled still returns an empty list.
            Assert.Empty(outputs.RightSide[SuperEEntries.CarriageWay]);
        }

        [Fact]
        public void ChainageRangesMergeSplitAndKeepTheirEnds()
        {
            var ranges = new DoubleRanges(new DoubleRange(0, 40), new DoubleRange(30, 60), new DoubleRange(80, 100));
            // The overlapping 0–40 and 30–60 merge into one range, and 80–100 stays apart.
            Assert.Equal("[0 - 60] [80 - 100]", ranges.ToString());

            ranges.Remove(new DoubleRange(10, 20));
            // The cut ends become open, so 10 and 20 themselves are no longer covered.
            Assert.Equal("[0 - 10[ ]20 - 60] [80 - 100]", ranges.ToString());

            // Both ranges are open at 2, so the point 2 would be left out and they cannot merge.
            Assert.False(new DoubleRange(0, 2, true, false).CanMerge(new DoubleRange(2, 3, false, true)));
            Assert.Throws<ArgumentException>(() => new DoubleRange(0, 2, true, false).MergeWith(new DoubleRange(2, 3, false, true)));
            // Bounds given in reverse order still contain the values between them.
            Assert.True(new DoubleRange(5, 2).Contains(3));
            Assert.False(new DoubleRange(2, 5).Contains(5));
        }

        [Fact]
        public void PlatformsThatDoNotOverlapAreReturnedAsGiven()
        {
            var generator = new SmartPlatformGenerator(new RoadStringEngine[0], new JunctionTEngine[0], null, null, new PlatformSettings(), new Kernel());
            var reported = false;
            generator.OverlapsDetected += m => reported = true;
            var platforms = new Dictionary<string, IList<Platform>>
            {
                ["R1"] = new List<Platform> { Fixtures.Rectangle(0, 0, 10, 4) },
                ["R2"] = new List<Platform> { Fixtures.Rectangle(10, 0, 20, 4) },
            };

            // Rectangles that only touch along x = 10 do not count as overlapping. The same
            // dictionary comes back and no event is raised.
            Assert.Same(platforms, generator.VerifyNonOverlapping(platforms));
            Assert.False(reported);
        }

        [Fact]
        public void TriangulationKeepsOnlyTrianglesInsideTheLaneOutline()
        {
            // An L-shaped outline: the convex hull adds a 25 m² notch that must not be paved.
            var outline = new Polygon(new LinearRing(new[]
            {
                new Coordinate(0, 0), new Coordinate(10, 0), new Coordinate(10, 5), new Coordinate(5, 5),
                new Coordinate(5, 10), new Coordinate(0, 10), new Coordinate(0, 0),
            }));

            // The L covers 100 − 25 = 75 m².
            Assert.Equal(75, NTSPlatformGenerator.DoDelaunayTriangulate(outline).Sum(t => t.Area), 6);
            // 1.5 gives the segment's end point (10, 0), not a point beyond it.
            Assert.Equal(new Coordinate(10, 0), NTSPlatformGenerator.GetPointAlongLineSegment(new Coordinate(0, 0), new Coordinate(10, 0), 1.5));
        }
    }
}
