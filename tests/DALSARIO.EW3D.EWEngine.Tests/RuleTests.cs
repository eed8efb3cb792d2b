using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.Contours;
using DALSARIO.EW3D.EWEngine.Convertor;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Utilities;
using Xunit;

namespace DALSARIO.EW3D.EWEngine.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        private static List<Tuple<Platform, IEnumerable<Polygon3D>, double>> Input(Platform pad, params Polygon3D[] polygons) =>
            new List<Tuple<Platform, IEnumerable<Polygon3D>, double>> { Tuple.Create(pad, (IEnumerable<Polygon3D>)polygons, 0.0) };

        [Fact]
        public void EarthworksComputationIsRefusedWithoutADongle()
        {
            var terrain = Site.SlopingTerrain();
            var zoneCutFill = new ZoneCutFill(new Zone(terrain.Coordinates, new List<Platform> { Site.Pad(20, 20, 80, 80, 5) }, new List<PolygonD>(), new List<string>()));
            zoneCutFill.Generate();
            Assert.Equal(AnalysisStatus.NotRun, zoneCutFill.Status);
            Assert.Empty(zoneCutFill.CutFillRes.PlatformResult);
        }

        private static AutoBalancing Balancing(Zone zone) =>
            new AutoBalancing(zone, ZoneCutFill.CalculationMethod.TIN, false, new InterpolationParams(EngineEnum.Native, Interpolation.InterpolationTechnique.Linear));

        [Fact]
        public void BalancingRunsWithoutPredeterminedQuantities()
        {
            var pad = Site.Pad(20, 20, 80, 80, 5);
            var boundary = new PolygonD(new PointD(10, 10), new PointD(90, 10), new PointD(90, 90), new PointD(10, 90));
            var zone = new Zone(Site.SlopingTerrain().Coordinates, new List<Platform> { pad }, new List<PolygonD> { boundary }, new List<string> { "B1" });
            var balanced = Balancing(zone).ConstructCutFillObject();
            // Without a dongle the first pass measures nothing, so there is nothing to balance.
            Assert.Same(zone, balanced.Zone);
            Assert.All(pad.PtList, p => Assert.Equal(5, p.Z, 6));
        }

        [Fact]
        public void ABoundaryHoldingOnlyAFixedPadIsLeftOutOfTheBalance()
        {
            var free = Site.Pad(20, 20, 40, 80, 5);
            var fixedPad = Site.Pad(60, 20, 80, 80, 5);
            fixedPad.FixHeight = true;
            var boundaries = new List<PolygonD>
            {
                new PolygonD(new PointD(10, 10), new PointD(50, 10), new PointD(50, 90), new PointD(10, 90)),
                new PolygonD(new PointD(55, 10), new PointD(90, 10), new PointD(90, 90), new PointD(55, 90)),
            };
            var zone = new Zone(Site.SlopingTerrain().Coordinates, new List<Platform> { free, fixedPad }, boundaries, new List<string> { "B1", "B2" });
            Balancing(zone).ConstructCutFillObject(0, 0);
            Assert.All(fixedPad.PtList, p => Assert.Equal(5, p.Z, 6));
        }

        [Fact]
        public void BalancingRaisesAPadThatIsAllCut()
        {
            // Pad at z 2 on ground z = 0.1 x, x 20..80: all cut, 10800. At z 5 cut and fill are
            // 2700 each, so the pad rises by 3. The first pass needs a dongle to measure, so the
            // measured volumes are handed to the height step directly.
            var pad = Site.Pad(20, 20, 80, 80, 2);
            var measured = new CutFillResult { PlatformResult = new CutFill(Site.SlopingTerrain()).Difference(Input(pad, new Polygon3D(pad.PtList))) };
            typeof(AutoBalancing).GetMethod("ChangePlatformHeight", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { measured, new List<Platform> { pad }, 0.0 });
            Assert.All(pad.PtList, p => Assert.Equal(5, p.Z, 6));
        }

        [Fact]
        public void CutFillNeedsExactlyOneStrategyAndKeepsEmptyPlatforms()
        {
            var pad = Site.Pad(20, 20, 80, 80, 5);
            var cutFill = new CutFill(Site.SlopingTerrain());
            // A degenerate outline leaves the platform out of the computation, with no volume.
            var empty = cutFill.Difference(Input(pad, new Polygon3D(new List<Point3D> { new Point3D(0, 0, 0), new Point3D(1, 1, 0), new Point3D(2, 2, 0) })));
            Assert.Equal(0, empty[pad].CutFillVolume.Values.Sum());

            cutFill.CutFillOptions = CutFill.Options.MeshPlatformPolygon | CutFill.Options.UseRawPlatformPolygon;
            Assert.Throws<InvalidEnumArgumentException>(() => cutFill.Difference(Input(pad, new Polygon3D(pad.PtList))));
            cutFill.CutFillOptions = CutFill.Options.None;
            Assert.Throws<InvalidEnumArgumentException>(() => cutFill.Difference(Input(pad, new Polygon3D(pad.PtList))));
        }

        [Fact]
        public void RawPolygonStrategyGivesTheSameVolumes()
        {
            var pad = Site.Pad(20, 20, 80, 80, 5);
            var cutFill = new CutFill(Site.SlopingTerrain()) { CutFillOptions = CutFill.Options.UseRawPlatformPolygon };
            var volumes = cutFill.Difference(Input(pad, new Polygon3D(pad.PtList)))[pad].CutFillVolume;
            Assert.Equal(2700, Math.Abs(volumes[PlatFormCondition.CutType]), 3);
            Assert.Equal(2700, Math.Abs(volumes[PlatFormCondition.FillType]), 3);
        }

        [Fact]
        public void AnAsBuiltResultIsReadBackAsTheResultFileReaderDoes()
        {
            // The ground z = 0.1 x built up from a level site at 0: 100 * 500 = 50000 of fill.
            var saved = new AsBuilt(Site.SlopingTerrain(), Site.SlopingTerrain(0), new List<AsBuiltConstructionComputation.BoundaryTopSoil>());
            saved.ComputeVolume();
            var file = new MemoryStream();
            saved.Serialize(new BinaryWriter(file));
            file.Position = 0;
#pragma warning disable CS0618 // the result file reader makes the instance with this constructor
            var loaded = new AsBuilt();
#pragma warning restore CS0618
            loaded.Deserialize(new BinaryReader(file));
            Assert.Equal(50000, Math.Abs(loaded.Volume.Total.PolyHedrons.Sum(p => p.Volume())), 3);
        }

        [Fact]
        public void AnAsBuiltResultOfFormatVersionTwoIsReadOnce()
        {
            // Version 2: the total, the per-boundary results and the grid, with nothing after them.
            var saved = new AsBuilt(Site.SlopingTerrain(), Site.SlopingTerrain(0), new List<AsBuiltConstructionComputation.BoundaryTopSoil>());
            saved.ComputeVolume();
            var file = new MemoryStream();
            var writer = new BinaryWriter(file);
            writer.Write(2);
            saved.Volume.Total.Serialize(writer);
            SerializeHelper.SerializeWithTypes(saved.Volume.Boundary, writer);
            saved.Grid.SerializeWithTypes(writer);
            file.Position = 0;
#pragma warning disable CS0618 // the result file reader makes the instance with this constructor
            var loaded = new AsBuilt();
#pragma warning restore CS0618
            loaded.Deserialize(new BinaryReader(file));
            Assert.Equal(50000, Math.Abs(loaded.Volume.Total.PolyHedrons.Sum(p => p.Volume())), 3);
            Assert.Equal(file.Length, file.Position);
        }

        [Fact]
        public void CutSectionStopsAtTheEdgeOfTheTerrain()
        {
            var section = new CutTerrain(Site.SlopingTerrain()).Cut(new LineD(new PointD(-20, 30), new PointD(50, 30)));
            Assert.Equal(0, section.First().Item2.X, 6);
            Assert.Equal(50, section.Last().Item2.X, 6);
            Assert.All(section, p => Assert.Equal(0.1 * p.Item2.X, p.Item2.Z, 6));
        }

        [Fact]
        public void CutSectionKeepsWhereItLeavesTheTerrainBeforeAGap()
        {
            // Two 10 x 10 squares of ground, x 0..10 and 20..30, each halved along its diagonal.
            Plane3D Face(double x0, double y0, double x1, double y1, double x2, double y2) =>
                new Plane3D(new Point3D(x0, y0, 0.1 * x0), new Point3D(x1, y1, 0.1 * x1), new Point3D(x2, y2, 0.1 * x2));
            var ground = ElementCoordinate3D.ConvertToElemCoord(Face(0, 0, 10, 0, 10, 10), Face(0, 0, 10, 10, 0, 10),
                Face(20, 0, 30, 0, 30, 10), Face(20, 0, 30, 10, 20, 10));
            var section = new CutTerrain(ground).Cut(new LineD(new PointD(2, 5), new PointD(28, 5)));
            Assert.Equal(new[] { 2.0, 5, 10, 20, 25, 28 }, section.Select(p => Math.Round(p.Item2.X, 9)));
        }

        [Fact]
        public void SplitAtALevelSeparatesTheAreasAboveAndBelow()
        {
            var terrain = Site.SlopingTerrain();
            var contour = new Contour(terrain.Coordinates, terrain.Elements, terrain.Coordinates.Select(p => p.Z).ToList(), false);
            var regions = contour.GetContourSplitLevel(5).ToList();
            var above = Assert.Single(regions, r => r.Item2 > 5);
            var below = Assert.Single(regions, r => r.Item2 < 5);
            Assert.Equal(5000, above.Item1.Exterior.Area, 6);
            Assert.Equal(5000, below.Item1.Exterior.Area, 6);
            Assert.All(above.Item1.Exterior.PointList, p => Assert.True(p.X >= 50 - 1e-9));
        }

        [Fact]
        public void ContourPolylineTurnsBackIntoSegmentsAtItsLevel()
        {
            var segments = ContourLineConvertor.Convert(new ContourLines(7, new List<PointD> { new PointD(0, 0), new PointD(1, 0), new PointD(1, 1) }));
            Assert.Equal(2, segments.Count);
            Assert.Equal(new Point3D(1, 0, 7), segments[1].Point1);
            Assert.Equal(new Point3D(1, 1, 7), segments[1].Point2);
        }

        [Fact]
        public void CutPadGetsRisingSlopesWithABerm()
        {
            // Pad sunk 5 m into flat ground, cut slopes 1:1: up 3 m over 3 m, a 1 m berm, up 2 m over 2 m.
            var ground = Site.SlopingTerrain(0, 1000);
            var pad = Site.Pad(40000, 40000, 60000, 60000, -5000, AutoSlope.Yes);
            var site = new PolygonD(new PointD(0, 0), new PointD(100000, 0), new PointD(100000, 100000), new PointD(0, 100000));
            var parts = new AutoslopeComputation(new PolyHoles(site), new List<Platform> { pad }, new List<PolygonD>(), ground.Coordinates, ground,
                null, 5000, 10, true) { MaxSlopeLength = 100 }.GenerateSubPlatform()[pad];
            Assert.All(parts, s => Assert.Equal(PlatFormCondition.CutType, s.PlatformCondition));
            Assert.Equal(16000, parts.SelectMany(s => s.PtList).Max(p => Math.Max(Math.Abs(p.X - 50000), Math.Abs(p.Y - 50000))), 0);
            Assert.Equal(0, parts.SelectMany(s => s.PtList).Max(p => p.Z), 6);
        }

        [Fact]
        public void ExtrudingAPolygonRunsOnceThroughEachHullCornerBetweenTheOffsetEnds()
        {
            // The end corners (0,0) and (10,0) moved 10 down lie on the hull with the corner
            // (5,-20) between them.
            var poly = new PolygonD(new PointD(0, 0), new PointD(5, -20), new PointD(10, 0), new PointD(5, 5));
            var extruded = new PolygonExtrude(poly, new LineD(new PointD(0, 0), new PointD(10, 0)), new PointD(0, -10)).Compute();
            Assert.Equal(new[] { new PointD(0, 0), new PointD(0, -10), new PointD(5, -20), new PointD(10, -10), new PointD(10, 0), new PointD(5, 5) },
                extruded.PointList);
        }

        [Fact]
        public void PlatformDetectionNeedsAClosedRingAndHandsEachYardOutOnce()
        {
            var open = new PlatformInfillV2();
            open.Append(new[] { new Polygon3D(Site.Pad(10, 10, 40, 20, 3).PtList), new Polygon3D(Site.Pad(30, 20, 40, 40, 3).PtList) });
            Assert.Empty(open.Infills);
            Assert.False(open.CanFormPlatform(new PolygonD(new PointD(0, 0), new PointD(1, 0), new PointD(1, 1))));

            var ring = new PlatformInfillV2();
            ring.Append(new[]
            {
                new Polygon3D(Site.Pad(10, 10, 40, 20, 3).PtList), new Polygon3D(Site.Pad(30, 20, 40, 40, 3).PtList),
                new Polygon3D(Site.Pad(10, 30, 30, 40, 3).PtList), new Polygon3D(Site.Pad(10, 20, 20, 30, 3).PtList),
            });
            var yard = ring.Infills.Single();
            Assert.NotEmpty(ring.PopulatePlatforms(yard));
            Assert.Empty(ring.PopulatePlatforms(yard));
        }

        [Fact]
        public void PondMustLieBelowItsSurroundings()
        {
            var terrain = Site.SlopingTerrain();
            var low = Site.Pad(20, 20, 40, 40, 1);
            var high = Site.Pad(60, 60, 80, 80, 7);
            low.PlatformType = high.PlatformType = PlatformType.Pond;
            var flagged = new PondPlatforms(terrain, new List<Platform> { low, high }).Check().ToList();
            Assert.Equal(new[] { high }, flagged);
        }

        [Fact]
        public void OnlyAPadAcrossTheBoundaryCrossesIt()
        {
            var boundary = new PolygonD(new PointD(0, 0), new PointD(50, 0), new PointD(50, 50), new PointD(0, 50));
            Assert.True(Site.Pad(40, 40, 60, 45, 0).IsCrossIntersectBoundary(boundary));
            Assert.False(Site.Pad(10, 10, 20, 20, 0).IsCrossIntersectBoundary(boundary));
            Assert.False(Site.Pad(60, 60, 70, 70, 0).IsCrossIntersectBoundary(boundary));
        }
    }
}
