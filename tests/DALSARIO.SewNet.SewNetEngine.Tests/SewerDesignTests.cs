using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Parameters.SewNet;
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using DALSARIO.SewNet.SewNetEngine.ForceMain;
using DALSARIO.SewNet.SewNetEngine.RevisedIteration;
using Xunit;
using static DALSARIO.SewNet.SewNetEngine.Tests.Network;

namespace DALSARIO.SewNet.SewNetEngine.Tests
{
    public class SewerDesignTests
    {
        private static SewerAnalyser Analyse(IEnumerable<Sewer> sewers, SewerValidator validator = null, params double[] pvcSizes)
        {
            var analyser = new SewerAnalyser(sewers.Cast<ISewer>().ToList()) { Constraint = Constraints(sewers, pvcSizes), Validator = validator };
            analyser.Analyse(SewerAnalyser.GradientInclusion.All);
            return analyser;
        }

        /// <summary>50 m sewers falling 0.2 m each, 1000 PE on every sewer.</summary>
        private static List<Sewer> ThreeSewerBranch() =>
            Chain(Manholes((0, 100.0), (50, 99.8), (100, 99.6), (150, 99.4)), 1000, 1000, 1000);

        [Fact]
        public void ThreeSewerBranchIsDesignedFromItsFlows()
        {
            var s = ThreeSewerBranch();

            Analyse(s);

            // S1 (12.2 L/s) fits 150 mm at the gradient for 0.8 m/s. S2 (22.7 L/s) does not fit
            // 150 mm even at 1:50 (21.5 L/s), so it takes 225 mm at 0.8 m/s. S3 (32.5 L/s) needs
            // more than 0.8 m/s in 225 mm, so its capacity sets the gradient.
            Assert.Equal(new[] { 150.0, 225, 225 }, s.Select(x => x.DiameterInMM));
            var gradients = new[] { ManningGradient(0.8, 0.15), ManningGradient(0.8, 0.225), ManningGradient(PeakFlow(3000) * 1000 / AreaMM2(225), 0.225) };
            Assert.Equal(0.0086170, gradients[0], 7);
            for (int i = 0; i < 3; i++)
                Assert.Equal(gradients[i], s[i].Gradient, 6);
            Assert.Equal(PeakFlow(3000), s[2].PeakFlow, 9);
            Assert.Equal(32.539, s[2].PeakFlow, 3);

            // The head manhole is set at the minimum depth (1.2 m); each sewer falls Length x
            // gradient and the next one starts where it ends.
            var level = 100000 - 1200.0;
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(level, s[i].StartIL, 6);
                level -= 50000 * gradients[i];
                Assert.Equal(level, s[i].EndIL, 6);
            }
            Assert.Equal(97855.65, s[2].EndIL, 2);
            Assert.Equal(new[] { 0.0, 1000, 2000, 3000 }, s.Select(x => x.StartNode.CumulativePE).Append(s[2].EndNode.CumulativePE));
            Assert.All(s, x => Assert.IsType<Successful>(x.AnalysisState));
            Assert.IsType<Successful>(s[2].EndNode.AnalysisState);
        }

        [Fact]
        public void ForceMainIsSizedForItsPumpFlow()
        {
            var mh = Manholes((0, 100.0), (200, 101.0));
            var fm = Gravity(mh[0], mh[1], "FM", 0, "DI");
            var props = MakeForceMain(fm).Properties;
            var param = new DALSARIO.Parameters.Parameter();
            var di = DuctileIron();
            param.SewNetPipeTypes.PipesList.Add(di);
            var calculator = new ForceMainCalculator(fm, props, param.SewNetDesign, di);

            // As the SewNet project sizes it: the first listed diameter that meets every limit.
            var fits = di.Diameters.Select(d => d.InnerPipeDiameter).Where(d => { fm.DiameterInMM = d; return calculator.SatisfiesParameters(param); });

            // 20 L/s through 100 mm loses 22.5 m in 200 m (Hazen-Williams, C = 100), more than the
            // 20 m head; through 200 mm it runs at 0.64 m/s, below 0.8 m/s.
            Assert.Equal(new[] { 150.0 }, fits);
            fm.DiameterInMM = 100;
            Assert.Equal(-2.532, calculator.RemainingPressureHead(0), 3);
            fm.DiameterInMM = 150;
            Assert.Equal(4 * 0.02 / (Math.PI * 0.15 * 0.15), calculator.PipeVelocity(), 9);
            var friction = 6.82 * Math.Pow(calculator.PipeVelocity() / 100, 1.85) * 200 / Math.Pow(0.15, 1.167);
            Assert.Equal(3.1316, friction, 4);
            Assert.Equal(20 - friction, calculator.RemainingPressureHead(0), 9);
            // The steepest rise the pump can take still leaves the 0.5 m minimum head at the end.
            Assert.Equal((0.5 + friction - 20) / 200, calculator.MinGradient(), 9);
            Assert.Equal(0.5, calculator.RemainingPressureHead(calculator.MinGradient()), 9);
        }

        [Fact]
        public void PumpStationWithStorageWellFeedsTheSewerDownstream()
        {
            // MH1 -S1-> MH2 (pump station) -FM (200 m, rising 1.2 m)-> MH3 -S3-> MH4
            var mh = Manholes((0, 100.0), (50, 99.8), (250, 101.0), (300, 100.8));
            var s = Chain(mh, 1000, 0, 1000);
            var fm = s[1];
            fm.PipeType = "DI";
            var type = MakeForceMain(fm);
            var pipeTypes = new PipeTypes();
            pipeTypes.PipesList.Add(DuctileIron());
            var calculator = new ForceMainCalculator(fm, type.Properties, SewNetDesign, pipeTypes.PipesList.Last());
            fm.DiameterInMM = 150;
            fm.FixBranchSize = true;
            type.Velocity = calculator.PipeVelocity();
            type.MinGradient = calculator.MinGradient();
            type.MaxGradient = calculator.MaxGradient();

            Analyse(s, new SewerValidator(SewNetDesign, pipeTypes));

            // The well (1 + 0.3 + 0.2 m deep) drops the pump start below the incoming sewer.
            Assert.Equal(s[0].EndIL - 1500, fm.StartIL, 6);
            Assert.Equal(101000 - 1200, fm.EndIL, 6);
            Assert.Equal((fm.StartIL - fm.EndIL) / 200000, fm.Gradient, 9);
            // The pumped 20 L/s reaches MH3 as pump flow instead of the 1000 PE behind it.
            Assert.Equal(20, mh[2].PumpFlow);
            Assert.Equal(0, mh[2].CumulativePE);
            Assert.Equal(PeakFlow(1000) + 20, s[2].PeakFlow, 9);
            Assert.Equal(fm.EndIL, s[2].StartIL, 6);
            Assert.Equal(ManningGradient((PeakFlow(1000) + 20) * 1000 / AreaMM2(225), 0.225), s[2].Gradient, 6);
            Assert.Equal(225, s[2].DiameterInMM);
            // Inflow 2.6 L/s fills the 1 m³ operating volume in 384 s and the pump empties it in
            // 57.5 s: 8.15 cycles an hour, inside the 6 to 15 allowed.
            Assert.Equal(8.1543, calculator.PumpingCyclePerHour().Value, 4);
            Assert.All(s, x => Assert.IsType<Successful>(x.AnalysisState));
        }

        [Fact]
        public void PopulationEquivalentAccumulatesDownstream()
        {
            // MH1 -A(300)-> MH3 <-B(200)- MH2, MH3 -C(100)-> MH4
            var mh = Manholes((0, 100.0), (0, 100.0), (50, 99.8), (100, 99.6));
            var sewers = new List<Sewer> { Gravity(mh[0], mh[2], "A", 300), Gravity(mh[1], mh[2], "B", 200), Gravity(mh[2], mh[3], "C", 100) };

            var systems = new SewerSystemFactory().BuildSystems(sewers).ToList();
            new PECalculator().Compute(systems);

            Assert.Single(systems);
            Assert.Equal(new[] { 0.0, 0, 500, 600 }, mh.Select(m => m.CumulativePE));
            var c = sewers[2];
            Assert.Equal(600, c.CumulativePE);
            Assert.Equal(600 * 225 / 86400.0, c.AverageFlow, 12);
            Assert.Equal(4.7 * Math.Pow(0.6, -0.11), c.PeakFlowFactor, 12);
            Assert.Equal(PeakFlow(600), c.PeakFlow, 12);
        }

        [Fact]
        public void SavedResultLoadsBackTheDesignedSewers()
        {
            var s = ThreeSewerBranch();
            Analyse(s);
            MakeForceMain(s[2]).Velocity = 1.5;

            var stream = new MemoryStream();
            new Result(s).Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            var loaded = new Result();
            loaded.Deserialize(new BinaryReader(stream));

            Assert.Equal(s, loaded.SewerList);
            Assert.Equal(s.Select(x => x.Mark), loaded.SewerList.Select(x => x.Mark));
            Assert.Equal(s.Select(x => x.EndIL), loaded.SewerList.Select(x => x.EndIL));
            Assert.Equal(s.Select(x => x.StartNode.CumulativePE), loaded.SewerList.Select(x => x.StartNode.CumulativePE));
            Assert.IsType<Successful>(loaded.SewerList[0].AnalysisState);
            var fm = Assert.IsType<ForceMainSewerType>(loaded.SewerList[2].SewerType);
            Assert.Equal(1.5, fm.Velocity);
            Assert.Equal(0.02, fm.Properties.PumpedFlow);
        }
    }
}
