/*
 * Exercises the root Parameter object, which holds one group of settings for each module: a full
 * save and load, LoadDefaults, CopyTo, and the mapping of legacy sewer diameters into every sewer
 * pipe type. Each test changes values on a fresh instance, runs the operation and reads the values
 * back from its result. So a group that is left out of serialisation, reset or copy shows up as a
 * wrong value.
 */
using System.Drawing;
using System.Linq;
using DALSARIO.Parameters.LoopWin;
using Xunit;

namespace DALSARIO.Parameters.Tests
{
    /// <summary>
    /// The root parameter set of every module: saved and loaded back, reset and copied.
    /// </summary>
    public class ParameterTests
    {
        [Fact]
        public void ParameterSetSavedAndLoadedBackKeepsItsValues()
        {
            // One value is changed in many groups, including the nested CurveWideningData and a
            // list entry, so each of them must be written and read.
            var saved = new Parameter();
            saved.DraNetInputLimit.MaxDrainLength = 250;
            saved.SewNetDesign.MinVelocity = 0.65;
            // The added pipe type is checked below as a whole, including its Colour and
            // ColourByLayer.
            saved.LoopWinPipeTypes.PipesList.Add(new PipeType { Type = "GRP", HWC = 140, DWC = 0.01, ColourByLayer = false, Colour = Color.Olive });
            saved.LoopWinBuildingTypes.WaterDemandUnit = WaterDemandUnit.LiterPerDay;
            saved.EW3DAnalysis.MaxGradientAllowed = 7.5;
            saved.RoadDesign.ChainageInterval = 20;
            saved.RoadDesign.CurveWideningData.MinimumWidening = 0.6;
            saved.PondCADIDF.CatchmentArea = 12.5;
            saved.MitsClashAnalysis.MinVerticalClearance = 450;
            saved.Report.HeaderString = "Drainage [DATE]";

            var loaded = new Parameter();
            // The output of saved.Serialize is read into loaded, a separate instance, so every
            // value asserted below must have come through the written data.
            Streams.Read(Streams.Write(saved.Serialize), loaded.Deserialize);

            Assert.Equal(250, loaded.DraNetInputLimit.MaxDrainLength);
            Assert.Equal(0.65, loaded.SewNetDesign.MinVelocity);
            // Add appended the new type, so it is read back as the last entry.
            var grp = loaded.LoopWinPipeTypes.PipesList.Last();
            // The colour is compared by ToArgb, because Color equality also compares the colour's
            // name and a colour read back may not be the named Color.Olive.
            Assert.Equal(new object[] { "GRP", 140.0, 0.01, false, Color.Olive.ToArgb() }, new object[] { grp.Type, grp.HWC, grp.DWC, grp.ColourByLayer, grp.Colour.ToArgb() });
            Assert.Equal(WaterDemandUnit.LiterPerDay, loaded.LoopWinBuildingTypes.WaterDemandUnit);
            Assert.Equal(7.5, loaded.EW3DAnalysis.MaxGradientAllowed);
            Assert.Equal(20, loaded.RoadDesign.ChainageInterval);
            Assert.Equal(0.6, loaded.RoadDesign.CurveWideningData.MinimumWidening);
            Assert.Equal(12.5, loaded.PondCADIDF.CatchmentArea);
            Assert.Equal(450, loaded.MitsClashAnalysis.MinVerticalClearance);
            Assert.Equal("Drainage [DATE]", loaded.Report.HeaderString);
        }

        [Fact]
        public void LoadDefaultsResetsEveryModule()
        {
            var parameter = new Parameter();
            parameter.DraNetDesign.MinVelocity = 0.5;
            parameter.PondCADData.QComparison = PondCAD.QComparison.UseQpre70;
            parameter.RoadDesign.VergeSlope = 4;

            // LoadDefaults must overwrite values that were already set, not only fill in empty
            // ones.
            parameter.LoadDefaults();

            // 0.8, UseQpre100 and 2.5 are the defaults that these three groups return to.
            Assert.Equal(0.8, parameter.DraNetDesign.MinVelocity);
            Assert.Equal(PondCAD.QComparison.UseQpre100, parameter.PondCADData.QComparison);
            Assert.Equal(2.5, parameter.RoadDesign.VergeSlope);
        }

        [Fact]
        public void CopyToGivesTheTargetTheSameValuesButNotTheSameGroups()
        {
            var source = new Parameter();
            source.SewNetInputLimit.MinNodeSpacing = 3;
            var target = new Parameter();

            // Afterwards the target holds the source's value in its own group object, not in the
            // source's.
            source.CopyTo(target);

            Assert.Equal(3, target.SewNetInputLimit.MinNodeSpacing);
            Assert.NotSame(source.SewNetInputLimit, target.SewNetInputLimit);
        }

        [Fact]
        public void LegacySewerDiametersMoveToEveryPipeTypeOnce()
        {
            var parameter = new Parameter();
            // The count is taken before the mapping, because the mapping empties the legacy list.
            int legacyCount = parameter.SewNetDesign.Diameters.Count;

            // True reports that legacy diameters were found and moved.
            Assert.True(parameter.MapLegacySewNetDiameters());

            Assert.Empty(parameter.SewNetDesign.Diameters);
            Assert.All(parameter.SewNetPipeTypes.PipesList, t => Assert.Equal(legacyCount, t.Diameters.Count));
            // The minimum manhole diameter follows the inner pipe diameter: 150 to 275 give 1200, 300 gives 1350.
            var diameters = parameter.SewNetPipeTypes.PipesList[0].Diameters;
            Assert.Equal(new[] { 1200.0, 1200, 1200, 1200, 1200, 1200, 1350 }, diameters.Select(d => d.MinManholeDiameter));
            // A second call finds the legacy list empty and returns false, so running the mapping
            // again adds no duplicate diameters.
            Assert.False(parameter.MapLegacySewNetDiameters());
        }

        [Fact]
        public void LegacySewerDiametersTakeThePressureAndThicknessOfEachPipeTypesOwnMaterial()
        {
            var parameter = new Parameter();

            parameter.MapLegacySewNetDiameters();

            // Single also checks that each of these type names occurs exactly once among the pipe
            // types.
            var clay = parameter.SewNetPipeTypes.PipesList.Single(t => t.Type == "Vitrified Clay (VC)").Diameters[0];
            var hdpe = parameter.SewNetPipeTypes.PipesList.Single(t => t.Type == "HDPE").Diameters[0];
            // The same 150 diameter gets a pressure of 3.333 and a thickness of 25 for clay, but
            // 2.56 and 11.5 for HDPE, so these values come from each type's material and not from
            // one shared table.
            Assert.Equal(new[] { 150, 3.333, 25 }, new[] { clay.InnerPipeDiameter, clay.NormalDesignPressure, clay.Thickness });
            Assert.Equal(new[] { 150, 2.56, 11.5 }, new[] { hdpe.InnerPipeDiameter, hdpe.NormalDesignPressure, hdpe.Thickness });
        }
    }
}
