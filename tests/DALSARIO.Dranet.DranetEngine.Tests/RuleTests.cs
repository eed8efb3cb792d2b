using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Dranet.DranetEngine.DesignParameters;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Dranet.DranetEngine.GenDimensionTable;
using DALSARIO.Dranet.DranetEngine.IterationRules2;
using Xunit;
using static DALSARIO.Dranet.DranetEngine.Tests.Network;
using Params = DALSARIO.Parameters.DraNet;

namespace DALSARIO.Dranet.DranetEngine.Tests
{
    /// <summary>
    /// Iteration rules and the tables and parameters they step through.
    /// </summary>
    public class RuleTests
    {
        // 50 m box drain carrying 1.0 ha, 0.277778 m3/s; levels fixed 700 mm down when asked.
        private static Box Drain(bool fixedLevels = false)
        {
            var drain = Box("AB", End(Sump("A", 0, 100000), 99300, !fixedLevels), End(Sump("B", 50000, 99750), 99050, !fixedLevels), 1.0);
            drain.CulmulativeCA = 1.0;
            return drain;
        }

        private static List<BoxVarDim> Table() =>
            new BoxDimTable(new[] { 600.0, 300, 750, 450 }.Select(s => new Params.Drain.BoxDrainDimension(s, s)).ToList(), 50)
                .GenerateTable().Cast<BoxVarDim>().ToList();

        [Fact]
        public void SizeRulesStartAtTheSmallestRowThatCarriesTheFlowAndStepUp()
        {
            var table = Table();
            Assert.Equal(new[] { 300.0, 450, 600, 750 }, table.Select(d => d.W));
            var drain = Drain();
            var rules = new BoxDrainRules(table, new DrainRuleParams(false, 3.0, 0.6));

            rules.Initialize(drain, true);

            // At the steepest gradient, 1 in 50, 300 x 300 carries 0.168 m3/s and 450 x 450
            // 0.18 x 0.274731 x 0.141421 / 0.013 = 0.538 m3/s; 450 at 1 in 200 runs 1.49 m/s,
            // inside 0.6 to 3.0.
            Assert.Equal((1, 4), (rules.AdmissibleIndexes.Min, rules.AdmissibleIndexes.Max));
            Assert.Equal((450.0, 450.0), (drain.W, drain.H));
            rules.Iterate(drain);
            Assert.Equal(600, drain.W);
            Assert.True(rules.CanContinue(drain));
            rules.Iterate(drain);
            Assert.Equal(750, drain.H);
            Assert.False(rules.CanContinue(drain));
            Assert.Equal(3, rules.GetIndex(drain));
            Assert.False(rules.Update(drain, 0));
            Assert.Equal(750, drain.W);
        }

        [Fact]
        public void SizeRulesKeepToTheDepthTheWallsAndTheVelocityLimits()
        {
            // Both levels fixed 700 mm down: the 750 box no longer fits.
            var fixedRules = new BoxDrainRules(Table(), new DrainRuleParams(false, 3.0, 0.6));
            fixedRules.Initialize(Drain(fixedLevels: true), true);
            Assert.Equal((1, 3), (fixedRules.AdmissibleIndexes.Min, fixedRules.AdmissibleIndexes.Max));
            // Walls counted in the area: any row may do, so the range starts at the smallest.
            var wallRules = new BoxDrainRules(Table(), new DrainRuleParams(true, 3.0, 0.6));
            wallRules.Initialize(Drain(), true);
            Assert.Equal(0, wallRules.CurrIndex);
            // At most 1.4 m/s at 1 in 200: every box that carries the flow runs faster (450 at
            // 1.49 m/s), so only the largest row is offered.
            var drain = Drain();
            var slowRules = new BoxDrainRules(Table(), new DrainRuleParams(false, 1.4, 0.6));
            slowRules.Initialize(drain, true);
            Assert.Equal((3, 4), (slowRules.AdmissibleIndexes.Min, slowRules.AdmissibleIndexes.Max));
            Assert.Equal(750, drain.W);
            Assert.False(slowRules.CanContinue(drain));
        }

        [Fact]
        public void TablesAreDerivedFromTheCatalogueAndSortedByArea()
        {
            // Pipes no larger than the freeboard have no wet section and are dropped.
            var pipes = new PipeCulvertDimTable(new[] { 900.0, 80, 600 }.Select(d => new Params.Drain.PipeCulvertDrainDimension(d)).ToList(), 100).GenerateTable();
            Assert.Equal(new[] { 600.0, 900 }, pipes.Cast<PipeCulvertVarDim>().Select(p => p.Phi));
            // Half rounds: W1 = 1.5 x W2, wall MaxH1 = 0.5 x W1, invert depth W2 / 2.
            var halfRound = (HalfRoundVarDim)new HalfRoundDimTable(50, 0.5, 1.5, new List<Params.Drain.HalfRoundDrainDimension> { new Params.Drain.HalfRoundDrainDimension(400) }).GenerateTable().Single();
            Assert.Equal((600.0, 300.0, 200.0, 250.0), (halfRound.W1, halfRound.MaxH1, halfRound.H2, halfRound.MinH));
            // Dry-weather-flow U drain, chord 400 and rise 50: radius 425 and half angle asin(400 / 850);
            // the invert adds the segment under the chord, and its arc 2 x 425 x half replaces the chord.
            var dwf = (UDrainDWFVarDim)new UDrainDWFDimTable(new List<Params.Drain.UDrainDWFDimension> { new Params.Drain.UDrainDWFDimension(600, 600, 0, 400, 50) }, 50).GenerateTable().Single();
            var half = Math.Asin(400 / 850.0);
            Assert.Equal(550 * 600 + 425 * 425 * half - 400 * 375 / 2.0, dwf.Area(), 6);
            Assert.Equal(2 * 550 + 600 - 400 + 2 * 425 * half, dwf.Perimeter(), 6);
        }

        [Fact]
        public void GradientStepsSteepenEachSizeBeforeTheSizeMovesOn()
        {
            var drain = Drain();
            var fixedDrain = Box("BC", End(Sump("B", 50000, 99750)), End(Sump("C", 100000, 99500)), 0.5);
            fixedDrain.FixGradient = true;
            fixedDrain.Gradient = 0.01;
            var drains = new List<Drain> { drain, fixedDrain };
            var gradients = new DranetGradientParameter(drains) { MinInverse = 200, MaxInverse = 100, SizeInverse = 50 };
            var sizes = new DrainSizeIterationParameter2(new List<Drain> { drain }, Types(), new DrainRuleParams(false, 3.0, 0.6), true);
            var both = new DranetGradientDrainParameter(sizes, gradients);

            both.Initialization(true);

            Assert.Equal((450.0, 1 / 200.0, 0.01), (drain.W, drain.Gradient, fixedDrain.Gradient));
            both.AdjustDesignParameter();
            Assert.Equal((450.0, 1 / 150.0), (drain.W, drain.Gradient));
            both.AdjustDesignParameter();
            Assert.Equal(1 / 100.0, drain.Gradient, 12);
            // 1 in 100 is the flattest limit here: the size moves on and the gradient starts over.
            Assert.False(gradients.CanContinue());
            both.AdjustDesignParameter();
            Assert.Equal((600.0, 1 / 200.0, 0.01), (drain.W, drain.Gradient, fixedDrain.Gradient));
            // With the project parameters each drain type starts from its own minimum gradient.
            var project = new DALSARIO.Parameters.Parameter();
            project.DraNetDrainTypes.Box.MinGradient = 250;
            new DranetGradientParameter(drains) { Param = project }.Initialization(true);
            Assert.Equal(1 / 250.0, drain.Gradient, 12);
        }

        [Fact]
        public void CascadingIsChosenByOptionAndGroundAndStepsCoverTheRemainingFall()
        {
            Sump a = Sump("A", 0, 100000), b = Sump("B", 50000, 97000);
            var steep = Box("AB", End(a), End(b), 0.5);
            var culvert = new PipeCulvert(End(a), End(b), new Params.Drain.PipeCulvertDrain(), Rain(0.5), "", 1, 300, 0) { Mark = "AB" };
            CascadingDrainDesign.DrainType TypeOf(Drain drain, CascadingOptionEnum option, double maxGround) =>
                CascadingDrainDesign.FindDrainType(new Dictionary<string, DrainDesignConstraint> { { "AB", new DrainDesignConstraint { CascadingDrainApply = option, MaxGroundLevelGradient = maxGround } } }, drain);
            // Ground falls 3000 in 50000 = 0.06.
            Assert.Equal(CascadingDrainDesign.DrainType.Cascading, TypeOf(steep, CascadingOptionEnum.Auto, 0.05));
            Assert.Equal(CascadingDrainDesign.DrainType.Normal, TypeOf(steep, CascadingOptionEnum.Auto, 0.07));
            Assert.Equal(CascadingDrainDesign.DrainType.Cascading, TypeOf(steep, CascadingOptionEnum.AlwaysApply, 1));
            Assert.Equal(CascadingDrainDesign.DrainType.Normal, TypeOf(steep, CascadingOptionEnum.AlwaysDont, 0));
            Assert.Equal(CascadingDrainDesign.DrainType.Normal, TypeOf(culvert, CascadingOptionEnum.AlwaysApply, 0));

            // 3000 to fall over 60 m at 1 in 100 (600 by slope): ceil(2400 / 500) = 5 steps of 12 m.
            var steps = new CascadingDrain(500, 60000, 0.01, 99000, 96000);
            steps.Compute();
            Assert.Equal((5, 12000.0), (steps.StepNumber, steps.StepLength));
            Assert.Equal(99000 - 5 * 620, steps.LastIL());
            Assert.Equal(99000 - 2 * 620 - 60, steps.CurrILLength(30000), 9);
            // Never below the lowest allowed level, and no steps where the slope alone will do.
            Assert.Equal(96000, steps.CurrILLength(60000));
            var noSteps = new CascadingDrain(500, 60000, 0.01, 99000, 98800);
            noSteps.Compute();
            Assert.Equal(0, noSteps.StepNumber);
            Assert.Equal(98400, noSteps.LastIL(), 9);
        }

        [Fact]
        public void EqualDrainsAreGroupedAndGroupsOrderedByTypeAndSize()
        {
            Sump a = Sump("A", 0, 100000), b = Sump("B", 50000, 99750);
            var pipe = new PipeCulvert(End(a), End(b), new Params.Drain.PipeCulvertDrain(), Rain(0), "", 1, 300, 0) { InnerDiameter = 300 };
            Drain small = Box("1", End(a), End(b), 0, 300), large1 = Box("2", End(a), End(b), 0, 450), large2 = Box("3", End(a), End(b), 0, 450);

            var groups = new DrainGrouping(pipe, large1, small, large2).GenerateGroup();

            Assert.Equal(new[] { "1", "2,3", "" }, groups.Select(g => string.Join(",", g.Select(d => d.Mark))));
        }
    }
}
