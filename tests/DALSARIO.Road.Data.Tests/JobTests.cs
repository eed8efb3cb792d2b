using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Compatibility;
using DALSARIO.Road.Data.Entities.CurveWidening;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Data.Parameters.Design;
using DALSARIO.Road.Data.RoadStandards;
using Xunit;
using Carriageway = DALSARIO.Road.Data.Entities.RoadWidth.Carriageway;
using Median = DALSARIO.Road.Data.Entities.RoadWidth.Median;
using RoadOffsets = DALSARIO.Road.Data.Entities.RoadWidth.RoadOffsets;
using Shoulder = DALSARIO.Road.Data.Entities.RoadWidth.Shoulder;
using Verge = DALSARIO.Road.Data.Entities.RoadWidth.Verge;

namespace DALSARIO.Road.Data.Tests
{
    public class JobTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Init runs before every test.
        /// </summary>
        public JobTests() => Fixtures.Init();

        /// <summary>The horizontal points and widths of a road, written in the order the road string writes them.</summary>
        private class RoadPart : IMESSerializable
        {
            public List<HorizontalPoint> Points = new List<HorizontalPoint>();
            public RoadOffsets Widths = new RoadOffsets();
            public uint Version => 1;
            public void Serialize(IMESSerializer writer) { writer.Write(Points); writer.Write(Widths); }
            /// <summary>
            /// Reads in the order Serialize writes: points, then widths into the existing Widths
            /// instance.
            /// </summary>
            public void Deserialize(IMESDeserializer reader, uint version) { Points = reader.ReadList<HorizontalPoint>().ToList(); reader.ReadObject(Widths); }
        }

        [Fact]
        public void HorizontalPointsAndRoadWidthsAreSavedAndLoadedBack()
        {
            var road = new RoadPart();
            road.Points.Add(new HorizontalPoint(0, 0) { Mark = "IP1" });
            road.Points.Add(new HorizontalPoint(100, 50) { Mark = "IP2" });
            road.Widths.Left.Median = Fixtures.Item<Median>("M", 1.0);
            road.Widths.Left.AddCarriageway(Fixtures.Item<Carriageway>("L1", 3.5));
            road.Widths.Left.Shoulder = Fixtures.Item<Shoulder>("S", 1.5);
            road.Widths.Right.AddCarriageway(Fixtures.Item<Carriageway>("R1", 3.5));
            road.Widths.Right.Verge = Fixtures.Item<Verge>("V", 2.0);
            // Sets the length the width regions run to. CH 50 below lies inside it.
            road.Widths.UpdateTotalLength(100);

            var loaded = Fixtures.SaveAndLoad(road);

            Assert.Equal(new[] { ("IP1", 0.0, 0.0), ("IP2", 100.0, 50.0) }, loaded.Points.Select(p => (p.Mark, p.X, p.Y)));
            Assert.Equal(Fixtures.Describe(road.Widths.Left), Fixtures.Describe(loaded.Widths.Left));
            Assert.Equal(Fixtures.Describe(road.Widths.Right), Fixtures.Describe(loaded.Widths.Right));
            // Up to the shoulder at CH 50: median 1 + lane 3.5 + shoulder 1.5 = 6.0.
            Assert.Equal(6.0, loaded.Widths.Left.TotalWidth(loaded.Widths.Left.Shoulder, 50).Before);
        }
    
        [Fact]
        public void OldRoadPointsAndWidthsAreConvertedByTheCompatibilityConverters()
        {
            var old = new RenviTra.Engine.RoadString(1, new RenviTra.Engine.RoadStandards(new RenviTra.Engine.Standards.V2.StandardsDefinition())) { Mark = "R1" };
            old.HorzIPPoints.Add(new IPPoint { Mark = "IP1", E = 0, N = 0 });
            old.HorzIPPoints.Add(new IPPoint { Mark = "IP2", E = 100, N = 0 });
            old.RoadOffsets2 = Fixtures.OldWidths();

            // As the road string converter does it: points first, then the widths.
            var pointConverter = new HorzPointConverter();
            var points = old.HorzIPPoints.Select(pointConverter.Convert).ToList();
            var widths = new RoadOffsets();
            new RoadOffsetConverter().Convert(old.RoadOffsets2, widths);

            Assert.Equal(new[] { ("IP1", 0.0, 0.0), ("IP2", 100.0, 0.0) }, points.Select(p => (p.Mark, p.X, p.Y)));
            Assert.Equal(new[]
            {
                ("Median", "M", new[] { (0.0, 100.0, 1.0, 1.0) }),
                ("Carriageway", "L1", new[] { (0.0, 40.0, 3.5, 3.5), (40.0, 60.0, 3.5, 4.5), (60.0, 100.0, 4.5, 4.5) }),
                ("Shoulder", "S", new[] { (0.0, 100.0, 1.5, 1.5) }),
            }, Fixtures.Describe(widths.Left));
            Assert.Equal(new[] { "R1", "V" }, widths.Right.Select(i => i.Name));
            // Halfway through the 40–60 ramp from 3.5 to 4.5 gives 4.0.
            Assert.Equal(4.0, widths.Left.Carriageways.Single().WidthAt(50).Before);

            // The widths go back to engine rows for the road engine: median, lane and shoulder.
            new RoadOffsetConverter().Convert(widths, 100).GetWidthTotal(RoadOffsetDirection.Left, 50, out var before, out _);
            // Median 1 + lane 4.0 at CH 50 + shoulder 1.5 = 6.5.
            Assert.Equal(6.5, before, 6);
        }

        [Fact]
        public void OutputsKeepThePlatformsOfEachRoadWhenSavedAndLoaded()
        {
            var outputs = new Outputs();
            outputs.Platforms.Add("R1", new[] { new EW3D.Data.Entities.Platform(new Polygon3D(new List<Point3D> { new Point3D(0, 0, 5), new Point3D(10, 0, 5), new Point3D(10, 10, 5) })) });
            outputs.Platforms.Add("R2", new[] { new EW3D.Data.Entities.Platform(new Polygon3D(new List<Point3D> { new Point3D(20, 0, 6), new Point3D(30, 0, 6), new Point3D(30, 10, 6) })) { Mark = "P2" } });

            var loaded = Fixtures.SaveAndLoad(outputs);

            // Roads come back in the order they were added.
            Assert.Equal(new[] { "R1", "R2" }, loaded.Platforms.Data.Keys);
            // A platform without a mark takes its road's key; every one is a road platform.
            Assert.Equal(new[] { "R1", "P2" }, loaded.Platforms.Select(p => p.Mark));
            Assert.All(loaded.Platforms, p => Assert.True(p.IsRoadPlatform));
            // Platform points survive the round trip unchanged.
            Assert.Equal(outputs.Platforms["R2"].Single().Points, loaded.Platforms["R2"].Single().Points);
        }

        [Fact]
        public void DesignParametersAreSavedAndLoadedBackWithTheirStandardAndWideningTable()
        {
            // V1 differs from the default V2, so the check shows the setting is read back.
            var design = new DesignParams { DesignStandards = DesignParams.StandardType.V1 };
            design.RoadWidth.DefaultRoadWidth = 3.25;
            design.RoadWidth.CurveWideningsData.CurveWideningDataREAM.MinimumWidening = 0.2;
            design.RoadWidth.CurveWideningsData.CurveWideningTableOption = CurveWideningTableOption.AASHTO2004;
            design.Superelevation.MaxSupereRural = 0.08;

            var loaded = Fixtures.SaveAndLoad(design);

            Assert.Equal(DesignParams.StandardType.V1, loaded.DesignStandards);
            // The standards provider follows the loaded setting.
            Assert.IsType<RenviTra.Engine.Standards.V1.DesignStandards>(loaded.GetStandards().StandardsProvider);
            Assert.Equal((3.25, 0.08), (loaded.RoadWidth.DefaultRoadWidth, loaded.Superelevation.MaxSupereRural));
            Assert.Equal(0.2, loaded.RoadWidth.CurveWideningsData.CurveWideningDataREAM.MinimumWidening);
            Assert.Equal(CurveWideningTableOption.AASHTO2004, loaded.RoadWidth.CurveWideningsData.CurveWideningTableOption);
        }

        [Fact]
        public void TheChosenStandardGivesTheMaximumDesignSpeed()
        {
            var terrains = new BasicTerrainTypeProvider().GetTerrains(TypeOfLocation.Rural);
            var values = new RoadStandardValues
            {
                DesignParam = new DesignParams(),
                LocationType = TypeOfLocation.Rural, DesignStandardID = "R4", Category = RoadCategory.PrimaryRoad, TerrainType = terrains[1],
            };

            // The same inputs give 70 under the default standard and 80 under V1.
            Assert.Equal(70, values.MaxDesignSpeed);
            values.DesignParam.DesignStandards = DesignParams.StandardType.V1;
            Assert.Equal(80, values.MaxDesignSpeed);
            // The defaults, an urban U1 local street, are found in the standards too.
            Assert.Equal(40, new RoadStandardValues { DesignParam = values.DesignParam }.MaxDesignSpeed);
        }

        [Fact]
        public void CurveWideningComesFromTheCurrentTable()
        {
            var tables = new CurveWideningsData();

            // REAM: a 7.0 m two-lane road at 60 km/h widens 0.5 m on radii from 180 m to 340 m.
            Assert.Equal(0.5, tables.Current.LookUp(VehicleType.SU, 2, 3.5, 60, 200));
            tables.CurveWideningTableOption = CurveWideningTableOption.AASHTO2004;
            var old = new DALSARIO.Parameters.Road.CurveWideningData();
            // The new AASHTO 2004 table answers as the old parameters table does for the same
            // input.
            Assert.Equal(old.LookUp(DALSARIO.Parameters.Road.CurveWideningData.VehicleType.WB12, 2, 3.6, 60, 200),
                tables.Current.LookUp(VehicleType.WB12, 2, 3.6, 60, 200));
        }
}
}
