using System;
using System.Linq;
using System.Threading.Tasks;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.RWH;
using DALSARIO.PondCAD.Engine.sedBasin;
using Xunit;

namespace DALSARIO.PondCAD.Engine.Tests
{
    public class JobsTests
    {
        [Fact]
        public void Msma2DischargeRelationsFollowTheOrificeAndVNotchLaws()
        {
            var settings = new OutletEquationSettings();
            // One 0.3 m orifice 0.1 m above the invert: its centre is at 0.25 m.
            var orifice = DischargeRelation_Orifice.Generate(10, 0.1, 0.3, 1, settings, 0.25, 3);
            Assert.Equal(new[] { 10, 10.25, 10.5 }, orifice.Select(r => r.Stage));
            Assert.Equal(0, orifice[1].Q);
            Assert.Equal(0.6 * Math.PI * 0.0225 * Math.Sqrt(2 * 9.81 * 0.25), orifice[2].TotalDischarge, 9);

            // 90 degree notch 0.1 m above the invert: Q = 1.38 H^2.5, nothing below the notch.
            var notch = new DischargeRelationVNotchWeirGenerator(90, 0.1, settings).Generate(10, 0.5, 2);
            Assert.Equal(0, notch[0].TotalDischarge);
            Assert.Equal(1.38 * Math.Pow(0.4, 2.5), notch[1].TotalDischarge, 9);
        }

        [Fact]
        public void FlowTimesFollowTheirEquations()
        {
            var channel = new ChannelFTC { n = 0.03, L = 600, S = 0.01, R = 1 };
            channel.Calculate();
            // 0.03 x 600 / (60 x 1 x 0.1)
            Assert.Equal(3, channel.Value, 9);

            var gutter = new KerbedGutterFTC { L = 100, S = 0.01 };
            gutter.Calculate();
            Assert.Equal(25, gutter.Value, 9);
        }

        [Fact]
        public void FlowTimesRefuseAMissingInput()
        {
            Assert.Throws<ArgumentException>(() => new ChannelFTC { L = double.NaN, S = 0.01, R = 1 }.Calculate());
            Assert.Throws<ArgumentException>(() => new OverlandFTC { L = 50, S = double.NaN }.Calculate());
        }

        [Fact]
        public void RainwaterTankCarriesTheWetSeasonSurplusThroughTheDryMonths()
        {
            // 200 mm on 100 m2 of concrete roof: 18 m3.
            Assert.Equal(18, new HarvestedRainfallCalculator().CalcAverageHarvestedRainfall(200, 100, RoofSurfaceRunoffCoefficient.GetValue("Concerete/Asphalt")), 9);

            var tank = new RWHTankStorageCalculatorEnough { EstimatedMonthlyWaterDemand = 10 };
            tank.CalcRequiredTankStorage(new double[] { 30, 30, 30, 30, 30, 30, 0, 0, 0, 0, 0, 0 });

            Assert.Equal(new double[] { 20, 20, 20, 20, 20, 20, -10, -10, -10, -10, -10, -10 }, tank.WaterDemandDifference);
            // Starting in January, five wet months store 100 and six dry months draw 60; a tank at
            // 1 or less counts as empty, so the capacity, raised from 10 in 0.25 steps, passes 61.
            Assert.Equal(61.25, tank.RequiredTankStorage, 9);
        }

        [Fact]
        public void RainwaterTankSizingEndsWhenNoMonthFillsTheTank()
        {
            // A 1.2 m3 surplus and then a 1 m3 deficit leave 0.2 m3, which counts as empty; no
            // month fills the 10 m3 tank, so a larger one would change nothing.
            var tank = new RWHTankStorageCalculatorEnough { EstimatedMonthlyWaterDemand = 10 };
            var run = Task.Run(() => tank.CalcRequiredTankStorage(new double[] { 11.2, 9, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 }));

            Assert.True(run.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(1.2, tank.RequiredTankStorage, 9);
        }

        [Fact]
        public void SedimentBasinDepthIsTheSmallestPositiveRootOfItsVolume()
        {
            var calc = new SedimentStorageVolumeCalculator();
            // 4 d^3 - 36 d^2 + 80 d = 48 has roots 1, 2 and 6.
            Assert.Equal(48, calc.getSedimentStorageZoneVolume(2, 1, 8, 10), 9);
            Assert.Equal(1, calc.getSedimentStorageMinDepth(48, 2, 8, 10), 6);

            var dims = new DimensionCalculate();
            Assert.Equal(10, dims.getTopWidth(8, 1, 2), 9);
            Assert.Equal(2, dims.getBottomWidth(8, 1, 1, 2), 9);
        }
    }
}
