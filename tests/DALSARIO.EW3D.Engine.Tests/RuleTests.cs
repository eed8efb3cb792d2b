/*
 * Pins down the rules the engine's jobs rest on, with one small case per test: topsoil stripping,
 * auto-balance scope, height lookup, snap rounding, end-area volumes, boreholes and overlap
 * resolution. Each test builds its ground and pads through Site, runs one engine object and checks
 * figures worked by hand. Volumes come out in cubic millimetres and areas in square millimetres,
 * hence the divisions by 1e9 and the 1e6 factors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Compatibility;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.EW3D.Engine.Compatibility;
using DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;
using DALSARIO.EW3D.Engine.Verifiers;
using DALSARIO.EW3D.Engine.Volume;
using DALSARIO.EW3D.Engine.Volume.EndArea;
using DALSARIO.EW3D.Engine.Volume.Grid;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.Volume;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.MiTS.Common.Data.Async;
using Xunit;
using Boundary = DALSARIO.EW3D.Data.Entities.Boundary;
using EffectivePlatform = DALSARIO.EW3D.Data.Entities.EffectivePlatform;
using OglArea = DALSARIO.Parameters.EW3D.OglArea;
using Platform = DALSARIO.EW3D.Data.Entities.Platform;
using PlatformType = DALSARIO.EW3D.Data.Entities.PlatformType;
using ProjectResult = DALSARIO.EW3D.Data.ProjectResult;
using SlopeDirection = DALSARIO.EW3D.Data.SlopeDirection;

namespace DALSARIO.EW3D.Engine.Tests
{
    /// <summary>
    /// The rules the jobs rest on, on the sloping ground z = 0.1 x (millimetres).
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the flag is set again before every one.
        /// </summary>
        public RuleTests() => Binding.WeakEventsAllowed = false;

        /// <summary>
        /// Every zone is paired with its own Shape as the boundary polygon; Compute must run before
        /// Result is read.
        /// </summary>
        private static DtmComparisonResult Dtm(IEnumerable<EWData.Platform> platforms, params Boundary[] zones)
        {
            var dtm = new DtmComparison(new DtmComparisonOption
            {
                Terrain = Site.SlopingTerrain(),
                PlatformsWithSubPlatforms = Site.WithoutSlopes(platforms),
                Boundaries = zones.Select(z => Tuple.Create(z, z.Shape)).ToList(),
            });
            dtm.Compute();
            return dtm.Result;
        }

        [Fact]
        public void DtmStripsTheTopsoilOfThePadsZoneAndNoneOutsideEveryZone()
        {
            // Stripping 1 m under the pad at 4 m is as if it stood at 5 m: 2700 m3 each of cut and
            // fill. The small pad at 9 m in the corner lies outside the zone: 6 * integral 92..98 of
            // (0.1x - 9) dx = 18 m3 of cut, unstripped.
            var platforms = Site.Snap(Site.Pad(20000, 10000, 80000, 70000, 4000), Site.Pad(92000, 92000, 98000, 98000, 9000)).Platforms;
            // The zone spans 0..90 m, so it holds the large pad but not the one at 92..98 m.
            var result = Dtm(platforms, Site.Zone("Z", 0, 90000, 1000));

            // The fill of the zoned pad follows the same way: 60 * integral 20..50 of (5 - 0.1x)
            // dx = 2700 m3, matching its cut.
            var zoned = result.Platforms[platforms[0]].CutFillVolume;
            Assert.Equal((2700, 2700), (Math.Round(zoned[PlatFormCondition.CutType] / 1e9), Math.Round(zoned[PlatFormCondition.FillType] / 1e9)));
            var outside = result.Platforms[platforms[1]].CutFillVolume;
            Assert.Equal((18, 0), (Math.Round(outside[PlatFormCondition.CutType] / 1e9), Math.Round(outside[PlatFormCondition.FillType] / 1e9)));
        }

        [Fact]
        public void AutoBalanceMovesOnlyThePadsOfTheZonesChosen()
        {
            // Both pads sit at 1 m; only the first lies in zone A, and the second lies in zone B.
            var platforms = Site.Snap(Site.Pad(20000, 10000, 40000, 30000, 1000), Site.Pad(60000, 60000, 80000, 80000, 1000)).Platforms;
            var chosen = Site.Zone("A", 0, 50000, 0);
            // Built directly rather than through Site.Zone; it takes part in the analysis but is
            // not chosen for balancing.
            var other = new Boundary(Site.Square(50000, 50000, 100000, 100000)) { Mark = "B" };
            var option = new DtmComparisonOption
            {
                Terrain = Site.SlopingTerrain(),
                PlatformsWithSubPlatforms = Site.WithoutSlopes(platforms),
                Boundaries = new[] { chosen, other }.Select(z => Tuple.Create(z, z.Shape)).ToList(),
            };
            // Only zone A is handed to the balance options, while both zones reach the comparison
            // through option.
            var balance = new DtmAutoBalance(new AutoBalanceOptions(new[] { chosen }) { AnalysisOptions = option });

            balance.Compute();

            // The pad over x 20..40 m balances at the mean ground height, 3 m.
            Assert.Equal(new[] { 0 }, balance.PlatformOffsets.Keys);
            // Mean ground under x 20..40 m is 0.1 * 30000 = 3000, so the pad at 1000 rises 2000.
            // The offset is keyed by the pad's index, 0.
            Assert.Equal(2000, balance.PlatformOffsets[0], 0);
            // The pad in zone B keeps its height.
            Assert.All(platforms[1].PtList, p => Assert.Equal(1000, p.Z));
        }

        [Fact]
        public void GroundIsStrippedOfTheZonesTopsoilUnderPlatformsOrOverTheWholeZone()
        {
            var pad = Site.Snap(Site.Pad(20000, 20000, 40000, 40000, 1000)).Platforms;
            var platforms = new PlatformSlopeZValueFinder(Site.WithoutSlopes(pad));
            var terrain = new ElementCoordZValueFinder(Site.SlopingTerrain());
            // One zone over 0..60 m with 300 of topsoil; the pad at 20..40 m lies inside it.
            var zones = new[] { Site.Zone("Z", 0, 60000, 300) };
            // Each call builds a fresh finder that differs only in its removal area, queried on
            // the line y 30 m.
            SoilInformationResult At(TopSoilRemovalArea removal, double x) =>
                new EarthworksZValueFinder(terrain, platforms, removal, zones, Site.NoBoreholes()).FindSoilInformation(new PointD(x, 30000));

            var underPad = At(TopSoilRemovalArea.Platform, 30000);
            // Under the pad at x 30 m the ground is 3000; 300 of topsoil leaves 2700.
            Assert.Equal((2700, 300, 3000), (Math.Round(underPad.StrippedGL, 6), underPad.TopSoil, Math.Round(underPad.OGL, 6)));
            // Platform removal strips nothing at x 50 m, which is off the pad though inside the
            // zone. Boundary removal strips the whole zone, so the same point loses 300.
            Assert.Equal(0, At(TopSoilRemovalArea.Platform, 50000).TopSoil);
            Assert.Equal(300, At(TopSoilRemovalArea.Boundary, 50000).TopSoil);
            // At x 70 m, outside the zone, nothing is stripped and the stripped ground equals the
            // ground, 7000.
            var outside = At(TopSoilRemovalArea.Boundary, 70000);
            Assert.Equal((7000, 0), (Math.Round(outside.StrippedGL, 6), outside.TopSoil));
            // With Site.NoBoreholes no soil layers come back, even where topsoil is stripped.
            Assert.Empty(At(TopSoilRemovalArea.Boundary, 30000).Depths);
        }

        [Fact]
        public void PlatformHeightsComeFromTheSubPlatformBeforeItsPlatformAndNowhereElse()
        {
            var pad = Site.Snap(Site.Pad(20000, 20000, 60000, 60000, 1000)).Platforms.Single();
            // A sub-platform at 4 m inside the pad at 1 m, so both cover (40, 40) m.
            var slope = new SubPlatform2 { PtList = new List<Point3D> { new Point3D(30000, 30000, 4000), new Point3D(50000, 30000, 4000), new Point3D(50000, 50000, 4000), new Point3D(30000, 50000, 4000) } };
            var finder = new PlatformSlopeZValueFinder(new Dictionary<EWData.Platform, List<SubPlatform2>> { { pad, new List<SubPlatform2> { slope } } });

            // One height per point, in order. At (40, 40) m the sub-platform's 4000 wins over the
            // pad's 1000, and (25, 25) m lies only on the pad.
            Assert.Equal(new[] { 4000.0, 1000 }, finder.FindZ(new PointD(40000, 40000), new PointD(25000, 25000)));
            // A point under neither gives NaN rather than throwing.
            Assert.True(double.IsNaN(finder.FindZ(new PointD(80000, 80000))));
            // The overload with an out parameter is not supported by this finder.
            Assert.Throws<NotSupportedException>(() => finder.FindZ(new PointD(40000, 40000), out _));
        }

        [Fact]
        public void OptimisationSettingPlatformsGiveHeightsOnlyWhereNoOtherPlatformDoes()
        {
            var platforms = Site.Snap(Site.Pad(0, 0, 60000, 60000, 2000), Site.Pad(40000, 40000, 100000, 100000, 7000)).Platforms;
            // The second pad, at 7 m, becomes an optimisation setting.
            platforms[1].PlatformType = EWData.PlatformType.OptimizationSetting;
            var results = new ProjectResult();
            var provider = new PlatformOutputZValueProvider(results);
            // The slopes are assigned after the provider is built, and it still reads them.
            results.Slopes = new Data.Result.Slopes { PlatformsWithSlopes = Site.WithoutSlopes(platforms) };

            provider.TryGetZ(new PointD(50000, 50000), out var shared, HeightPreference.Highest);
            provider.TryGetZ(new PointD(90000, 90000), out var alone, HeightPreference.Highest);
            // At (50, 50) m both pads cover the point, and the optimisation-setting pad's 7000
            // loses even under the Highest preference, so 2000 is given. At (90, 90) m that pad is
            // alone and gives 7000.
            Assert.Equal((2000, 7000), (shared, alone));
            // An undefined preference value is refused.
            Assert.Throws<NotSupportedException>(() => HeightGetter.Create((HeightPreference)9));
        }

        [Fact]
        public void SnapRoundingCarriesEachEdgesSlopeAndMapsInnerPlatformsToTheirPlatform()
        {
            // A cut ratio of 0 comes out of the conversion as 0.001.
            var slope = new SlopeProperties { Direction = SlopeDirection.Out, CutRatio = 0, FillRatio = 2, SlopeInRatio = 1 };
            var sloped = Site.Pad(0, 0, 40000, 40000, 1000, slope);
            // Edge 1 gets a copy of SlopeProperties.None; the assertion below expects some edge
            // with AutoSlope.No.
            sloped.Edges[1].Slope = SlopeProperties.None.CreateClone();
            // All three points lie on y 50 m and two of them coincide, so this platform has no
            // area.
            var degenerate = new Platform(new PolygonD(new PointD(50000, 50000), new PointD(50000, 50000), new PointD(60000, 50000)), 0, SlopeProperties.None);
            var platforms = new PlatformCollection();
            platforms.AddRange(new[] { sloped, degenerate });
            var effective = new EffectivePlatformCollection();
            // The first inner square lies within the sloped pad; the second, at 70..80 m, lies in
            // no platform.
            effective.AddRange(new[] { Site.Square(10000, 10000, 20000, 20000), Site.Square(70000, 70000, 80000, 80000) }
                .Select(s => new EffectivePlatform(s, new SlopeProperties { Direction = SlopeDirection.In, SlopeInRatio = 3 })));

            var snapped = PlatformSnapRoundConverter.Convert(platforms, new BoundaryCollection(), effective, new SlopeGeneration(), new Kernel(), 1);

            var ratios = snapped.Platforms[0].CutFillRatios;
            // Edge 0 keeps fill ratio 2 and the outward direction, with AutoSlope.Yes.
            Assert.Equal((0.001, 2.0, AutoSlope.Yes, Direction.Out), (ratios[0].CutRatio, ratios[0].FillRatio, ratios[0].AutoSlope, ratios[0].SlopeDirection));
            Assert.Contains(ratios, r => r.AutoSlope == AutoSlope.No);
            // Each output keeps its input index, the degenerate platform included, though that
            // platform's points come out empty.
            Assert.Equal(new[] { 0, 1 }, snapped.Platforms.Select(p => p.InputIndexReference));
            Assert.Empty(snapped.Platforms[1].PtList);
            var inner = Assert.Single(snapped.EffectivePlatform.PlatformMap[0]);
            // The inner square under platform 0 keeps its slope-in ratio 3 and inward direction,
            // and takes the pad's height, 1000.
            Assert.All(inner.CutFillRatios, r => Assert.Equal((3.0, Direction.In), (r.SlopeInRatio, r.SlopeDirection)));
            Assert.All(inner.PtList, p => Assert.Equal(1000, p.Z));
            // The square outside every platform is returned as orphaned, as the same instance.
            Assert.Same(effective[1], Assert.Single(snapped.EffectivePlatform.OrphanedList));
        }

        [Fact]
        public void EndAreaGivesEachZoneItsOwnRowAndBankFactorsAndTheRestARowWithoutMark()
        {
            // A zone counts whole platforms: pad A (x 10..40 m at 2 m) lies in zone Z, pad B (x 60..90 m
            // at 8 m) in none. Per section A has 20 m2 of cut and 5 m2 of fill, B the reverse; over
            // 40 m: 800 and 200 m3. Z's bank factors (1.5 swell, 0.8 shrink) give 1200 and 250 m3,
            // the material's (1.25, 0.9) give B 250 m3 of cut and 889 m3 of fill.
            var pads = new[] { Site.Pad(10000, 20000, 40000, 80000, 2000), Site.Pad(60000, 20000, 90000, 80000, 8000) };
            var snapped = Site.Snap(pads);
            // Zone Z covers x 0..45 m, so it holds pad A whole and none of pad B.
            var zone = new Boundary(Site.Square(0, 0, 45000, 100000)) { Mark = "Z", SoilSwellFactor = 1.5, SoilShrinkFactor = 0.8 };
            var method = new EndAreaTerrainPlatform(Site.SlopingTerrain(), Site.WithoutSlopes(snapped.Platforms),
                PlatformConverter.Convert(pads), new List<BoundaryPoly3DInfo> { new BoundaryPoly3DInfo(zone.Shape, "Z", 0) }, OglArea.Boundary);
            var definition = new SimpleEndAreaDefinition { ReferenceLine = new LineD(0, 30000, 100000, 30000), Interval = 40000, Extent = -40000 };
            var zones = new BoundaryCollection();
            zones.Add(zone);
            // Cut is multiplied by the swell factor and fill divided by the shrink factor. Z gives
            // 800 * 1.5 = 1200 and 200 / 0.8 = 250; B gives 200 * 1.25 = 250 and 800 / 0.9 = 889.
            var calculation = new EndAreaCalculation(new CutLineAreaCompute(method), definition, zones, new Material { SoilSwellFactor = 1.25, SoilShrinkFactor = 0.9 });

            calculation.Execute(new CalculationContext());

            var output = calculation.Result.Outputs.Single();
            // Zone rows come first, and the unmarked row, for material outside every zone, comes
            // last.
            Assert.Equal(new[] { "Z", null }, output.AdjustedVolumes.Select(v => v.BoundaryMark));
            Assert.Equal(new[] { (1200.0, 250.0), (250, 889) }, output.AdjustedVolumes.Select(v => (Math.Round(v.Cut / 1e9), Math.Round(v.Fill / 1e9))));
            // The two sections are parallel, so curve correction leaves the adjusted volumes
            // unchanged.
            Assert.Equal(output.AdjustedVolumes.Select(v => (v.Cut, v.Fill)), output.CurveCorrectedVolumes.Select(v => (v.Cut, v.Fill)));
        }

        [Fact]
        public void EndAreaLeavesOutAPadBeyondTheSurveyedGround()
        {
            // The sections run to x 150 m, the ground only to 100 m. Pad A (x 10..40 m at 2 m) has
            // 20 m2 of cut and 5 m2 of fill per section, 800 and 200 m3 over 40 m; pad B
            // (x 110..140 m) has no ground under it and adds nothing.
            var pads = new[] { Site.Pad(10000, 20000, 40000, 80000, 2000), Site.Pad(110000, 20000, 140000, 80000, 8000) };
            var snapped = Site.Snap(pads);
            var method = new EndAreaTerrainPlatform(Site.SlopingTerrain(), Site.WithoutSlopes(snapped.Platforms),
                PlatformConverter.Convert(pads), new List<BoundaryPoly3DInfo>(), OglArea.Boundary);
            // The reference line runs to x 150 m, 50 m past the ground's edge.
            var definition = new SimpleEndAreaDefinition { ReferenceLine = new LineD(0, 30000, 150000, 30000), Interval = 40000, Extent = -40000 };
            var calculation = new EndAreaCalculation(new CutLineAreaCompute(method), definition, new BoundaryCollection(), new Material());

            calculation.Execute(new CalculationContext());

            var total = calculation.Result.Outputs.Single().Volumes.Single(v => v.BoundaryMark == null);
            // The totals are pad A's alone.
            Assert.Equal((800, 200), (Math.Round(total.Cut / 1e9), Math.Round(total.Fill / 1e9)));
        }

        [Fact]
        public void AutoBalanceLeavesAChosenZoneWhosePadsAreAllFixed()
        {
            var pad = Site.Pad(20000, 10000, 40000, 30000, 1000);
            // The fixed flag is set before Site.Snap converts the pad.
            pad.FixHeight = true;
            var platforms = Site.Snap(pad).Platforms;
            var chosen = Site.Zone("A", 0, 50000, 0);
            var option = new DtmComparisonOption
            {
                Terrain = Site.SlopingTerrain(),
                PlatformsWithSubPlatforms = Site.WithoutSlopes(platforms),
                Boundaries = new List<Tuple<Boundary, PolygonD>> { Tuple.Create(chosen, chosen.Shape) },
            };
            var balance = new DtmAutoBalance(new AutoBalanceOptions(new[] { chosen }) { AnalysisOptions = option });

            balance.Compute();

            // A zone whose pads are all fixed gets no offset entry at all, not an entry of 0.
            Assert.Empty(balance.PlatformOffsets);
            // The pad stays at 1000.
            Assert.All(platforms[0].PtList, p => Assert.Equal(1000, p.Z));
        }

        [Fact]
        public void CurveCorrectionWeighsEachSectionsMaterialByItsOffsetFromTheMeanRadius()
        {
            // Sections along x and along y meet at the origin; their midpoints lie 20 from it. Each
            // holds 10 of fill (5 wide, 2 high) centred 27.5 out, 7.5 beyond that mean radius:
            // over a length of 40 the correction is 40 / (2 * 20) * (10 * 7.5 + 10 * 7.5) = 150.
            CutLineAreaData Fill(Func<double, Point3D> along) => new CutLineAreaData
            {
                CutShapes = new CutFillCrossSection[0],
                FillShapes = new[] { new CutFillCrossSection(new Polygon3D(new List<Point3D> { along(25), along(30), along(30) + new Point3D(0, 0, 2), along(25) + new Point3D(0, 0, 2) })) },
                TolSoilPolygon3D = new CutFillCrossSection[0],
            };
            // Both sections hold the same 5 by 2 fill, one along x and one along y.
            var alongX = Fill(d => new Point3D(d, 0, 0));
            var alongY = Fill(d => new Point3D(0, d, 0));
            // Two sections at right angles, each with its midpoint 20 from the origin.
            var curve = new EndAreaSegment(new LineD(10, 0, 30, 0), new LineD(0, 10, 0, 30), 40);

            var correction = new CurvatureCorrection(curve, alongX, alongY, "Z").Calculate();
            // With no cut shapes the cut correction is 0, and the mark passes through unchanged.
            Assert.Equal((0, 150, "Z"), (correction.Cut, Math.Round(correction.Fill, 9), correction.BoundaryMark));

            var straight = new EndAreaSegment(new LineD(10, 0, 30, 0), new LineD(10, 40, 30, 40), 40);
            // Parallel sections have no curvature, so both corrections are 0.
            var none = new CurvatureCorrection(straight, alongX, alongX, null).Calculate();
            Assert.Equal((0, 0), (none.Cut, none.Fill));
        }

        [Fact]
        public void BoreholesAreCheckedForTheirCountAndTheirSoilLayers()
        {
            var soils = new Soils();
            var meshes = new CurrentTerrainMeshContainer(new SurveyPointDatabase(), null, mesh => null);
            var displays = new Site.Displays<IEnumerable<BoreHoleInfo>>();
            // The verifier follows soils as it changes: outputs read after each addition reflect
            // that addition.
            var all = new BoreHolesVerification(meshes, soils, displays);
            // With no boreholes at all nothing is reported; the count message appears only once
            // some are defined.
            Assert.Empty(all.Outputs);

            var borehole = new BoreHoleInfo { Mark = "BH1" };
            soils.BoreHoleInfos.Add(borehole);
            soils.BoreHoleInfos.Add(new BoreHoleInfo { Mark = "BH2" });
            // Two boreholes fall short of the required three.
            Assert.Contains(all.Outputs, o => o.Message == "At least 3 borehole position is needed, but only 2 is defined");
            soils.BoreHoleInfos.Add(new BoreHoleInfo { Mark = "BH3" });
            // With three the count message goes and a single Info-level output remains.
            Assert.Equal(MiTS.Common.Data.Verification.VerificationOutput.Level.Info, Assert.Single(all.Outputs).Type);

            var single = new BoreHoleVerification(borehole);
            // A borehole with no soil layers already has one output.
            Assert.Single(single.Outputs);
            borehole.SoilComposition.Add(new SoilInfo { Mark = "Clay", Depth = -2 });
            // A negative layer depth replaces that output with this message.
            Assert.Equal("Depth should always be positive ( the deeper the layer, the deeper the Depth", Assert.Single(single.Outputs).Message);
            borehole.SoilComposition[0].Depth = 2;
            // A positive depth clears every output.
            Assert.Empty(single.Outputs);
        }

        [Fact]
        public void APerforatePlatformWinsOverALargerOneAndACoveredPlatformIsRemoved()
        {
            var large = Site.Pad(0, 0, 100000, 40000, 5000);
            var perforate = Site.Pad(40000, 0, 60000, 40000, 3000);
            // Perforate marks the pad that keeps its shape where it overlaps the large one.
            perforate.Type = PlatformType.Perforate;
            var covered = Site.Pad(10000, 10000, 20000, 20000, 4000);
            var collection = new PlatformCollection();
            collection.AddRange(new[] { large, perforate, covered });

            // Resolve changes pads and the collection in place, and returns the pads it drove, the
            // pieces it added and the pads it removed.
            var (driven, added, orphaned) = new PlatformNonOverlappingResolver(collection, collection.ToList()).Resolve();

            // The perforate pad keeps its full 20 m by 40 m, 800 m2.
            Assert.Equal(800e6, perforate.Shape.Area);
            // The large pad loses that 800 m2 strip and is split into 0..40 m and 60..100 m, 1600
            // m2 each. One piece stays with the large pad and the other is added.
            Assert.Equal(3200e6, large.Shape.Area + Assert.Single(added).Shape.Area, 0);
            // The pad lying wholly inside the large one is removed from the collection and
            // returned as orphaned.
            Assert.Equal(new[] { covered }, orphaned);
            Assert.DoesNotContain(covered, collection);
            Assert.Equal(new[] { large, perforate }, driven);
        }
    }
}
