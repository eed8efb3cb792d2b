using System;
using System.Linq;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Data.Engines;
using DALSARIO.PondCAD.Data.Entities.Culvert;
using DALSARIO.PondCAD.Data.Entities.Pump;
using DALSARIO.PondCAD.Data.Entities.Storage;
using DALSARIO.PondCAD.Data.Parameters.Culvert;
using DALSARIO.PondCAD.Data.Parameters.ESCP;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Project;
using Xunit;

namespace DALSARIO.PondCAD.Data.Tests
{
    public class RuleTests
    {
        public RuleTests() => Setup.Tables();

        private static IPMProject Resolve(DetentionFacilityType type, MSMA edition, DetMethod det = DetMethod._Rational_Method, OSD_MSMA2_Method osd = OSD_MSMA2_Method._Swinburne_Method) =>
            DetFacilityResolver.Resolve(type, edition, osd, det, rwh_MSMA2_Method._Simplified_Method, new ParaIDF(), new ParaSedBasin(), new ParaOSD());

        [Fact]
        public void ModuleIsPickedByEditionAndMethodAndNamedByItsDescription()
        {
            Assert.IsType<DetPondProject>(Resolve(DetentionFacilityType.Pond, MSMA._1st_Edition));
            Assert.IsType<DetPondProject_MSMA2_TimeArea>(Resolve(DetentionFacilityType.Pond, MSMA._2nd_Edition, DetMethod._Time_Area_Method));
            Assert.IsType<BaseOSDProject_MSMA2_SimplifiedMethod>(Resolve(DetentionFacilityType.OSD, MSMA._2nd_Edition, osd: OSD_MSMA2_Method._Simplified_Method));
            var sediment = Resolve(DetentionFacilityType.SedBasin, MSMA._1st_Edition);
            Assert.Equal(ModuleProjectDescription.MSMA1.SedBasin, DetFacilityResolver.Resolve(sediment));
            Assert.Equal(ModuleProjectDescription.MSMA2.DetPondRational, DetFacilityResolver.Resolve(Resolve(DetentionFacilityType.Pond, MSMA._2nd_Edition)));
            // Culverts and pumps are not resolved here: they are modules of their own.
            Assert.Throws<NotImplementedException>(() => Resolve(DetentionFacilityType.CulvertDesign, MSMA._2nd_Edition));
        }

        [Fact]
        public void CulvertOverTheAllowedHeadwaterFailsAndOutletControlRunsFull()
        {
            var project = new CulvertDesignProject();
            var para = new ParaCulvert();
            var data = project.DesignData;
            data.SelectedInletType = para.InletTypes.First(t => t.CulvertType == ApplicableCulvertType.Box);
            data.SelectedLostCoefficients = para.LostCoefficients.First(c => c.CulvertType == ApplicableCulvertType.Box);
            var design = new CulvertDesign(data, para);

            // 4.8 m3/s through one 300 x 300 box is far over Hwmax 1.75 m.
            Assert.Equal(GoverningEnd.Unkown, design.PipeChecking(new BoxCulvert(300, 300), 1).GoverningEnd);

            // A high tailwater (2 m over the outlet invert) makes the outlet govern: the barrel runs full.
            data.Downstream.TailWaterLevel = 59.5;
            data.Upstream.AcceptableFloodLevel = 70;
            data.Upstream.ProposedPavement = 70;
            var box = new BoxCulvert(1800, 1800);
            var result = design.PipeChecking(box, 1);
            Assert.Equal(GoverningEnd.Outlet, result.GoverningEnd);
            // Box critical depth (0.319 q / B)^(2/3); the outlet flows full at the section height.
            Assert.Equal(Math.Pow(0.319 * 4.8 / 1.8, 2.0 / 3.0), result.Hc, 9);
            Assert.Equal((1.8, 4.8 / (1.8 * 1.8)), (result.OutletDepth, result.OutletVelocity));
        }

        [Fact]
        public void PumpProjectWaitsForTheStorageAndThePumpLevels()
        {
            var pump = new PumpDesignProject();
            Assert.False(pump.CanProceedToCalculation);
            Assert.NotNull(pump.ToolTip);
            pump.DesignData.StorageSizing.ResultOK = true;
            Assert.False(pump.CanProceedToCalculation);
            pump.DesignData.PumpData.PumpStage = PumpConfigStage.ConfigureIL;
            Assert.True(pump.CanProceedToCalculation);
            Assert.Null(pump.ToolTip);
        }

        [Fact]
        public void SlopedTankVolumeIsAFrustumAndAnImpossibleTankHasNone()
        {
            // 20 x 10 m at the top, 1:1 sides, 2 m deep: 16 x 6 m two metres below the top.
            var tank = new RectStorage(20, 10, 1, 10, 2);
            Assert.Equal(2.0 / 3 * (200 + 96 + Math.Sqrt(200 * 96)), tank.FullVolume, 9);
            // Sides that meet above the floor give a negative width.
            Assert.True(double.IsNaN(new RectStorage(20, 2, 1, 10, 2).FullVolume));
        }

        [Fact]
        public void SlopedTanksHoldTheFrustumFromTheirFloorUpToTheLevel()
        {
            // Floor at 10, top at 12, slope 1: at 11 the tank is 18 x 8 m over a 16 x 6 m floor, and
            // the round one 8 m in radius over a 6 m floor.
            Assert.Equal((96 + 144 + Math.Sqrt(96 * 144)) / 3, new RectStorage(20, 10, 1, 10, 2).Volume(11), 9);
            Assert.Equal(Math.PI * (36 + 64 + 48) / 3, new CircularStorage(10, 1, 10, 2).Volume(11), 9);
        }

        [Fact]
        public void SlopedOsdTankHoldsOnlyWhatLiesBelowItsFreeboard()
        {
            // Above ground, 4 m across at the top, 2 m at the floor, 2 m deep, 0.5 m freeboard:
            // usable is the frustum from the floor to 3.5 m across, 1.5 m up.
            var osd = new BaseOSDProject_MSMA2_SimplifiedMethod { Type = PondProject.AboveGround };
            var tank = osd.PondDetailing;
            tank.DetailingType = PondDetailingType.Circular;
            (tank.Dtop, tank.Dbottom, tank.Depth) = (4, 2, 2);
            Assert.Equal(Math.PI * 1.5 / 12 * (4 + 7 + 12.25), tank.CalculateEffectiveTankVolume(0.5).Value, 9);
        }

        [Fact]
        public void DetentionPondPeaksScaleByTheModificationFactorAndAnUnknownStormIsRefused()
        {
            var pond = new DetPondProject_MSMA2_Rational(new ParaIDF());
            pond.SetLocation("Selangor", "Station");
            pond.PreDev.ModificationFactor = 0.8;
            pond.PreDev.CalculateRationalPeakFlow();
            Assert.Equal(0.8 * pond.PreDev.UnmodifiedMajorFlow, pond.PreDev.PeakFlow(StormDesignType.Major), 12);
            Assert.Equal(0.8 * pond.PreDev.UnmodifiedMinorFlow, pond.PreDev.PeakFlow(StormDesignType.Minor), 12);
            Assert.Throws<ArgumentException>(() => pond.PreDev.PeakFlow((StormDesignType)9));
            // 10 ha of sub-catchments tally with the 10 ha catchment; 12 ha don't.
            Assert.True(pond.PreDev.IsCatchmentAreaTally());
            pond.CatchmentArea = 12;
            Assert.False(pond.PreDev.IsCatchmentAreaTally());
        }

        [Fact]
        public void OsdStorageWaitsForTheStormSeriesAndCanRouteAgainstThePreDevelopmentFlow()
        {
            var para = new ParaOSD { SwinburneSSRComputation = OSDSwinburneSSRComputation.UseQPre };
            var osd = new BaseOSDProject_MSMA2(new ParaIDF(), para);
            osd.SetLocation("Selangor", "Station");
            osd.PreDev.RunoffCoeff_Perv = osd.PostDev.RunoffCoeff_Perv = 0.3;
            osd.PreDev.RunoffCoeff_Impv = osd.PostDev.RunoffCoeff_Impv = 0.9;
            osd.PreDev.CalcDischarge();
            osd.PostDev.CalcDischarge();

            // A new series clears the required storage until it is worked out again.
            var row = osd.PondSizing.CalculateSSR(10, 1, 1, out _)[0];
            Assert.True(double.IsNaN(osd.PondSizing.RequiredSSR));
            // The outflow is 70% of the pre-development discharge in l/s, not the PSD.
            double qo = osd.PreDev.Discharge * 1000 * 0.7, q = row.Qd;
            Assert.Equal(0.06 * 10 * (q - 0.675 * qo * (1 - 0.392 * qo / q) - 0.117 * qo * qo / q), row.SSR, 6);

            osd.Type = null;
            Assert.Throws<NullReferenceException>(() => osd.PondSizing.CalculatePSD());
        }

        [Fact]
        public void LengthSlopeFactorAtThreePercentFollowsTheSoilLossCurve()
        {
            // (L / 22.13)^0.3 (65.41 sin^2 + 4.56 sin + 0.065), the curve of the 1 and 2% rows.
            double sin = Math.Sin(Math.Atan(0.03));
            Assert.Equal(Math.Pow(50 / 22.13, 0.3) * (65.41 * sin * sin + 4.56 * sin + 0.065), new LSFactors().Interpolate(50, 3), 2);
        }
    }
}
