extern alias Engine;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine::DALSARIO.LoopWin.Engine;
using Engine::DALSARIO.LoopWin.Engine.EpaNet;
using Xunit;
using Legacy = Engine::DALSARIO.LoopWin.Data;

namespace DALSARIO.LoopWin.Tests
{
    /// <summary>
    /// Round trips through the older project format, which these tests treat as the one readers of
    /// old files still go through.
    /// </summary>
    public class ProjectFileTests
    {
        [Fact]
        public void OlderProjectSavesAndLoadsItsNetworkAndPumps()
        {
            var proj = Networks.Looped();
            // The pump type and power are set here so the reload can be checked to keep them, not
            // just the plain pipe fields.
            proj.Pipes.Record[0].Category = new Legacy.Pipes.Pump { Type = Legacy.Pipes.PumpType.ConstantPower, Power = 7.5 };
            var stream = new MemoryStream();
            proj.Serialize(new BinaryWriter(stream));

            // The writer leaves the stream at its end, so it must be rewound before reading.
            stream.Position = 0;
            var loaded = new Legacy.Project();
            loaded.Deserialize(new BinaryReader(stream));

            // Nodes come back in the order they were saved: reservoir R first, then A, B, C.
            Assert.Equal(new[] { "R", "A", "B", "C" }, loaded.Nodes.Record.Select(n => n.Mark));
            Assert.Equal(proj.Nodes.Record.Select(n => (n.GroundLevel, n.WaterDemand, n.IsFixHead)), loaded.Nodes.Record.Select(n => (n.GroundLevel, n.WaterDemand, n.IsFixHead)));
            Assert.Equal(proj.Pipes.Record.Select(p => (p.Mark, p.FromNode, p.ToNode, p.Diameter)), loaded.Pipes.Record.Select(p => (p.Mark, p.FromNode, p.ToNode, p.Diameter)));
            var pump = Assert.IsType<Legacy.Pipes.Pump>(loaded.Pipes.Record[0].Category);
            Assert.Equal(7.5, pump.Power);
        }

        [Fact]
        public void OlderFileWithAPipeToAMissingNodeLoadsWithoutThatPipe()
        {
            var proj = Networks.Looped();
            // X is not a node of the network, so P5 points at a node that is missing.
            Networks.AddPipe(proj, "P5", "C", "X", 200, false);
            var stream = new MemoryStream();
            proj.Serialize(new BinaryWriter(stream));

            // Version 9 has the layout of version 10; its pipes take their invert levels from the nodes.
            var bytes = stream.ToArray();
            // The first byte is overwritten so the same bytes read as a version 9 file.
            bytes[0] = 9;
            var loaded = new Legacy.Project();
            loaded.Deserialize(new BinaryReader(new MemoryStream(bytes)));

            // Only P5 is dropped, and the other pipes keep their order.
            Assert.Equal(new[] { "P1", "P2", "P3", "P4" }, loaded.Pipes.Record.Select(p => p.Mark));
        }
    }

    public class RuleTests
    {
        /// <summary>
        /// Only the fields the flow checks read are set.
        /// </summary>
        private static Legacy.PipeOutput Pipe(string from, string to, double flow) => new() { FromNode = from, ToNode = to, FLOWls = flow };

        private static Legacy.NodeOutput Node(string mark, double flow) => new() { NodeNo = mark, Flow = flow };

        [Fact]
        public void FlowChecksFindUnconservedNodesAndNegativeFlowsAreTurned()
        {
            var pipes = new List<Legacy.PipeOutput> { Pipe("R", "A", 30), Pipe("A", "B", -10) };
            // R supplies 30 and A and B draw 20 and 10, so the node flows sum to zero (30 - 20 -
            // 10).
            var nodes = new List<Legacy.NodeOutput> { Node("R", 30), Node("A", -20), Node("B", -10) };
            Assert.True(LoopBranchComputation.IsNodeFlowTally(nodes, 1e-6));
            Assert.False(LoopBranchComputation.IsPipeSourceConserve(pipes, nodes, 1e-6));

            // Turning a negative pipe swaps its ends and its sign: A to B at -10 becomes B to A at
            // 10.
            LoopBranchComputation.ChangePipeDirection(pipes);
            Assert.Equal(("B", "A", 10.0), (pipes[1].FromNode, pipes[1].ToNode, pipes[1].FLOWls));
            Assert.True(LoopBranchComputation.IsPipeSourceConserve(pipes, new List<Legacy.NodeOutput> { Node("R", 30), Node("A", -40), Node("B", 10) }, 1e-6));
            // Without B the flows leave 10 unbalanced (30 - 20), so the tally fails.
            Assert.False(LoopBranchComputation.IsNodeFlowTally(new List<Legacy.NodeOutput> { Node("R", 30), Node("A", -20) }, 1e-6));
        }

        [Fact]
        public void VerificationNamesNetworksWithoutFixedHeadAndPipesWithoutCoefficient()
        {
            Assert.Equal(string.Empty, Legacy.Verification.Verify(Networks.Looped()));

            var proj = Networks.Looped();
            proj.Nodes.Record[0].isFixHead = false;
            // A pipe type with a zero Hazen-Williams coefficient has to be reported by name,
            // together with the missing fixed head.
            proj.Parameter.LoopWinPipeTypes.PipesList.Single(t => t.Type == "UPVC").HWC = 0;
            string errors = Legacy.Verification.Verify(proj);
            Assert.Contains("at least one fix head node", errors);
            Assert.Contains("must have HWC value greater than 0", errors);
        }

        [Fact]
        public void SolverInputErrorsComeBackAsReadableMessages()
        {
            var proj = Networks.Looped();
            proj.Pipes.Record[0].Category = new Legacy.Pipes.Valve { Type = Legacy.Pipes.ValveType.PressureReducing, Pressure = 20 };
            var peak = new PeakFlowComputation(proj.Pipes.Record, proj.Nodes.Record, Networks.Factors(proj, 1), Networks.Params(proj));

            // The solver refuses this input, and its error code and text are passed through
            // unchanged.
            var error = Assert.Throws<EpaNetException>(() => peak.Compute());
            Assert.Equal(200, error.ErrorCode);
            Assert.Contains("can not be connected to a tank or reservoir.", error.Message);
        }

        [Fact]
        public void UnsolvableNetworkReportsTheSolverError()
        {
            // A closed sluice valve cuts the loop off from the reservoir.
            var proj = Networks.Looped();
            proj.Pipes.Record[0].Category = new Legacy.Pipes.Valve { Type = Legacy.Pipes.ValveType.Sluice, IsClosed = true };
            var peak = new PeakFlowComputation(proj.Pipes.Record, proj.Nodes.Record, Networks.Factors(proj, 1), Networks.Params(proj));

            var error = Assert.Throws<EpaNetException>(() => peak.Compute());
            // The solver's own code comes back rather than a generic failure.
            Assert.Equal(110, error.ErrorCode);
        }
    }

    public class DataTests
    {
        [Fact]
        public void AnalysisSettingsReachTheOlderModel()
        {
            // Each value set here is read back from the older model after the conversion.
            var settings = new Data.Parameters.Analysis { HeadlossFormula = Data.Parameters.HeadlossFormula.DarcyWeisbach, MaxUnbalance = 1e-5 };
            settings.PeakFlow.Factor = 3;
            var legacy = new DALSARIO.Parameters.LoopWin.Analysis();

            Data.Compatibility.ParametersConverter.Convert(settings, legacy);

            Assert.Equal(DALSARIO.Parameters.LoopWin.HeadlossFormula.DarcyWeisbach, legacy.HeadlossFormula);
            // The nested PeakFlow.Factor ends up in the flat PeakFlowFactor.
            Assert.Equal(3, legacy.PeakFlowFactor);
            Assert.Equal(1e-5, legacy.MaxUnbalance);
        }
    }
}
