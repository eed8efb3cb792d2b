/*
 * Tests pond modules two ways: hand-worked design numbers compared with the modules' results, and
 * saved projects compared after loading them back. Each test class instance first loads the IDF
 * location tables through Setup.Tables, because SetLocation looks locations up in them.
 * DetentionPond builds the detention pond that several tests share. Modules writes a count and
 * then each module, and reads them back in the same order. LoadWithOnlyADrainBasin saves a
 * PondProject, rewrites its XML in the older single-shape layout, and loads that file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Data.Entities.Culvert;
using DALSARIO.PondCAD.Data.EntitiesSerialization;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Project;
using Xunit;

namespace DALSARIO.PondCAD.Data.Tests
{
    /// <summary>
    /// The pond modules as Project writes them: a count, then each through ModuleSerializer. The
    /// full Project holds WPF types in its parameters and tracing data, which Mono can't load.
    /// </summary>
    public class Modules : IMESSerializable
    {
        /// <summary>
        /// Deserialize appends to this list, so an instance that is read twice keeps the earlier
        /// modules.
        /// </summary>
        public List<IPMProject> Items { get; } = new List<IPMProject>();
        public uint Version => 1;
        public void Serialize(IMESSerializer writer)
        {
            // The count goes first so that Deserialize knows how many modules follow; the two
            // methods must keep the same order.
            writer.Write(Items.Count);
            foreach (var item in Items) ModuleSerializer.Serialize(item, writer);
        }
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // This reads back the Int32 that Serialize wrote for Items.Count; a count of zero
            // leaves Items empty.
            var count = reader.ReadInt32();
            // Each loaded module gets new ParaIDF, ParaSedBasin and ParaOSD objects, not the ones
            // the saved modules were built with.
            for (var i = 0; i < count; i++)
                Items.Add(ModuleSerializer.Deserialize(new ParaIDF(), new ParaSedBasin(), new ParaOSD(), reader));
        }
    }

    public class ProjectTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the tables are loaded again before each
        /// one.
        /// </summary>
        public ProjectTests() => Setup.Tables();

        // MSMA 2 table: i = 60 T^0.2 / (d/60 + 0.5)^0.8 mm/h, no CCF or areal reduction by default.
        private static double I(double years, double minutes) => 60 * Math.Pow(years, 0.2) / Math.Pow(minutes / 60 + 0.5, 0.8);

        /// <summary>
        /// Three trials with an incremental factor of 0.5 on the post-development Tc of 15 min give
        /// the durations 15, 22.5 and 30 min. Both Tc values are set before the peak flow and the
        /// trial list are worked out, so these use them.
        /// </summary>
        private static DetPondProject_MSMA2_Rational DetentionPond()
        {
            // 10 ha: forest before (C 0.40 for 50 years), commercial after (C 0.95); Tc 30 and 15 min.
            var pond = new DetPondProject_MSMA2_Rational(new ParaIDF()) { PreliminaryNumberOfTrial = 3, PreliminaryIncrementalFactorToTc = 0.5, LevelPoolRoutingTimeStep = 1 };
            // This picks the Selangor Station entry that Setup.Tables wrote, so I() reproduces the
            // intensities the pond uses.
            pond.SetLocation("Selangor", "Station");
            pond.PreDev.Tc = 30;
            pond.PostDev.Tc = 15;
            pond.PreDev.CalculateRationalPeakFlow();
            pond.PostDev.resetPreliminaryEstimatedPondVolumeList();
            return pond;
        }

        [Fact]
        public void DetentionPondStorageAndPeakOutflowByHand()
        {
            // Example: I(50, 30) = 60 × 50^0.2 / 1^0.8 ≈ 131.2 mm/h.
            var pond = DetentionPond();

            // The permitted outflow is the pre-development 50-year peak: Q = C i A / 360.
            double qPre = 0.40 * 10 * I(50, 30) / 360;
            // With the intensity above, Q = 0.40 × 10 × 131.2 / 360 ≈ 1.458 m3/s.
            Assert.Equal(qPre, pond.PreDev.EffectiveMajorRationalPeakFlow, 9);

            // Trials at 15, 22.5 and 30 min; the volume is inflow over the storm less the outflow
            // triangle, the largest trial governs: 30 min, 30 Qpost - 0.5 (30 + 15) Qpre, in m3.
            var major = pond.PostDev.PrelimVolEstimation[1];
            Assert.Equal(new[] { 15, 22.5, 30 }, major.RationalDurationValues);
            // Example: 0.95 × 10 × 131.2 / 360 ≈ 3.463 m3/s.
            double qPost = 0.95 * 10 * I(50, 30) / 360;
            // Example: (30 × 3.463 − 22.5 × 1.458) × 60 ≈ 4265 m3. The factor 60 turns minutes
            // times m3/s into m3.
            Assert.Equal((30 * qPost - 0.5 * 45 * qPre) * 60, major.CriticalSection.PrelimEstPondVolume, 6);
            // At one Tc the volume is the triangle 0.5 (15 + 15) (Qpost - Qpre).
            Assert.Equal(0.5 * 30 * (0.95 * 10 * I(50, 15) / 360 - qPre) * 60, major.List[15].PrelimEstPondVolume, 6);
        }

        [Fact]
        public void DetentionPondMinorStorageIsAgainstTheMinorPreDevelopmentPeak()
        {
            // At one Tc the minor storage is the triangle 0.5 (15 + 15) (Qpost - Qpre), both 2-year peaks.
            var pond = DetentionPond();
            // List is keyed by trial duration, so 15 is the trial at Tc.
            var minor = pond.PostDev.PrelimVolEstimation[0].List[15];
            Assert.Equal(0.5 * 30 * (minor.EffectivePeakFlow - pond.PreDev.EffectiveMinorRationalPeakFlow) * 60, minor.PrelimEstPondVolume, 6);
        }

        [Fact]
        public void OsdDesignGivesPermittedDischargeAndStorageByHand()
        {
            // 0.8 ha below-ground OSD: grass before (C 0.3), paved after (C 0.9), 10-year storms.
            var osd = new BaseOSDProject_MSMA2(new ParaIDF(), new ParaOSD());
            osd.SetLocation("Selangor", "Station");
            osd.PreDev.RunoffCoeff_Perv = osd.PostDev.RunoffCoeff_Perv = 0.3;
            osd.PreDev.RunoffCoeff_Impv = osd.PostDev.RunoffCoeff_Impv = 0.9;
            // Both Tc values are read from the project rather than set, so the hand formulae
            // follow whatever times the project works out.
            double tcPre = osd.PreDev.TimeOfConcentration, tc = osd.PostDev.TimeOfConcentration;
            // Dividing C i A by 360, with A = 0.8 ha and i in mm/h, gives m3/s.
            double qPre = 0.3 * 0.8 * I(10, tcPre) / 360, qPost = 0.9 * 0.8 * I(10, tc) / 360;
            Assert.Equal(qPre, osd.PreDev.CalcDischarge(), 9);
            Assert.Equal(qPost, osd.PostDev.CalcDischarge(), 9);

            // The assertions below read this as six storms, from 5 to 30 min, with max the index
            // of the largest SSR. Here that is index 5, the 30 min storm.
            var list = osd.PondSizing.CalculateSSR(5, 6, 1, out int max);
            osd.PondSizing.CalculateRequiredStorage(1.2);

            // PSD: smaller root of x^2 - a x + b, a = 8.548 Qa / tc (0.333 tc Qp / Qa + 0.35 tc + 0.65 tcs), b = 8.548 Qa Qp.
            double a = 8.548 * qPost / tc * (0.333 * tc * qPre / qPost + 0.35 * tc + 0.65 * 5), b = 8.548 * qPost * qPre;
            // This is the smaller root from the quadratic formula.
            Assert.Equal((a - Math.Sqrt(a * a - 4 * b)) / 2, osd.PondSizing.PSD, 9);
            // Storms of 5 to 30 min; SSR = 0.06 td (Q - c - d) in m3, flows in l/s, rising to the 30 min storm:
            // Q = sum CA I / 0.36, c = 0.675 PSD (1 - 0.392 PSD / Q), d = 0.117 PSD^2 / Q.
            Assert.Equal(5, max);
            // PSD is converted to l/s. Example: I(10, 30) = 60 × 10^0.2 ≈ 95.1 mm/h, so q = 0.72 ×
            // 95.1 / 0.36 ≈ 190 l/s, where 0.72 = 0.9 × 0.8 ha.
            double psd = osd.PondSizing.PSD * 1000, q = 0.72 * I(10, 30) / 0.36;
            double ssr = 0.06 * 30 * (q - 0.675 * psd * (1 - 0.392 * psd / q) - 0.117 * psd * psd / q);
            Assert.Equal(ssr, list[5].SSR, 6);
            Assert.Equal(ssr * 1.2, osd.PondSizing.RequiredSSR, 6);
        }

        [Fact]
        public void SedimentBasinIsSizedForItsSettlingVolumeAndArea()
        {
            // The edition and the facility type pick the sediment basin module; the default method
            // arguments play no part in this choice.
            var basin = (SedBasinProject)DetFacilityResolver.Resolve(DetentionFacilityType.SedBasin, MSMA._1st_Edition, default, default, default,
                new ParaIDF(), new ParaSedBasin(), new ParaOSD());
            basin.SetLocation("Selangor", "Test");
            // Test is the only location in the MSMA 1 table that Setup.Tables writes, so its index
            // is 0.
            Assert.Equal(0, basin.LocationIndex);
            basin.Requirement.RequiredSettlingZoneVolume = 600;
            basin.Requirement.RequiredSurfaceArea = 200;
            basin.Sizing.SettlingZoneDepthDry = 2;
            basin.Sizing.WidthDry = 10;
            basin.Sizing.L1W1 = 2;

            // Length: the largest of 600 / (2 x 10) = 30 (volume), 200 / 10 = 20 (area), 2 x 10 (shape).
            Assert.Equal(30, basin.Sizing.DryLengthHintBasinSizing()[0]);
            // The calculation uses LengthDry, so the hinted length is set before it runs.
            basin.Sizing.LengthDry = 30;
            basin.Sizing.BasinSizingSettlingDryCalc();
            // 300 is the 30 × 10 m surface area of the chosen length and width.
            Assert.Equal((300d, 15d, 3d), (basin.Sizing.AverageSurfaceAreaDry, basin.Sizing.txtL1Y1Dry, basin.Sizing.txtL1W1Dry));
        }

        [Fact]
        public void RainwaterTankIsSizedAgainFromTheHarvestOfAChangedRoof()
        {
            // 120 l a day of use; the dry months' 20 mm from a larger roof covers more of it.
            BaseRWHProject Tank(double roof)
            {
                var rwh = new BaseRWHProject { AvgMonthlyRainfallData = new double[] { 300, 200, 100, 20, 20, 20, 20, 20, 20, 100, 200, 300 }, RoofFootprint = roof };
                rwh.AddIndoorAppliance("Toilet", "l/flush", 6, 20);
                rwh.CalcRequiredTankStorage();
                return rwh;
            }
            var changed = Tank(100);
            changed.RoofFootprint = 200;
            // Sizing again in place must give the same result as a project built at 200 m2 from
            // the start. This fails if any figure worked out for the 100 m2 roof is kept.
            changed.CalcRequiredTankStorage();
            var fresh = Tank(200);
            Assert.Equal((fresh.TotalYearlyHarvestedRainfall, fresh.RequiredTankStorage), (changed.TotalYearlyHarvestedRainfall, changed.RequiredTankStorage));
            // This checks that the roof change really alters the storage, so the equality above is
            // not met trivially.
            Assert.NotEqual(Tank(100).RequiredTankStorage, changed.RequiredTankStorage);
        }

        [Fact]
        public void RainwaterTanksAreSizedAgainFromChangedMonthlyRainfall()
        {
            // Twice the rain on the same 100 m2 roof harvests twice as much.
            var dry = new double[] { 300, 200, 100, 20, 20, 20, 20, 20, 20, 100, 200, 300 };
            var wet = dry.Select(x => 2 * x).ToArray();
            var rwh = new BaseRWHProject { AvgMonthlyRainfallData = dry, RoofFootprint = 100 };
            var balance = new BaseRWHProject_MSMA2_WaterBalance { AvgMonthlyRainfallData = dry, RoofFootprint = 100 };
            rwh.CalcRequiredTankStorage();
            balance.CalcRequiredTankStorage();
            // The first harvests are kept before the rainfall is replaced, to compare against the
            // harvests after it.
            double harvest = rwh.TotalYearlyHarvestedRainfall, balanceHarvest = balance.TotalYearlyHarvestedRainfall;

            rwh.AvgMonthlyRainfallData = wet;
            balance.AvgMonthlyRainfallData = wet;
            rwh.CalcRequiredTankStorage();
            balance.CalcRequiredTankStorage();
            // One tuple checks both project kinds in a single assertion.
            Assert.Equal((2 * harvest, 2 * balanceHarvest), (rwh.TotalYearlyHarvestedRainfall, balance.TotalYearlyHarvestedRainfall));
        }

        [Fact]
        public void WaterBalanceTankIsSizedAgainFromTheHarvestOfAChangedRoof()
        {
            BaseRWHProject_MSMA2_WaterBalance Tank(double roof)
            {
                // This is built the same way as the BaseRWHProject tank, but the water-balance
                // project sizes its own storage.
                var rwh = new BaseRWHProject_MSMA2_WaterBalance { AvgMonthlyRainfallData = new double[] { 300, 200, 100, 20, 20, 20, 20, 20, 20, 100, 200, 300 }, RoofFootprint = roof };
                rwh.AddIndoorAppliance("Toilet", "l/flush", 6, 20);
                rwh.CalcRequiredTankStorage();
                return rwh;
            }
            var changed = Tank(100);
            changed.RoofFootprint = 200;
            changed.CalcRequiredTankStorage();
            var fresh = Tank(200);
            Assert.Equal((fresh.TotalYearlyHarvestedRainfall, fresh.RequiredTankStorage), (changed.TotalYearlyHarvestedRainfall, changed.RequiredTankStorage));
        }

        [Fact]
        public void PondModulesAreSavedAndLoadedBack()
        {
            var pond = DetentionPond();
            pond.Name = "Pond";
            var osd = new BaseOSDProject_MSMA2(new ParaIDF(), new ParaOSD()) { CatchmentArea = 1.5 };
            var culvert = new CulvertDesignProject { Name = "Culvert", nChannel = 2 };
            var pump = new PumpDesignProject { Name = "Pump", ProjectProgress = ProjectStateEnum.Analyzed };
            var basin = new SedBasinProject(new ParaSedBasin()) { Name = "Basin", Type = BasinType.Wet };
            basin.SetLocation("Selangor", "Test");
            basin.Requirement.LBasinRequirement = 250;
            var modules = new Modules();
            // The results are checked by index, so the order of the modules here is the order in
            // which they are written and read.
            modules.Items.AddRange(new IPMProject[] { pond, osd, culvert, pump, basin });

            // RoundTrip serializes to an XDocument, reparses its text and deserializes from that,
            // so only what reaches the XML comes back.
            var back = Setup.RoundTrip(modules).Items;

            var pondBack = Assert.IsType<DetPondProject_MSMA2_Rational>(back[0]);
            Assert.Equal(("Pond", "Station", 30d, 15d), (pondBack.Name, pondBack.Location, pondBack.PreDev.Tc, pondBack.PostDev.Tc));
            Assert.Equal(pond.PreDev.EffectiveMajorRationalPeakFlow, pondBack.PreDev.EffectiveMajorRationalPeakFlow);
            Assert.Equal(1.5, Assert.IsType<BaseOSDProject_MSMA2>(back[1]).CatchmentArea);
            var culvertBack = Assert.IsType<CulvertDesignProject>(back[2]);
            // This test never sets a discharge of 4.8; it is the design data's default value, and
            // it must survive the load.
            Assert.Equal(("Culvert", 2, 4.8), (culvertBack.Name, culvertBack.nChannel, culvertBack.DesignData.Discharge));
            Assert.Equal(("Pump", ProjectStateEnum.Analyzed), (back[3].Name, back[3].ProjectProgress));
            var basinBack = Assert.IsType<SedBasinProject>(back[4]);
            Assert.Equal(("Basin", BasinType.Wet, "Test", 250d), (basinBack.Name, basinBack.Type, basinBack.Location, basinBack.Requirement.LBasinRequirement));
        }

        [Fact]
        public void CulvertRainfallCoefficientsEditedForAnotherReturnPeriodAreLoadedBack()
        {
            // Each edition's rainfall object gets the 50-year ARI and one edited coefficient, and
            // the round trip must return the edited value.
            var msma1 = new IDFMSMA1 { ARI = ARIValues.FiftyYears };
            msma1.Coefficient.a = 6;
            var msma2 = new IDFMSMA2 { ARI = ARIValues.FiftyYears };
            msma2.Coefficient.K = 70;
            Assert.Equal(6, Setup.RoundTrip(msma1).Coefficient.a);
            Assert.Equal(70, Setup.RoundTrip(msma2).Coefficient.K);
        }

        [Fact]
        public void OlderPondFileIsSavedAndLoadedBack()
        {
            var file = System.IO.Path.GetTempFileName();
            // CurrentSelectedItem is saved as well and checked after loading.
            var old = new PondProject(new ParaIDF(), new ParaSedBasin(), new ParaOSD()) { Name = "Site", CurrentSelectedItem = ModuleProjectDescription.MSMA2.OSD };
            old.OSDProject_MSMA2.CatchmentArea = 1.5;
            old.DetPondProject.SetLocation("Selangor", "Test");
            old.DetPondProject.CatchmentArea = 12;
            // PondProject writes its own file format here, instead of going through
            // Setup.RoundTrip.
            old.Save(file);

            var back = new PondProject(new ParaIDF(), new ParaSedBasin(), new ParaOSD());
            back.Load(file);
            Assert.Equal(("Site", ModuleProjectDescription.MSMA2.OSD, 1.5), (back.Name, back.CurrentSelectedItem, back.OSDProject_MSMA2.CatchmentArea));
            Assert.Equal(("Test", 12d), (back.DetPondProject.Location, back.DetPondProject.CatchmentArea));
        }

        /// <summary>Saves a project, then keeps only the drain basin of a pond's shapes, as older files hold one PondType.</summary>
        private static PondProject LoadWithOnlyADrainBasin(string items, string pond)
        {
            var file = System.IO.Path.GetTempFileName();
            new PondProject(new ParaIDF(), new ParaSedBasin(), new ParaOSD()) { Name = "Site" }.Save(file);
            var xml = XDocument.Load(file);
            // Single throws unless exactly one PondType has Type DetDrain.
            var providers = xml.Root.Element(items).Element(pond).Element("PondSizing").Element("AreaProviders");
            // ReplaceWith puts that single PondType element where the whole AreaProviders element
            // was.
            providers.ReplaceWith(providers.Elements("PondType").Single(p => (string)p.Attribute("Type") == "DetDrain"));
            // Saved apart from the result files, which hold the shape in use too.
            file = System.IO.Path.GetTempFileName();
            xml.Save(file);
            var back = new PondProject(new ParaIDF(), new ParaSedBasin(), new ParaOSD());
            back.Load(file);
            return back;
        }

        [Fact]
        public void OlderPondFileWithOnlyADrainBasinIsLoaded()
        {
            var sizing = ((DetPondProject)LoadWithOnlyADrainBasin("DetPondItems", "DetPond").DetPondProject).PondSizing;
            // The loader makes the drain basin the current shape.
            Assert.Equal(PondDetailingType.DetDrain, sizing.CurrentAreaProvider);
            // All three shape kinds are still present after loading, though the file held only
            // one.
            Assert.Equal(new[] { PondDetailingType.Rectangular, PondDetailingType.Irregular, PondDetailingType.DetDrain }, sizing.areaProviders.Keys.OrderBy(k => k).ToArray());
        }

        [Fact]
        public void OlderTimeAreaPondFileWithOnlyADrainBasinIsLoaded()
        {
            // The time-area pond is loaded through its own item and element names, and gives the
            // same result.
            var sizing = LoadWithOnlyADrainBasin("DetPondItems_MSMA2_TimeArea", "DetPond_MSMA2_TimeArea").DetPondProject_MSMA2_TimeArea.PondSizing;
            Assert.Equal(PondDetailingType.DetDrain, sizing.CurrentAreaProvider);
            Assert.Equal(new[] { PondDetailingType.Rectangular, PondDetailingType.Irregular, PondDetailingType.DetDrain }, sizing.areaProviders.Keys.OrderBy(k => k).ToArray());
        }
    }
}
