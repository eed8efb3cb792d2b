using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Parameters.SewNet;
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using DALSARIO.SewNet.SewNetEngine.ForceMain;
using DALSARIO.SewNet.SewNetEngine.Protection;
using DALSARIO.SewNet.SewNetEngine.RevisedIteration;
using Xunit;
using static DALSARIO.SewNet.SewNetEngine.Tests.Network;

namespace DALSARIO.SewNet.SewNetEngine.Tests
{
    public class SewerRuleTests
    {
        private static void Analyse(List<Sewer> sewers, params double[] pvcSizes) =>
            new SewerAnalyser(sewers.Cast<ISewer>().ToList()) { Constraint = Constraints(sewers, pvcSizes) }
                .Analyse(SewerAnalyser.GradientInclusion.All);

        private static ErrorItem[] Errors(AnalysisState state) => Assert.IsType<ErrorState>(state).Errors.OrderBy(e => e).ToArray();
        private static WarningItem[] Warnings(AnalysisState state) => Assert.IsType<WarningState>(state).Warnings.OrderBy(w => w).ToArray();

        private static List<Sewer> TwoSewers(double pe1 = 1000, double pe2 = 1000) =>
            Chain(Manholes((0, 100.0), (50, 99.8), (100, 99.6)), pe1, pe2);

        [Fact]
        public void FixedInputsOutOfRangeStopTheDesignBeforeSizing()
        {
            // A fixed start invert 0.5 m below ground, where 1.2 m is the least manhole depth.
            var s = TwoSewers();
            s[0].StartNodeIL.Iterate = false;
            s[0].StartNodeIL.InvertLevel = 99500;
            Analyse(s);
            Assert.Equal(new[] { ErrorItem.MHDepth }, Errors(s[0].AnalysisState));
            Assert.Equal(new[] { ErrorItem.MHDepth }, Errors(s[0].StartNode.AnalysisState));
            Assert.IsType<Unanalyzed>(s[1].AnalysisState);
            Assert.Equal(0, s[1].DiameterInMM);

            // A fixed gradient of 1:30, steeper than the 1:50 allowed.
            s = TwoSewers();
            s[1].FixGradient = true;
            s[1].Gradient = 1 / 30.0;
            Analyse(s);
            Assert.Equal(new[] { ErrorItem.Gradient }, Errors(s[1].AnalysisState));
            Assert.IsType<Unanalyzed>(s[0].AnalysisState);
        }

        [Fact]
        public void FlowThatNoListedSizeCarriesIsAnError()
        {
            // 150 mm at 1:50 carries 21.5 L/s; 2000 PE peak at 22.7 L/s.
            var s = TwoSewers(2000, 0);
            Analyse(s, 150);
            Assert.Contains(ErrorItem.Capacity, Errors(s[0].AnalysisState));
            Assert.Equal(150, s[0].DiameterInMM);
            Assert.True(s[0].Capacity() < s[0].PeakFlow);
        }

        [Fact]
        public void DepthBeyondTheLimitsIsWarned()
        {
            // Ground rises 3 m over the 50 m sewer, so its end lies 4.6 m deep (4 m allowed).
            var s = Chain(Manholes((0, 100.0), (50, 103.0)), 100);
            Analyse(s);
            Assert.Equal(new[] { WarningItem.Manhole, WarningItem.SewerEndILMoreThanMax }, Warnings(s[0].AnalysisState));
            Assert.Equal(new[] { WarningItem.Manhole }, Warnings(s[0].EndNode.AnalysisState));
        }

        [Fact]
        public void DiametersDoNotShrinkDownstream()
        {
            // A free sewer below a 300 mm sewer takes 300 mm although its flow fits 150 mm.
            var s = TwoSewers(100, 100);
            s[0].FixBranchSize = true;
            s[0].DiameterInMM = 300;
            Analyse(s);
            Assert.Equal(300, s[1].DiameterInMM);
            Assert.IsType<Successful>(s[1].AnalysisState);

            // A fixed-size sewer keeps its size and is warned.
            s = TwoSewers(100, 100);
            s[0].FixBranchSize = true;
            s[0].DiameterInMM = 225;
            s[1].FixBranchSize = true;
            s[1].DiameterInMM = 150;
            Analyse(s);
            Assert.Equal(150, s[1].DiameterInMM);
            Assert.Equal(new[] { WarningItem.Diameter }, Warnings(s[1].AnalysisState));
        }

        [Fact]
        public void DesignedSewersPassTheConstraintCheckUntilALimitIsBroken()
        {
            var s = Chain(Manholes((0, 100.0), (50, 99.8), (100, 99.6), (150, 99.4)), 1000, 1000, 1000);
            var constraint = Constraints(s);
            new SewerAnalyser(s.Cast<ISewer>().ToList()) { Constraint = constraint }.Analyse(SewerAnalyser.GradientInclusion.All);

            SewerSystemDesign.IsOK(constraint, s, out var manholes, out var sewers);
            Assert.All(sewers.Values.Concat(manholes.Values), c => Assert.Equal(ConstraintCheckEnum.OK, c));

            // S1 was laid for 0.8 m/s; S3 is full at its own peak flow.
            constraint["S1"].MinVelocity = 0.9;
            s[2].PE = 1100;
            SewerSystemDesign.IsOK(constraint, s, out manholes, out sewers);
            Assert.Equal(new[] { ConstraintCheckEnum.VelocityOutOfRange, ConstraintCheckEnum.OK, ConstraintCheckEnum.PeakFlowHigherThanCapacity }, s.Select(x => sewers[x]).ToArray());
            Assert.False(s[2].FixBranchSizeBecauseOK);
        }

        [Fact]
        public void AnalysisStateKeepsTheWorstOutcome()
        {
            AnalysisState state = new Unanalyzed();
            Assert.IsType<Successful>(state.AnalysisCompleted());
            Assert.Throws<InvalidOperationException>(() => state.AnalysisCompleted().AddWarning(WarningItem.MinCover));

            state = state.AddWarning(WarningItem.MinCover).AddWarning(WarningItem.Manhole).AnalysisCompleted();
            Assert.Equal(new[] { WarningItem.Manhole, WarningItem.MinCover }, Warnings(state));

            // An error drops the warnings, and later warnings are ignored.
            state = state.AddError(ErrorItem.Velocity).AddWarning(WarningItem.Diameter).AddError(ErrorItem.Capacity).AnalysisCompleted();
            Assert.Equal(new[] { ErrorItem.Velocity, ErrorItem.Capacity }, Errors(state));
        }

        [Fact]
        public void EachVelocityEquationGivesBackTheVelocityItWasSolvedFor()
        {
            var mh = Manholes((0, 100.0), (50, 99.8));
            var halfFull = new Design(new PipeTypes()) { PartFullCircularPipeFlow = true, ProportionalDepth = 0.5 };
            var properties = new SewerPhysicalProperties
            {
                GravityConstant = 9.81, Viscosity = 1.13e-6, ManningCoefficient_NewPipe = 0.011, ManningCoefficient_OldPipe = 0.013,
                HazenWilliam_NewPipe = 140, HazenWilliam_OldPipe = 110, RoughnessCoefficient_NewPipe = 0.6, RoughnessCoefficient_OldPipe = 1.5
            };
            foreach (var (equation, design) in new[] { (VelocityEquation.Manning, SewNetDesign), (VelocityEquation.HazenWilliams, SewNetDesign),
                         (VelocityEquation.HazenWilliams, halfFull), (VelocityEquation.ColebrookWhite, SewNetDesign) })
            {
                var s = new Sewer(mh[0], mh[1], new InvertLevelIterateConfig(), new InvertLevelIterateConfig(), properties, equation, design) { DiameterInMM = 300 };

                // The gradient that gives 1 m/s in the rougher (old) pipe, the newer one running faster.
                var gradient = s.ComputeMinGradient(1.0);
                Assert.Equal(DALSARIO.Geometry.EquationSolver.SolutionCondition.Converge, gradient.Key);
                Assert.Equal(1.0, s.MinVelocity(gradient.Value), 4);
                Assert.Equal(1.0, s.OldPipeVelocity(gradient.Value), 4);
                Assert.True(s.NewPipeVelocity(gradient.Value) > 1.05);
            }

            // Half full, the hydraulic radius is that of the full pipe, and the area half of it.
            var full = Gravity(mh[0], mh[1], "F", 0);
            var half = new Sewer(mh[0], mh[1], new InvertLevelIterateConfig(), new InvertLevelIterateConfig(), full.SewerProperties, VelocityEquation.Manning, halfFull);
            full.DiameterInMM = half.DiameterInMM = 300;
            full.Gradient = half.Gradient = 0.01;
            Assert.Equal(full.MinVelocity(), half.MinVelocity(), 9);
            Assert.Equal(Math.PI * 0.3 * 0.3 / 8, half.CrossSecArea(), 9);
            Assert.Equal(full.Capacity() / 2, half.Capacity(), 9);
            Assert.Equal(ManningGradient(1.0, 0.3), full.ComputeMinGradient(1.0).Value, 12);
        }

        [Fact]
        public void ForceMainInputsAreChecked()
        {
            var mh = Manholes((0, 100.0), (50, 99.8), (250, 101.0));
            var s = Chain(mh, 1000, 0);
            s[1].PipeType = "DI";
            MakeForceMain(s[1], storageWell: false).Properties.PumpedFlow = 0.01;
            new PECalculator().Compute(new SewerSystemFactory().BuildSystems(s));
            var pipeTypes = new PipeTypes();
            pipeTypes.PipesList.Add(DuctileIron());

            // A pump fed by a gravity sewer needs a well, and 10 L/s is less than the 12.2 L/s
            // peak that reaches it.
            new SewerValidator(SewNetDesign, pipeTypes).ValidateInputs(s[1], new[] { s[0] });
            Assert.Equal(new[] { ErrorItem.StorageWell, ErrorItem.PumpedFlow }, Errors(s[1].AnalysisState));
        }

        [Fact]
        public void ForceMainsWithoutWellCarryTheWholeChainPE()
        {
            // MH1 -S1(10)-> MH2 (well) -F1(2)-> MH3 (booster, no well) -F2(3)-> MH4 -S4(0)-> MH5
            var mh = Manholes((0, 100.0), (50, 99.8), (100, 99.6), (150, 99.4), (200, 99.2));
            var s = Chain(mh, 10, 2, 3, 0);
            MakeForceMain(s[1]);
            MakeForceMain(s[2], storageWell: false);

            new PECalculator().Compute(new SewerSystemFactory().BuildSystems(s));

            Assert.Equal(new[] { 10.0, 15, 15, 0 }, s.Select(x => x.CumulativePE));
            Assert.Equal(new[] { 0.0, 13, 12, 0, 0 }, mh.Select(m => m.CumulativePE));
            // The booster's 20 L/s reaches MH4 and passes on through the gravity sewer.
            Assert.Equal(new[] { 0.0, 0, 0, 20, 20 }, mh.Select(m => m.PumpFlow));
        }

        [Fact]
        public void DesignLimitsFromTheKeyAreRefusedWithoutDongle()
        {
            var check = new ConvertConstraint(SewNetDesign);
            check.Generate();

            // The limits that the key should hand back are all zero, so no gradient or velocity
            // passes; the limits that do not go through the key are converted as usual.
            Assert.Equal(0, check.ConstraintResult.MaxGradientValue);
            Assert.Equal(0, check.ConstraintResult.MinGradientValue);
            Assert.Equal(0, check.ConstraintResult.MaxVelocity);
            Assert.Equal(0, check.ConstraintResult.MinDepth);
            Assert.Equal(4000, check.ConstraintResult.MaxDepth);
        }
    }
}
