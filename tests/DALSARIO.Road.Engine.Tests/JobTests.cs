using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;
using DALSARIO.Road.Data.Parameters;
using DALSARIO.Road.Engine.ChainageFormatters;
using DALSARIO.Road.Engine.CurveWidening;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;
using DALSARIO.Road.Engine.EntityEngines.Junctions;
using DALSARIO.Road.Engine.Superelevation;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using Xunit;

namespace DALSARIO.Road.Engine.Tests
{
    public class JobTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Fixtures.Init runs before each one.
        /// </summary>
        public JobTests() => Fixtures.Init();

        [Fact]
        public void RoadLevelsFollowTheGradesAndTheVerticalCurve()
        {
            // +2 % up to the crest at CH 100 (level 102), -2 % down; an 80 m curve from CH 60 to 140.
            var profile = new Fixtures.Profile(100, 102, 100, 80);

            Assert.Equal(20, profile.Curve.Length.K, 6);          // K = L / |A| = 80 / 4
            // The curve is centred on the crest, so it runs from 100 − 80/2 to 100 + 80/2.
            Assert.Equal((60.0, 140.0), (profile.CurveEngine.LengthBefore, profile.CurveEngine.LengthAfter));
            Assert.Equal(100.6, profile.LevelAt(30), 6);          // 100 + 2 % of 30
            Assert.Equal(101.2, profile.LevelAt(60), 6);          // start of curve
            Assert.Equal(101.6, profile.LevelAt(100), 6);         // 102 less the mid-ordinate A·L/800 = 0.4
            Assert.Equal(101.5, profile.LevelAt(120), 6);         // 101.2 + 0.02·60 − 4·60²/(200·80)
            Assert.Equal(100.6, profile.LevelAt(170), 6);         // 102 − 2 % of 70
        }

        [Fact]
        public void ToeDrainCrossSectionStepsOutFromTheRoadEdge()
        {
            // The R values are rise over run. R1 = 1 drops 0.6 m over the 0.6 m of X1, and R3 =
            // 1.5 lifts 0.6 m over the 0.4 m of X3.
            var drain = new TOEDrainDimension { FlatLength = 1, R0 = 0.04, X1 = 0.6, R1 = 1, X2 = 0.5, X3 = 0.4, R3 = 1.5 };

            // The start point is in millimetres: 5 m out at level 100 m.
            var points = new TOEDrainElevationCalc(drain).GeneratePts(new PointD(5000, 100000), false);

            // Offsets and levels in millimetres: the flat falls 40 mm over 1 m, the drop 600 mm,
            // the bottom is level for 0.5 m and the back rises 600 mm over 0.4 m.
            Assert.Equal(new[] { (5000.0, 100000.0), (6000, 99960), (6600, 99360), (7100, 99360), (7500, 99960) },
                points.Select(p => (System.Math.Round(p.X, 6), System.Math.Round(p.Y, 6))));
        }

        [Fact]
        public void LanePlatformIsTriangulatedOverTheLaneArea()
        {
            // A 3.5 m lane to the left of a 100 m straight, built as the platform generator builds it.
            var inner = new LineString(new[] { new Coordinate(0, 0), new Coordinate(100, 0) });
            var buffer = new VariableBuffer(inner, new[] { 3.5, 3.5 }).GetResult();
            var centre = new LineSegment(inner.Coordinates[0], inner.Coordinates[1]);
            // The cut lines are 10 % longer than the lane width so that they reach past the
            // buffer's 3.5 m outer edge.
            var startCut = VariableBufferHelper.GeneratePerpendicularLine(centre, 3.5 * 1.1, inner.Coordinates[0], true);
            var endCut = VariableBufferHelper.GeneratePerpendicularLine(centre, 3.5 * 1.1, inner.Coordinates[1], true);
            var outer = VariableBufferHelper.GetSegmentBetweenTwoLines(buffer, startCut, endCut);
            // The inner edge is reversed so the ring runs out along one edge and back along the
            // other without crossing itself. The first outer point is repeated to close the ring.
            var ring = outer.Concat(inner.Coordinates.Reverse()).Concat(new[] { outer[0] }).ToArray();

            var triangles = NTSPlatformGenerator.DoDelaunayTriangulate(new Polygon(new LinearRing(ring)));
            var platforms = NTSPlatformGenerator.ApplyZOnPolies(triangles,
                outer.Select(c => new Point3D(c.X, c.Y, 10.05)).ToList(),
                inner.Coordinates.Select(c => new Point3D(c.X, c.Y, 10.0)).ToList());

            // The left side lies at positive Y.
            Assert.Equal(new[] { new Coordinate(0, 3.5), new Coordinate(100, 3.5) }, outer);
            // 100 m × 3.5 m = 350 m².
            Assert.Equal(350, triangles.Sum(t => t.Area), 6);
            Assert.All(platforms, p => Assert.Equal(3, p.Count()));
            // Abs is taken because the sign of a PolygonD area follows its vertex order.
            Assert.Equal(350, platforms.Sum(p => System.Math.Abs(((PolygonD)p).Area)), 6);
            // Each vertex takes its level from the edge it lies on: 10.0 on the inner edge and
            // 10.05 on the outer one.
            Assert.Equal(new[] { 10.0, 10.05 }, platforms.SelectMany(p => p).Select(p => p.Z).Distinct().OrderBy(z => z));
        }

        [Fact]
        public void OverlappingPlatformsOfTwoEntitiesAreMadeNonOverlapping()
        {
            // No road or junction engines are given, because only VerifyNonOverlapping is
            // exercised.
            var generator = new SmartPlatformGenerator(new RoadStringEngine[0], new JunctionTEngine[0], null, null, new PlatformSettings(), new Kernel());
            string reported = null;
            generator.OverlapsDetected += message => reported = message;
            var platforms = new Dictionary<string, IList<Platform>>
            {
                ["R1"] = new List<Platform> { Fixtures.Rectangle(0, 0, 10, 4) },
                ["J1"] = new List<Platform> { Fixtures.Rectangle(8, 0, 14, 4) },
            };

            var result = generator.VerifyNonOverlapping(platforms);

            // The shared 2 × 4 stays with the first entity.
            Assert.Equal("Overlapping entities: (R1, J1)", reported);
            Assert.Equal(40, Fixtures.Area(result["R1"]), 6);
            // J1 is 6 × 4 = 24 m², less the 8 m² it shares with R1.
            Assert.Equal(16, Fixtures.Area(result["J1"]), 6);
        }

        [Fact]
        public void ChainageIsFormattedAsChainageOrStationWithTheRoadOffset()
        {
            // The road offset of 1000 is added before formatting: 234.5 + 1000 = 1234.5.
            Assert.Equal("CH 1234.50", new OffsetFormatter(new ChainageFormatter(2, false), 1000).Format(234.5));
            // A station splits the value into thousands and the remainder.
            Assert.Equal("1+234.50", new OffsetFormatter(new StationFormatter(2), 1000).Format(234.5));
        }

        [Fact]
        public void SuperelevationIsInterpolatedBetweenTransitionPoints()
        {
            // Normal crossfall −2.5 % at CH 20 rotated to +6 % at CH 60.
            var lane = new SuperElevLaneIndexer(new List<SuperElevationItem>
            {
                new SuperElevationItem(20, -0.025, SuperEType.XFall),
                new SuperElevationItem(60, 0.06, SuperEType.MaxRollover),
            });

            // Before the first transition point the first value is held.
            Assert.Equal(-0.025, lane[0], 9);
            // Halfway from CH 20 to 60: −0.025 + 0.5 × 0.085 = 0.0175.
            Assert.Equal(0.0175, lane[40], 9);
            // Past the last point the last value is held.
            Assert.Equal(0.06, lane[80], 9);
        }

        [Fact]
        public void WideningRampsOverlappingTheRoadEndsAreCutAtTheEnds()
        {
            // The method is private and is reached by reflection, so renaming it breaks this test
            // only when the test runs.
            var ensure = typeof(WideningEngine).GetMethod("EnsureIncreasingChainage", BindingFlags.NonPublic | BindingFlags.Static);
            System.Func<WideningData[], IEnumerable<(double, double)>> cut = p => ((List<WideningData>)ensure.Invoke(null, new object[] { p.ToList() })).Select(d => (d.Chainage, d.Widening));

            // A 1 m widening ramping in from CH -10 to 30 and out from 70 to 110 on a 100 m road.
            Assert.Equal(new[] { (0.0, 0.25), (30, 1), (70, 1), (100, 0.25) }, cut(new[]
            {
                new WideningData(0, 0), new WideningData(-10, 0), new WideningData(30, 1), new WideningData(70, 1), new WideningData(110, 0), new WideningData(100, 0),
            }));
            // A single curve point past the road end.
            Assert.Equal(new[] { (0.0, 0.0), (100, 0.8) }, cut(new[] { new WideningData(0, 0), new WideningData(125, 1), new WideningData(100, 0) }));
        }

        [Fact]
        public void TransitionLengthForSuperelevationAndWideningFollowsTheRelativeGradient()
        {
            // 7.3 m carriageway rotated through 8.5 % at a relative gradient of 0.5 %, two-lane factor 1.
            Assert.Equal(7.3 * 8.5 / 0.5, HorzCurveEngine.ComputeTransitionLength(-0.085, 1.0, 0.5, 7.3), 9);
        }
    }
}
