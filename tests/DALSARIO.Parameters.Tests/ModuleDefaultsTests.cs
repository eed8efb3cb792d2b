using System.Linq;
using Xunit;

namespace DALSARIO.Parameters.Tests
{
    /// <summary>
    /// A new parameter set holds each module's documented defaults.
    /// </summary>
    public class ModuleDefaultsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts from an untouched
        /// parameter set.
        /// </summary>
        private readonly Parameter parameter = new Parameter();

        [Fact]
        public void DrainageDefaults()
        {
            var design = parameter.DraNetDesign;
            Assert.Equal(new object[] { PondCAD.MSMA._2nd_Edition, 200.0, 50.0, 0.8, 4.0, 1.2, 6.0 },
                new object[] { design.Edition, design.MinInverseGradient, design.MaxInverseGradient, design.MinVelocity, design.MaxVelocity, design.MinCoverCulvert, design.MaxDepthCulvert });
            Assert.Equal(new[] { 1.0, 100.0 }, new[] { parameter.DraNetInputLimit.MinDrainLength, parameter.DraNetInputLimit.MaxDrainLength });
        }

        [Fact]
        public void SewerageDefaults()
        {
            var design = parameter.SewNetDesign;
            Assert.Equal(new[] { 100.0, 300.0, 1.2, 4.0, 0.8, 4.0 }, new[] { design.MinDiameter, design.MaxDiameter, design.MinDepth, design.MaxDepth, design.MinVelocity, design.MaxVelocity });
            Assert.Equal(new[] { "Vitrified Clay (VC)", "Reinforced Concrete (RC)", "Cast Iron (CI)", "HDPE", "UPVC", "Ductile Iron (DI)" },
                parameter.SewNetPipeTypes.PipesList.Select(p => p.Type));
        }

        [Fact]
        public void WaterDistributionDefaults()
        {
            Assert.Equal(new[] { "MS", "UPVC", "CI", "DI", "HDPE" }, parameter.LoopWinPipeTypes.PipesList.Select(p => p.Type));
            var buildings = parameter.LoopWinBuildingTypes;
            Assert.Equal(LoopWin.WaterDemandUnit.ImperialGallonPerDay, buildings.WaterDemandUnit);
            // Demands are expressed in the collection's default unit, and every building uses that
            // same unit.
            Assert.Equal(new[] { 330.0, 440, 330, 220, 220, 11, 11 }, buildings.BuildingList.Select(b => b.WaterDemand));
            Assert.All(buildings.BuildingList, b => Assert.Equal(buildings.WaterDemandUnit, b.Unit));
            Assert.Equal(new[] { 1.0, 1000, 9.81 }, new[] { parameter.LoopWinInputLimit.MinPipeLength, parameter.LoopWinInputLimit.MaxPipeLength, parameter.LoopWinInputLimit.Gravity });
        }

        [Fact]
        public void EarthworksDefaults()
        {
            var analysis = parameter.EW3DAnalysis;
            Assert.Equal(new object[] { EW3D.MeshingMethod.TIN, EW3D.InterpolationTechnique.Nearest, 10.0, true, EW3D.PlatformMarkEnum.UserDefined },
                new object[] { analysis.MeshMethod, analysis.InterpolationTechnique, analysis.MaxGradientAllowed, analysis.EnableAutoSlope, analysis.PlatformMark });
            Assert.Equal(new[] { "Gabion Wall", "Reinforced Concrete Wall", "Crib Wall", "Reinforced Earth Wall" },
                parameter.EW3DRetainingStructures.Select(s => s.Name));
            // The upper degree bounds of the natural slope profiles rise in order and end at 90.
            Assert.Equal(new[] { 15.0, 25, 35, 90 }, parameter.EW3DGradientCategories.NaturalSlope.Profiles.Select(p => p.DegreeTo));
        }

        [Fact]
        public void PondDefaults()
        {
            var idf = parameter.PondCADIDF;
            Assert.Equal(new object[] { 0.0, true, PondCAD.CCFEnum.NotInclude, PondCAD.CCFApplicabilityEnum.ApplyToPrePost },
                new object[] { idf.CatchmentArea, idf.IncludeArealReductor, idf.IncludeCCF, idf.CCFApplicability });
            Assert.Equal(PondCAD.QComparison.UseQpre100, parameter.PondCADData.QComparison);
        }

        [Fact]
        public void RoadDefaults()
        {
            var road = parameter.RoadDesign;
            // LoadDefaults wins over the property initialisers where the two differ.
            Assert.Equal(new[] { 25.0, 2.5, 0.0, 0.0, 10.0, 3.6 },
                new[] { road.ChainageInterval, road.VergeSlope, road.SubgradeThickness, road.MinimumGrade, road.MaximumGrade, road.DefaultRoadWidth });
            Assert.Equal(Road.ParaRoad.StandardType.V2, road.DesignStandards);
            // These tables hold decimals, so the expected values use the M suffix to compare
            // exactly.
            Assert.Equal(0.65M, road.MaxRelativeGradients[50]);
            Assert.Equal(2.50M, road.AdjustmentFactors[8]);
        }

        [Fact]
        public void ClashAnalysisDefaults()
        {
            var clash = parameter.MitsClashAnalysis;
            Assert.Equal(new[] { 50.0, 50, 50, 300, 600 },
                new[] { clash.DrainThickness, clash.SewerThickness, clash.WaterThickness, clash.MinVerticalClearance, clash.MinHorizontalClearance });
        }
    }
}
