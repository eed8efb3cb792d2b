using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Compatibility;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.EW3D.Engine.Inquiry;
using DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;
using DALSARIO.EW3D.Engine.Slope;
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
using Platform = DALSARIO.EW3D.Data.Entities.Platform;
using Boundary = DALSARIO.EW3D.Data.Entities.Boundary;
using GridSystem = DALSARIO.EW3D.Data.Volume.GridSystem;
using MeshingMethod = DALSARIO.EW3D.Data.Parameters.Design.MeshingMethod;
using OglArea = DALSARIO.Parameters.EW3D.OglArea;
using ProjectResult = DALSARIO.EW3D.Data.ProjectResult;
using Terrain = DALSARIO.EW3D.Data.Terrain;
using SlopeDirection = DALSARIO.EW3D.Data.SlopeDirection;

namespace DALSARIO.EW3D.Engine.Tests
{
    /// <summary>
    /// One test for each job of the engine, on the sloping ground z = 0.1 x (millimetres).
    /// </summary>
    public class JobTests
    {
        // Mono has no WPF weak-event managers; the bindings use plain events instead.
        public JobTests() => Binding.WeakEventsAllowed = false;

        [Fact]
        public void DtmVolumesOfAPadOnASlopeMatchTheHandFigures()
        {
            // Pad 20..80 m x 20..80 m at z 4 m: cut = 60 * integral 40..80 of (0.1x - 4) dx = 4800 m3,
            // fill = 60 * integral 20..40 of (4 - 0.1x) dx = 1200 m3.
            var snapped = Site.Snap(Site.Pad(20000, 20000, 80000, 80000, 4000));
            var dtm = new DtmComparison(new DtmComparisonOption { Terrain = Site.SlopingTerrain(), PlatformsWithSubPlatforms = Site.WithoutSlopes(snapped.Platforms) });
            dtm.Compute();
            var volumes = dtm.Result.Platforms[snapped.Platforms.Single()].CutFillVolume;
            Assert.Equal(4800, volumes[PlatFormCondition.CutType] / 1e9, 0);
            Assert.Equal(1200, volumes[PlatFormCondition.FillType] / 1e9, 0);
            Assert.Empty(dtm.Result.SubPlatforms);
        }

        [Fact]
        public void EndAreaVolumeBetweenTwoSectionsIsTheirMeanAreaTimesTheirDistance()
        {
            // Sections at y 30 m and 70 m across the pad at z 5 m: each has 45 m2 of cut
            // (integral 50..80 of (0.1x - 5) dx) and 45 m2 of fill; 40 m apart that is 1800 m3 each.
            var pad = Site.Pad(20000, 20000, 80000, 80000, 5000);
            var snapped = Site.Snap(pad);
            var method = new EndAreaTerrainPlatform(Site.SlopingTerrain(), Site.WithoutSlopes(snapped.Platforms),
                PlatformConverter.Convert(new[] { pad }), new List<BoundaryPoly3DInfo>(), OglArea.Boundary);
            var definition = new SimpleEndAreaDefinition { ReferenceLine = new LineD(0, 30000, 100000, 30000), Interval = 40000, Extent = -40000 };
            var calculation = new EndAreaCalculation(new CutLineAreaCompute(method), definition, new BoundaryCollection(), new Material());

            calculation.Execute(new CalculationContext());

            var total = calculation.Result.Outputs.Single().Volumes.Single(v => v.BoundaryMark == null);
            Assert.Equal(1800, total.Cut / 1e9, 0);
            Assert.Equal(1800, total.Fill / 1e9, 0);
        }

        [Fact]
        public void GridCellsTakeTheMeanDepthAtTheirCornersTimesTheirArea()
        {
            // 20 m cells on a pad at 5 m: x 60..80 m lies 1..3 m above it (mean 2 m: 800 m3 of cut),
            // x 20..40 m lies 3..1 m below it (800 m3 of fill), and y 80..100 m is off the pad.
            var snapped = Site.Snap(Site.Pad(10000, 10000, 90000, 70000, 5000));
            var corners = Site.SlopingTerrain().Coordinates.Select(p => new SurveyPoint(p));
            var grid = new GridSystem(0, 20000, 0, 0, corners);
            var cells = new[] { (70000, 30000), (30000, 30000), (70000, 90000) }.Select(c => grid.AddAreaElement(new PointD(c.Item1, c.Item2)).Mark).ToList();
            var platforms = new PlatformSlopeZValueFinder(Site.WithoutSlopes(snapped.Platforms));
            var ground = new EarthworksZValueFinder(new ElementCoordZValueFinder(Site.SlopingTerrain()), platforms,
                TopSoilRemovalArea.Platform, new Boundary[0], Site.NoBoreholes());
            var calculation = new GridCalculation(grid, ground, platforms);

            calculation.Execute(new CalculationContext());

            var areas = calculation.Result.AreaElements.ToDictionary(a => a.AreaMark);
            Assert.Equal(800, areas[cells[0]].BankCutVolume.Single().cutVolume / 1e9, 0);
            Assert.Equal(-800, areas[cells[1]].BankFillVolume / 1e9, 0);
            Assert.Equal((0, 0), (areas[cells[2]].BankCutVolume.Single().cutVolume, areas[cells[2]].BankFillVolume));
        }

        [Fact]
        public void AutoBalanceLiftsAPadUntilItsCutMatchesItsFill()
        {
            // At z 4 m the pad has 3600 m3 more cut than fill; over its 3600 m2 it must rise 1 m.
            var snapped = Site.Snap(Site.Pad(20000, 10000, 80000, 70000, 4000));
            var zone = Site.Zone("Z", 0, 100000, 0);
            var option = new DtmComparisonOption
            {
                Terrain = Site.SlopingTerrain(),
                PlatformsWithSubPlatforms = Site.WithoutSlopes(snapped.Platforms),
                Boundaries = new List<Tuple<Boundary, PolygonD>> { Tuple.Create(zone, zone.Shape) },
            };
            var balance = new DtmAutoBalance(new AutoBalanceOptions(new[] { zone }) { AnalysisOptions = option });

            balance.Compute();

            Assert.Equal(1000, balance.PlatformOffsets[0], 0);
            Assert.All(snapped.Platforms.Single().PtList, p => Assert.Equal(5000, p.Z, 0));
        }

        [Fact]
        public void MesherTriangulatesTheSurveyPoints()
        {
            var points = from x in new[] { 0.0, 50000, 100000 } from y in new[] { 0.0, 50000, 100000 } select new Point3D(x, y, 0.1 * x);
            var mesh = new Mesher().Mesh(points, new TerrainGeneration { MeshingMethod = MeshingMethod.TIN, MaxSurveyPoint = 10000 });
            Assert.Equal(8, mesh.Elements.Count);
            Assert.Equal(9, mesh.Coordinates.Count);
            Assert.All(mesh.Coordinates, p => Assert.Equal(0.1 * p.X, p.Z, 6));
        }

        [Fact]
        public void SlopesOfAFillPadReachTheGround()
        {
            // Flat ground at 0, a 20 m pad at 5 m with 1:2 fill slopes, 3 m high between 1 m berms:
            // 6 m of slope, 1 m of berm, 4 m of slope: the toe lies 11 m out from the pad edge.
            var slope = new SlopeProperties { Direction = SlopeDirection.Out, CutRatio = 1, FillRatio = 2, SlopeInRatio = 1, CutMaxHeight = 3000, FillMaxHeight = 3000, SlopeInMaxHeight = 3000, BermLength = 1000 };
            var snapped = Site.Snap(Site.Pad(40000, 40000, 60000, 60000, 5000, slope));
            var option = new BatchSlopeOption
            {
                Platforms = snapped.Platforms,
                EffectivePlatform = new SortedDictionary<int, List<DALSARIO.EW3D.EWData.EffectivePlatform>>(),
                Boundaries = new List<PolygonD>(),
                Terrain = new Terrain(Site.Surface(x => 0), new PolyHoles(Site.Square(0, 0, 100000, 100000)), 0, 0),
                RayInterval = 5000, MaxRayNumber = 10, MaxSlopeLength = 100, Tolerance = 1, TranslateToCenter = true,
            };
            var batch = new BatchSlope(option);

            batch.Generate();

            var parts = batch.Result.PlatformWithSubplatforms.Values.Single();
            var reach = parts.SelectMany(s => s.PtList).Max(p => Math.Max(Math.Abs(p.X - 50000), Math.Abs(p.Y - 50000)));
            Assert.Equal(21000, reach, 0);
        }

        [Fact]
        public void ZValueInquiryGivesTheHighestOrLowestOfOverlappingPlatforms()
        {
            var low = Site.Snap(Site.Pad(0, 0, 60000, 60000, 2000)).Platforms.Single();
            var high = Site.Snap(Site.Pad(40000, 40000, 100000, 100000, 7000)).Platforms.Single();
            var results = new ProjectResult();
            var platforms = new PlatformOutputZValueProvider(results);
            var inquiry = new ZValueProviderSelector<IZValueProvider>(new IZValueProvider[] { platforms }, "GL");
            var updates = 0;
            inquiry.UpdateRequested += (s, e) => updates++;

            results.Slopes = new Slopes { PlatformsWithSlopes = Site.WithoutSlopes(new[] { low, high }) };

            Assert.Equal(1, updates);
            Assert.True(inquiry.TryGetZ(new PointD(50000, 50000), out var z, HeightPreference.Highest));
            Assert.Equal(7000, z);
            inquiry.TryGetZ(new PointD(50000, 50000), out z, HeightPreference.Lowest);
            Assert.Equal(2000, z);
            Assert.False(inquiry.TryGetZ(new PointD(10000, 90000), out z, HeightPreference.Highest));
            Assert.True(double.IsNaN(z));
        }

        [Fact]
        public void SectionInquiryCutsEverySegmentOfACutLineBetweenTwoSurfaces()
        {
            // Ground z = 0.1 x against a level 5 m: along y 50 m from x 10 to 90 m the ground lies
            // 80 m2 below it and 80 m2 above it; then along x 90 m for 40 m it lies 4 m above.
            var line = new CutLine(new[] { new PointD(10000, 50000), new PointD(90000, 50000), new PointD(90000, 90000) });
            var sections = new SectionCut(new SurfaceCut(Site.SlopingTerrain(), Site.Surface(x => 5000))).Generate(new[] { line });

            var list = sections[line].ToList();
            Assert.Equal(240, Math.Round(list.Sum(s => s.TotalCutArea()) / 1e6));
            Assert.Equal(80, Math.Round(list.Sum(s => s.TotalFillArea()) / 1e6));
        }

        [Fact]
        public void ABoundaryWithTopsoilIsReportedUnlessTheComparisonSurfaceIsThePlatforms()
        {
            var surfaces = new AnalysisSurfaceProvider(new SurveyPointDatabase()) { ComparisonSurface = "Survey" };
            var zone = Site.Zone("Z", 0, 100000, 0);
            var verification = new BoundaryVerification(surfaces, zone, new Site.Displays<Boundary>());
            Assert.Empty(verification.Outputs);

            zone.TopSoilDepth = 300;
            Assert.Equal("As-Built can't contain boundary with Top Soil", Assert.Single(verification.Outputs).Message);

            surfaces.ComparisonSurface = AnalysisSurfaceProvider.PlatformSurface;
            Assert.Empty(verification.Outputs);
        }

        [Fact]
        public void OverlappingPlatformsAreResolvedIntoPiecesThatKeepTheirHeights()
        {
            // A small pad across the middle of a large one is cut into two pieces, one on each side.
            var large = Site.Pad(20000, 0, 60000, 100000, 5000);
            var small = Site.Pad(0, 40000, 80000, 60000, 3000);
            var collection = new PlatformCollection();
            collection.AddRange(new[] { large, small });

            var (driven, added, orphaned) = new PlatformNonOverlappingResolver(collection, collection.ToList()).Resolve();

            Assert.Equal(new[] { large, small }, driven);
            var piece = Assert.Single(added);
            Assert.Empty(orphaned);
            Assert.Equal(3, collection.Count);
            Assert.Equal("Platform 1", piece.Mark);
            Assert.Equal(800e6, small.Shape.Area + piece.Shape.Area, 0);
            Assert.All(piece.Points.Concat(small.Points), p => Assert.Equal(3000, p.Z));
            Assert.Equal(4000e6, large.Shape.Area);
        }
    }
}
