using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using Xunit;

namespace DALSARIO.PondCAD.Engine.Tests
{
    public class RoutingTests
    {
        [Fact]
        public void RationalHydrographRoutedThroughAnOrificePondIsStoredAndReleased()
        {
            Tables.LoadMsma2();
            // A 10 min storm on a 10 min catchment peaking at 1 m3/s, in 5 min steps.
            var hydro = new InflowHydrograph(10, ARIValues.TenYears, "Selangor", "Station", new[] { 0.0 }, new[] { 1.0 },
                Region.JohorNegeriSembilanMalaccaSelangorPahang, new ParaIDF(), false)
            {
                Coefficients = new IDFCoefficient(new FCDetail.CoefficientItem(60, 0.2, 0.5, 0.8, 1))
            };
            hydro.Calculate_RationalMethod(5, (10d, 1d));

            // A 1000 m2 vertical-sided pond, stages every 0.5 m, one 0.3 m orifice at its invert.
            var storage = Enumerable.Range(0, 5).Select(i => new StorageRelation { Stage = i * 0.5, Depth = i * 0.5, TotalStorage = 500 * i }).ToList();
            var discharge = DischargeRelation_Orifice.Generate(0, 0, 0.3, 1, new OutletEquationSettings(), 0.5, 5);
            var outflows = storage.Select(s => new StorageOutflow { WaterLevel = s.Stage }).ToList();
            var routing = new DetPond_RountingTableList(ARIValues.TenYears, hydro, storage, discharge, outflows, 0, 0, 300, 1, DischargeRelationType.Orifice, 10);
            routing.calculate(true, 5);
            var table = routing.Det_RoutingTable;

            Assert.Equal(new[] { 0, 0.5, 1, 0.5, 0, 0 }, table.Inflow);
            // K = Q/2 + S/300 s: at 0.5 m, Q = 0.6 x 0.070686 x sqrt(2 g 0.35) = 0.111139 m3/s.
            Assert.Equal(0.111139 / 2 + 500 / 300.0, table.K[1], 5);
            // Storage indication, step by step: (S/dt + Q/2) grows by the mean inflow less the
            // outflow; the 1 m3/s peak leaves as 0.114 m3/s at 0.527 m, and the pond drains.
            Assert.Equal(new[] { 0, 0, 0.016, 0.063, 0.108, 0.114, 0.11 }, table.Outflow.Take(7));
            Assert.Equal(0.5267, table.WaterLevel.Max(), 4);
            Assert.Equal(0, table.Outflow.Last());
        }

        [Fact]
        public void BasinVolumeEstimateFollowsInputsCopiedInAfterItWasRead()
        {
            var item = new DetPond.DetentionBasinVolumeItem { Vi = 1000, Qi = 2, Qo = 1, ti = 60, tp = 60 };
            Assert.Equal(1.291 * Math.Pow(0.5, 0.753) * 1000, item.Vs, 6);

            // Vs = 1.291 (1 - 1/4)^0.753 Vi for the copied inputs.
            item.CopyFrom(new DetPond.DetentionBasinVolumeItem { Vi = 2000, Qi = 4, Qo = 1, ti = 60, tp = 60 });
            Assert.Equal(1.291 * Math.Pow(0.75, 0.753) * 2000, item.Vs, 6);
        }

        [Fact]
        public void SubcatchmentAreasTakeOnlyTheSideThatIsGiven()
        {
            // West Malaysia's 15 min duration has three steps: 10 ha gives 3.333 ha of impervious each.
            var areas = new SubcatchmentAreaProvider(new StdDurationWMalaysia(), true);
            areas.SetValues(null, new[] { 2.0, 3.0, 5.0 });

            Assert.Equal(new[] { 0.0, 0.0, 0.0 }, areas.GetPervious());
            Assert.Equal(new[] { 2.0, 3.0, 5.0 }, areas.GetImpervious());
        }

        [Fact]
        public void RoutingTableOfVersionTwoReadsItsArraysWithoutCounts()
        {
            // Version 2 wrote MaxCount doubles per array and no count; here two rows of zeros,
            // followed by the next field of the file.
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(2);
            writer.Write(ARIValues.TenYears.ToString());
            writer.Write(1.5);
            writer.Write(2);
            for (int i = 0; i < 18 * 2; i++)
                writer.Write(0.0);
            writer.Write("next");
            stream.Position = 0;

            var reader = new BinaryReader(stream);
            var table = new DetPond.DetPond_RoutingTable();
            table.Deserialize(reader);

            Assert.Equal(1.5, table.InitialWaterLevel);
            Assert.Equal("next", reader.ReadString());
        }

        [Fact]
        public void EnumKeyedDictionaryReadsBackWithItsKeys()
        {
            var stream = new MemoryStream();
            var data = new Dictionary<Enum, DetPond.StorageRelation> { [ARIValues.TenYears] = new DetPond.StorageRelation { Stage = 1.5 } };
            PondSerializerHelper.Serialize(data, new BinaryWriter(stream));
            stream.Position = 0;

            var read = PondSerializerHelper.DeserializeDict<ARIValues, DetPond.StorageRelation>(new BinaryReader(stream));
            Assert.Equal(1.5, read[ARIValues.TenYears].Stage);
        }
    }
}
