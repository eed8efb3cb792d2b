using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALSARIO.DraNet.Data.IDF;
using DALSARIO.DraNet.Data.Verification.Drain;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using Xunit;

namespace DALSARIO.DraNet.Data.Tests
{
    /// <summary>
    /// One test per job of the drainage data that loads under Mono. Analysis, the full Project (its
    /// save and load) and BIM export run through DrainType, whose ICustomColor colour is a WPF type.
    /// </summary>
    public class JobTests
    {
        public JobTests() => Setup.Tables();

        [Fact]
        public void IdfCurveGivesEachStormEventsIntensityFromItsOwnCoefficients()
        {
            var rainfall = new RainfallData();
            rainfall.AddARIEvents("10-year", ARIValues.TenYears);
            var events = ((IDFDataMSMA2)rainfall.IDF).FittingCoefficients;
            var curve = IDFCurve.Create(rainfall.IDF, new ParaIDF { IncludeCCF = CCFEnum.NotInclude });

            // The event starts from the location's row: 60 x 10^0.2 / (1 + 0.5)^0.8 for an hour.
            Assert.Equal(60, events[0].FittingCoefficient.λ);
            Assert.Equal(68.7509, curve.Calculate(60)[ARIValues.TenYears].AvgRainfallIntensity, 3);

            // An edited coefficient is what the curve uses: half of λ, half the intensity; over 30
            // minutes the depth is half the hourly rate: 30 x 1.584893 / 1.0^0.8 x 0.5.
            events[0].FittingCoefficient.λ = 30;
            Assert.Equal(34.3754, curve.Calculate(60)[ARIValues.TenYears].AvgRainfallIntensity, 3);
            Assert.Equal(23.7734, curve.Calculate(30)[ARIValues.TenYears].AvgRainfallDepth, 3);
        }

        [Fact]
        public void CatchmentsGiveTheirDrainTheLongestOverlandFlowTime()
        {
            var drain = new Drain { From = Setup.Node("N1", 0, 0), To = Setup.Node("N2", 100000, 0) };
            // 100 m x 50 m: 5000 m² = 0.5 ha, with C = 0.8 a CA of 0.4.
            var near = Catchment("C1", 100000, 50000, 0.8);
            var far = Catchment("C2", 100000, 100000, 0.5);
            near.Drain = drain;
            far.Drain = drain;
            Assert.Equal(0.5, near.AreaHectares, 9);
            Assert.Equal(0.4, near.CA, 9);

            // t = 107 n L^(1/3) / S^0.2: n 0.015, L 27 m, S 1 gives 107 x 0.015 x 3 = 4.815 min;
            // L 64 m gives 6.42 min, which the drain takes.
            SetFlow(near, 27000);
            SetFlow(far, 64000);
            Assert.Equal(4.815, near.OverlandFlow.Time, 9);
            Assert.Equal(6.42, drain.OverlandFlowTime, 9);

            // A drain's own time replaces the catchments' when it is set as custom.
            drain.CustomOverlandFlowTime = true;
            drain.OverlandFlowTime = 3;
            Assert.Equal(3, drain.OverlandFlowTime);
            Assert.Equal(new[] { near, far }, drain.Catchments);
        }

        [Fact]
        public void DrainWhoseOutletNodeIsNotInTheNetworkIsFlagged()
        {
            var network = new Network();
            var inlet = Setup.Node("N1", 0, 0);
            var outlet = Setup.Node("N2", 50000, 0);
            network.Nodes.Add(inlet);
            var drain = new Drain { Mark = "D1", From = inlet, To = outlet };
            network.Drains.Add(drain);

            var check = new InvalidNodeVerification(drain, network);
            Assert.Equal("Drain contains an invalid node.", check.Outputs.Single().Message);

            // Once the outlet is in the network, a network change clears the error.
            network.Nodes.Add(outlet);
            drain.To = outlet;
            network.Drains.Remove(drain);
            network.Drains.Add(drain);
            Assert.Empty(check.Outputs);
        }

        [Fact]
        public void OutflowRatiosOfANodeMustAddUpToOne()
        {
            var network = new Network();
            var check = new PreFlowRateVerification(network.NetworkMonitor, network.Drains, network.Nodes, new NoDisplays());
            var inlet = Setup.Node("N0", 0, 0);
            var drains = new[] { 0.7, 0.2, 0.05 }.Select((ratio, i) =>
                new Drain { Mark = "D" + i, From = inlet, To = Setup.Node("N" + (i + 1), 50000, i * 10000), PrevFlowRatio = ratio }).ToList();
            network.NetworkMonitor.BatchUpdate(() =>
            {
                network.Nodes.Add(inlet);
                drains.ForEach(d => { network.Nodes.Add(d.To); network.Drains.Add(d); });
            });
            Assert.Single(check.Outputs);

            // 0.7 + 0.2 + 0.1 is 0.9999999999999999 in double, which counts as one.
            drains[2].PrevFlowRatio = 0.1;
            Assert.Empty(check.Outputs);
        }

        [Fact]
        public void NodesAndCatchmentsAreSavedAndLoadedBack()
        {
            var node = Setup.Node("N7", 1500, 2500, 12.345);
            node.DepthBelowInvert = 0.3;
            var catchment = Catchment("C1", 100000, 50000, 0.8);
            catchment.Area = 1234;
            SetFlow(catchment, 27000);

            var nodeBack = RoundTrip(node);
            var catchmentBack = RoundTrip(catchment);

            Assert.Equal(("N7", 1500d, 2500d, 12.345, 0.3), (nodeBack.Mark, nodeBack.X, nodeBack.Y, nodeBack.GroundLevel, nodeBack.DepthBelowInvert));
            Assert.Equal(("C1", 1234d, 0.8, 4.815), (catchmentBack.Mark, catchmentBack.Area, catchmentBack.RunoffCoefficient, Math.Round(catchmentBack.OverlandFlow.Time, 9)));
            Assert.Equal(catchment.Boundary.PointList, catchmentBack.Boundary.PointList);
        }

        [Fact]
        public void CustomRainfallCoefficientsAreSavedAndLoadedBack()
        {
            var idf = new IDFDataMSMA1();
            idf.AddARIEvents("10-year", ARIValues.TenYears);
            idf.UseCustomCoefficient = true;
            idf.TwoP24h = 120;
            idf.FittingCoefficients[0].FittingCoefficient.a = 6;

            var idfBack = RoundTrip(idf);

            Assert.Equal((120d, 6d), (idfBack.TwoP24h, idfBack.FittingCoefficients[0].FittingCoefficient.a));
        }

        private class NoDisplays : IEntityDisplayFactory<IEnumerable<Drain>>
        {
            public IEntityDisplay Create(IEnumerable<Drain> drains) => null;
        }

        internal static Catchment Catchment(string mark, double width, double height, double c) => new Catchment
        {
            Mark = mark,
            RunoffCoefficient = c,
            Boundary = new PolygonD(new PointD(0, 0), new PointD(width, 0), new PointD(width, height), new PointD(0, height)),
        };

        internal static void SetFlow(Catchment catchment, double lengthMM)
        {
            catchment.OverlandFlow.Coefficient = 0.015;
            catchment.OverlandFlow.CustomSlope = true;
            catchment.OverlandFlow.Slope = 1;
            catchment.OverlandFlow.Line = new LineD(new PointD(0, 0), new PointD(lengthMM, 0));
        }

        private static T RoundTrip<T>(T item) where T : Library.Serialization.IMESSerializable
        {
            var document = new XDocument();
            Setup.Serializer.Serialize(item, document);
            return Setup.Serializer.Deserialize<T>(XDocument.Parse(document.ToString()));
        }
    }
}
