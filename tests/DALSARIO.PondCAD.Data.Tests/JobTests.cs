using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.DataSharing.InfraDesign.Pump;
using DALSARIO.Geometry;
using DALSARIO.PondCAD.Data.Engines;
using DALSARIO.PondCAD.Data.Engines.IDF;
using DALSARIO.PondCAD.Data.Engines.Pump;
using DALSARIO.PondCAD.Data.Engines.Storage;
using DALSARIO.PondCAD.Data.Entities.Culvert;
using DALSARIO.PondCAD.Data.Entities.Pump;
using DALSARIO.PondCAD.Data.Entities.RoutingData;
using DALSARIO.PondCAD.Data.Entities.Storage;
using DALSARIO.PondCAD.Data.Parameters.Culvert;
using DALSARIO.PondCAD.Data.Parameters.Pump;
using Xunit;

namespace DALSARIO.PondCAD.Data.Tests
{
    public class JobTests
    {
        public JobTests() => Setup.Tables();

        [Fact]
        public void CulvertCheckGivesInletAndOutletHeadwaterByHand()
        {
            var project = new CulvertDesignProject();
            var para = new ParaCulvert();
            var data = project.DesignData;
            data.SelectedInletType = para.InletTypes.First(t => t.Name == "Headwall with Square Edge");
            data.SelectedLostCoefficients = para.LostCoefficients.First(c => c.CulvertType == ApplicableCulvertType.Pipe);
            var pipe = new PipeCulvert(1200);

            var result = new CulvertDesign(data, para).PipeChecking(pipe, 2);

            // 4.8 m3/s over two barrels; A = 1.131 m2, D = 1.2 m, slope 0.48 / 36.
            double q = 2.4, area = Math.PI * 0.36, slope = 0.48 / 36;
            double qa = 1.811 * q / (area * Math.Sqrt(1.2));
            Assert.Equal((0.0398 * qa * qa + 0.67 - 0.5 * slope) * 1.2, result.Hwi, 9);
            // hc = 0.562 sqrt(q) / D^0.25; ho = max(TW 0.8, (hc + D) / 2); H = (1 + ke + 19.63 n2 L / R^1.33) v2/2g.
            double hc = 0.562 * Math.Sqrt(q) / Math.Pow(1.2, 0.25), ho = Math.Max(0.8, (hc + 1.2) / 2);
            double v = q / area, h = (1 + data.SelectedLostCoefficients.ke + 19.63 * 0.013 * 0.013 * 36 / Math.Pow(0.3, 1.33)) * v * v / (2 * 9.81);
            Assert.Equal(ho + h - 0.48, result.Hwo, 9);
            // Both below Hwmax = min(59.73, 60.48 - 0.3) - 57.98 = 1.75 m.
            Assert.Equal(result.Hwi > result.Hwo ? GoverningEnd.Inlet : GoverningEnd.Outlet, result.GoverningEnd);
        }

        [Fact]
        public void CulvertDesignAddsBarrelsWhenOneFailsTheHeadwater()
        {
            var project = new CulvertDesignProject();
            var para = new ParaCulvert();
            var data = project.DesignData;
            data.SelectedInletType = para.InletTypes.First(t => t.Name == "Headwall with Square Edge");
            data.SelectedLostCoefficients = para.LostCoefficients.First(c => c.CulvertType == ApplicableCulvertType.Pipe);
            para.CulvertList.PipeList.Clear();
            para.CulvertList.PipeList.Add(new PipeCulvert(1200));

            // One 1200 barrel is over Hwmax 1.75 m; the 2.5 m channel takes two, which pass.
            var result = new CulvertDesign(data, para).Design();
            Assert.Equal(2, result.ChannelNumber);
            Assert.NotEqual(GoverningEnd.Unkown, result.GoverningEnd);
        }

        [Fact]
        public void PartFullPipeDepthIsFoundForNoFlowAndNearlyFullFlow()
        {
            var pipe = new PipePartialFlowIterator(new PipeCulvert(1200), 0.01);
            Assert.Equal(0, pipe.ComputeYRatio(0));
            // 98% of the full flow runs below the depth of greatest flow (about 0.96), not at the crown.
            var y = pipe.ComputeYRatio(0.98);
            Assert.Equal(0.98, pipe.QRatio(y), 3);
            Assert.True(y < 0.96);
        }

        [Fact]
        public void HydrographOutflowAndTailFollowTheTrapezoid()
        {
            // A 5 min storm on tc 10 min: a triangle up to 1 m3/s and down, 600 m3. Above half the
            // peak lies a quarter of it, so 150 m3 of storage lets out 30 m3/min.
            Assert.Equal(30, new InflowHydrograph(10, 5, 1).MaxPermissiableDischarge(150), 9);
            // A 30 min storm: the flow is gone 10 min after it ends and stays gone.
            Assert.Equal(0, new InflowHydrograph(10, 30, 1).GetQ(50));
        }

        [Fact]
        public void PumpAndStorageTablesFollowTheCurveAndTheTank()
        {
            // Two points: linear between 20 m shut-off head and 100 l/s at no head.
            var type = new PumpType { PerfCurve = new PumpCurve(new List<PointD> { new PointD(0, 20), new PointD(100, 0) }), Diameter = 0.2, Length = 10, FrictionFactor = 100, Capacity = 0.05 };
            double v = 0.05 / (Math.PI * 0.01);
            double loss = 6.83 * Math.Pow(v, 1.85) * 10 / (Math.Pow(100, 1.85) * Math.Pow(0.2, 1.165)) + v * v / (2 * 9.81);
            Assert.Equal(loss, type.HeadLoss, 9);

            // Runs from 10.5 up to the pumped water level 12; the falling pump starts at 11.
            var pair = new PumpPair(new PumpData(type, 10.5, 12), new PumpData(type, 11, 12));
            var il = new ILParam(12, 10, 0.5, 12);
            var discharges = new ComputePumpDischargeTabulation(new List<PumpPair> { pair }, il).Compute();
            Assert.Equal(new[] { 10, 10.5, 11, 11.5, 12 }, discharges.Keys);
            Assert.Equal(0, discharges[10].Discharges.Single().Rising);
            Assert.Equal(100 * (20 - (1.5 + loss)) / 20 * 0.001, discharges[10.5].Discharges.Single().Rising, 9);
            Assert.Equal(0, discharges[10.5].Discharges.Single().Falling);

            // A 20 x 10 m vertical-sided tank from level 10: 200 m3 a metre.
            var storage = new StorageSizing { Storage = new RectStorage(20, 10, 0, 10, 2) };
            var volumes = new ComputeStorageTabulation(storage.Storage, il).Compute();
            Assert.Equal(300, volumes[11.5].Volumes.Single(), 9);
            Assert.Equal(400, storage.Storage.FullVolume, 9);
        }
    }
}
