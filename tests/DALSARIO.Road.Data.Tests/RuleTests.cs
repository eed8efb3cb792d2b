using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Road.Data.Compatibility;
using DALSARIO.Road.Data.Entities.CurveWidening;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Data.Parameters.Design;
using Xunit;
using Carriageway = DALSARIO.Road.Data.Entities.RoadWidth.Carriageway;
using Kerb = DALSARIO.Road.Data.Entities.RoadWidth.Kerb;
using Median = DALSARIO.Road.Data.Entities.RoadWidth.Median;
using OldParameter = DALSARIO.Parameters.Parameter;
using RoadOffsets = DALSARIO.Road.Data.Entities.RoadWidth.RoadOffsets;
using Shoulder = DALSARIO.Road.Data.Entities.RoadWidth.Shoulder;
using Verge = DALSARIO.Road.Data.Entities.RoadWidth.Verge;

namespace DALSARIO.Road.Data.Tests
{
    public class RuleTests
    {
        public RuleTests() => Fixtures.Init();

        [Fact]
        public void EachWidthSlotHoldsOneItemAndCarriagewaysStayTogether()
        {
            var side = new RoadOffsetsSide();
            side.Median = Fixtures.Item<Median>("M", 1);
            // A filled slot refuses a second item instead of replacing it.
            Assert.Throws<InvalidOperationException>(() => side.Median = new Median());
            side.Verge = Fixtures.Item<Verge>("V", 2);
            side.AddCarriageway(Fixtures.Item<Carriageway>("C1", 3.5));
            side.AddCarriageway(Fixtures.Item<Carriageway>("C3", 3.5));
            // The index counts the whole side, median included, so 2 places C2 between C1 and C3.
            side.AddCarriageway(Fixtures.Item<Carriageway>("C2", 3.5), 2);
            Assert.Equal(new[] { "M", "C1", "C2", "C3", "V" }, side.Select(i => i.Name));

            // A carriageway moves only among carriageways; removing one closes the gap.
            Assert.False(side.CanMoveIn(side.Carriageways[0]));
            // Swaps C1 with the next carriageway.
            side.MoveOut(side.Carriageways[0]);
            Assert.Equal(new[] { "C2", "C1", "C3" }, side.Carriageways.Select(i => i.Name));
            // Removes C1, which is now second.
            side.Remove(side.Carriageways[1]);
            Assert.Equal(new[] { "M", "C2", "C3", "V" }, side.Select(i => i.Name));
            // Removing an item that is not on the side throws.
            Assert.Throws<ArgumentException>(() => side.Remove(new Verge()));

            // The verge jumps over the empty kerb and shoulder slots to the inside, but no further.
            side.Shoulder = Fixtures.Item<Shoulder>("S", 1.5);
            side.MoveIn(side.Verge);
            Assert.Equal(new[] { "M", "C2", "C3", "V", "S" }, side.Select(i => i.Name));
            Assert.False(side.CanMoveIn(side.Verge));
        }

        [Fact]
        public void WidthsFollowTheRegionsOfAnItem()
        {
            var offsets = new RoadOffsets();
            offsets.Left.AddCarriageway(Fixtures.Item<Carriageway>("C", 3));
            offsets.UpdateTotalLength(100);
            var lane = offsets.Left.Carriageways.Single();
            var widening = lane.AddOffset(1);
            widening.To.Chainage = 100;
            widening.To.Width = 4;
            // Ending the first region at 20 also moves the widening's start, since the two share
            // one point.
            lane.Offsets[0].To.Chainage = 20;

            // The new region shares its start with the end of the one before.
            Assert.Same(lane.Offsets[0].To, widening.From);
            // Linear from 3 at CH 20 to 4 at CH 100, so CH 60 is halfway: 3.5.
            Assert.Equal(3.5, lane.WidthAt(60).Before);
            widening.TransitionType = TransitionType.CubicReverse;
            // The cubic transition meets the linear value at the midpoint.
            Assert.Equal(3.5, lane.WidthAt(60).Before, 9);
            // At t = 0.25: 3t² - 2t³ = 0.15625, added to the base width of 3.
            Assert.Equal(3.15625, lane.WidthAt(40).Before, 9);
            // A chainage beyond the road throws instead of extrapolating.
            Assert.Throws<ArgumentOutOfRangeException>(() => lane.WidthAt(150));

            // A shorter road drops the regions beyond it and ends the last one there.
            offsets.UpdateTotalLength(15);
            // Only the 0–20 region remains, now ended at 15.
            Assert.Equal(new[] { (0.0, 15.0) }, lane.Offsets.Select(o => (o.From.Chainage, o.To.Chainage)));
            // The last remaining region cannot be removed.
            Assert.Throws<InvalidOperationException>(() => lane.RemoveOffset(0));
        }

        [Fact]
        public void AWidthIsFoundJustPastTheEndOfARoadWithAFractionalLength()
        {
            var offsets = new RoadOffsets();
            offsets.Left.AddCarriageway(Fixtures.Item<Carriageway>("C", 3.5));
            // A fractional length exposes rounding error at the road's end.
            offsets.UpdateTotalLength(100.25);

            // Floating error at the road's end lies within the rounding tolerance.
            Assert.Equal(3.5, offsets.Left.Carriageways.Single().WidthAt(100.25 + 1e-9).Before);
        }

        [Fact]
        public void TransitionsAndItemKindsSurviveTheTripToEngineRowsAndBack()
        {
            var offsets = new RoadOffsets();
            offsets.Left.AddCarriageway(Fixtures.Item<Carriageway>("C", 3));
            offsets.Left.Kerb = Fixtures.Item<Kerb>("K", 0.3);
            offsets.UpdateTotalLength(100);
            var widening = offsets.Left.Carriageways.Single().AddOffset(1);
            widening.To.Chainage = 100;
            widening.To.Width = 4;
            offsets.Left.Carriageways.Single().Offsets[0].To.Chainage = 50;
            widening.TransitionType = TransitionType.CubicReverse;

            var rows = new RoadOffsetConverter().Convert(offsets, 100);
            var back = new RoadOffsets();
            new RoadOffsetConverter().Convert(rows, back);

            // Kerbs have no engine row; the cubic transition keeps its kind.
            Assert.Equal(new[] { "C" }, back.Left.Select(i => i.Name));
            // The split at 50 gives a constant region followed by the cubic one.
            Assert.Equal(new[] { TransitionType.Constant, TransitionType.CubicReverse }, back.Left.Single().Offsets.Select(o => o.TransitionType).ToArray());
        }

        [Fact]
        public void RoadPlatformsAreGroupedByRoadAndTakeTheRoadSlopes()
        {
            var outputs = new Outputs();
            var platforms = outputs.Platforms;
            platforms.SlopeProperties = new SlopeProperties { CutRatio = 2, FillRatio = 3 };
            var shape = new Polygon3D(new List<Point3D> { new Point3D(0, 0, 5), new Point3D(10, 0, 5), new Point3D(10, 10, 5) });
            var pad = new EW3D.Data.Entities.Platform(shape);
            platforms.Add("R1", new[] { pad });

            // Every edge gets its own copy of the road's slope settings.
            Assert.Equal(new[] { 2.0, 2.0, 2.0 }, pad.Edges.Select(e => e.Slope.CutRatio));
            // Changing one edge leaves the others alone, because each holds its own copy.
            pad.Edges.First().Slope.CutRatio = 5;
            Assert.Equal(2, pad.Edges.Last().Slope.CutRatio);

            // Sets up results so the effect of Replace on them can be seen.
            outputs.EarthWorksResults.Slopes = new EW3D.Data.Result.Slopes();
            platforms.Replace("R1", new[] { new EW3D.Data.Entities.Platform(shape) { Mark = "P" } });
            Assert.Equal(new[] { "P" }, platforms.Select(p => p.Mark));
            // Replacing a road's platforms marks the earthworks slope results as unavailable.
            Assert.False(outputs.EarthWorksResults.Slopes.IsAvailable);
            // A road key can be added only once; Replace is the way to change it.
            Assert.Throws<ArgumentException>(() => platforms.Add("R1", new EW3D.Data.Entities.Platform[0]));
            // Removing an unknown road throws.
            Assert.Throws<KeyNotFoundException>(() => platforms.Remove("R2"));
            platforms.Clear();
            Assert.Empty(platforms.Data);
        }

        [Fact]
        public void DesignStandardsAndWideningTablesFollowTheirSettings()
        {
            var design = new DesignParams();
            Assert.IsType<RenviTra.Engine.Standards.V2.DesignStandards>(design.GetStandards().StandardsProvider);
            // A value outside the enum's named members.
            design.DesignStandards = (DesignParams.StandardType)7;
            Assert.Throws<NotSupportedException>(() => design.GetStandards());

            // The REAM table is current by default; assigning a table makes it current.
            var tables = design.RoadWidth.CurveWideningsData;
            Assert.Equal(CurveWideningTableOption.REAMGL2002, tables.CurveWideningTableOption);
            tables.CurveWideningDataAASTHO = new CurveWideningData();
            Assert.Same(tables.CurveWideningDataAASTHO, tables.Current);
            // Setting the option back makes the REAM table current again.
            tables.CurveWideningTableOption = CurveWideningTableOption.REAMGL2002;
            Assert.Same(tables.CurveWideningDataREAM, tables.Current);
        }

        [Fact]
        public void CurveWideningLookUpRules()
        {
            // REAM: the first radius key reached picks the value; below the smallest key the extra
            // value applies, and with no extra value the last one is reused.
            var ream = new CurveWideningREAM();
            // Radius 300 reaches the 0.5 key.
            Assert.Equal(0.5, ream.LookUp(VehicleType.SU, 2, 3.5, 80, 300));
            // Radius 100 is below the smallest key, so the extra value 0.75 applies.
            Assert.Equal(0.75, ream.LookUp(VehicleType.SU, 2, 3.5, 80, 100));
            // 50 is below 200 and there is no extra value, so the last value, 1.25, is reused.
            Assert.Equal(1.25, new DataPerRadius(new List<double> { 300, 200 }, new List<double> { 1, 1.25 }).LookUp(50));

            // AASHTO: a vehicle without adjustments takes the WB15 values, three lanes widen 1.5
            // times two lanes, and widening never goes below zero.
            var aashto = new CurveWideningData();
            var twoLanes = aashto.LookUp(VehicleType.WB15, 2, 3.0, 60, 100);
            Assert.True(twoLanes > 0);
            // WB19 has no adjustments, so it takes the WB15 value.
            Assert.Equal(twoLanes, aashto.LookUp(VehicleType.WB19, 2, 3.0, 60, 100));
            // Three lanes widen 1.5 times as much as two.
            Assert.Equal(1.5 * twoLanes, aashto.LookUp(VehicleType.WB15, 3, 3.0, 60, 100), 9);
            Assert.Equal(0, aashto.LookUp(VehicleType.SU, 2, 3.6, 50, 1500));
            var loaded = Fixtures.SaveAndLoad(aashto);
            // The AASHTO table gives the same values after a save and load.
            Assert.Equal(aashto.LookUp(VehicleType.WB12, 2, 3.3, 70, 250), loaded.LookUp(VehicleType.WB12, 2, 3.3, 70, 250));
        }

        /// <summary>
        /// A minimal curve whose turning direction decides which side each value goes to.
        /// </summary>
        private class Curve : ISuperelevated
        {
            public double MaxSuperelevationRate => 0.1;
            public bool IsLeftTurning { get; set; }
            public uint Version => 1;
            public void Serialize(IMESSerializer writer) { }
            public void Deserialize(IMESDeserializer reader, uint version) { }
        }

        [Fact]
        public void SuperelevationOfEachSideFollowsItsType()
        {
            var left = new Curve { IsLeftTurning = true };
            SuperelevationDefinition Define(SuperelevationValueType type) =>
                new SuperelevationDefinition { Type = type, SuperEValue = 0.05, Curve = left, CrossFallRateIn = new CrossfallDefinition { Left = -0.03, Right = -0.025 } };

            // Turning left, the left side takes -0.05 and the right +0.05. ToString shows the
            // percent with one decimal.
            Assert.Equal((-0.05, 0.05, "5.0"), (Define(SuperelevationValueType.Value).LeftSuperE, Define(SuperelevationValueType.Value).RightSuperE, Define(SuperelevationValueType.Value).ToString()));
            // NC keeps both inbound crossfalls.
            Assert.Equal((-0.03, -0.025, "NC (-3.0, -2.5)"), (Define(SuperelevationValueType.NC).LeftSuperE, Define(SuperelevationValueType.NC).RightSuperE, Define(SuperelevationValueType.NC).ToString()));
            // RC keeps the left crossfall and flips the right's sign: -0.025 becomes +0.025.
            Assert.Equal((-0.03, 0.025), (Define(SuperelevationValueType.RC).LeftSuperE, Define(SuperelevationValueType.RC).RightSuperE));
            // An invalid type gives NaN, not 0.
            Assert.True(double.IsNaN(Define(SuperelevationValueType.Invalid).LeftSuperE));
            left.IsLeftTurning = false;
            // Turning right swaps the signs.
            Assert.Equal((0.05, -0.05), (Define(SuperelevationValueType.Value).LeftSuperE, Define(SuperelevationValueType.Value).RightSuperE));
        }

        [Fact]
        public void ALoadedSuperelevationDefinitionWithoutCurveCanBeHashed()
        {
            // Loaded without a Curve, so hashing must work without one.
            var loaded = Fixtures.SaveAndLoad(new SuperelevationDefinition { Type = SuperelevationValueType.Value, SuperEValue = 0.05 });

            // The same object added twice leaves one entry.
            Assert.Single(new HashSet<SuperelevationDefinition> { loaded, loaded });
        }

        [Fact]
        public void OldParametersGiveTheSelectedKerbAndDrain()
        {
            var old = new OldParameter();
            old.RoadCrossSectDetailLayers.KerbType = DALSARIO.Parameters.Road.Kerb.KerbType.TypeB;
            old.RoadCrossSectDetailLayers.DrainType = DALSARIO.Parameters.Road.Drain.DrainType.Trapezoid;
            old.RoadKerbTypes.TypeB.H3 = 123;
            var kerbs = new Entities.RoadWidth.Parameters.Kerbs();
            var drains = new Entities.RoadWidth.Parameters.Drains();

            new KerbTypesConverter().ConvertKerbs(kerbs, old);
            new DrainTypesConverter().ConvertDrains(drains, old);

            // The old selected kerb and drain types pick the matching new slots.
            Assert.Same(kerbs.KerbB, kerbs.SelectedKerb);
            // Kerb dimensions are copied over.
            Assert.Equal(123, kerbs.KerbB.H3);
            Assert.Same(drains.Trapezoid, drains.SelectedDrain);
            // Back to the old dimension types for the road engine.
            Assert.Equal(123, ((DALSARIO.Parameters.Road.Kerb.KerbTypeB)new KerbTypesConverter().Convert(kerbs.SelectedKerb)).H3);
        }

        [Fact]
        public void OldPointsWithTheSameMarkBecomeOnePoint()
        {
            var converter = new HorzPointConverter();
            var first = converter.Convert(new IPPoint { Mark = "IP1", E = 1, N = 2 });
            // The same mark returns the first point, and later coordinates are ignored.
            Assert.Same(first, converter.Convert(new IPPoint { Mark = "IP1", E = 5, N = 6 }));
            Assert.Equal((1.0, 2.0), (first.X, first.Y));
            // The reverse conversion also returns one instance per point.
            Assert.Same(converter.Convert(first), converter.Convert(first));
        }
    }
}
