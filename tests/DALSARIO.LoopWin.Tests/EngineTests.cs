extern alias Engine;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using DALSARIO.GraphAlgorithm;
using Engine::DALSARIO.LoopWin.Engine;
using Engine::DALSARIO.LoopWin.Engine.BasicCal;
using Engine::DALSARIO.LoopWin.Engine.ConnectionAnalysis;
using Xunit;
using Legacy = Engine::DALSARIO.LoopWin.Data;

namespace DALSARIO.LoopWin.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// The loop A(1)-B(2)-C(3) fed from R(0) through A, as the engine's connection analysis
        /// and Hardy Cross see it (flows in l/s, lengths in m, diameters in m).
        /// </summary>
        private static Dictionary<(int, int), double> HardyCrossLoop(out bool converged)
        {
            // (0, 1) is the feed from R, and (3, 1) closes the loop A-B-C.
            var edges = Networks.Edges((0, 1), (1, 2), (2, 3), (3, 1));
            // Negative sources are draw-offs: 5 + 10 + 15 = 30 l/s in total.
            var demands = new List<VertexSource> { new(new Vertex(1), -5), new(new Vertex(2), -10), new(new Vertex(3), -15) };
            var groups = new TypeGroups(edges, demands, new List<Vertex> { new Vertex(0) });
            groups.ComputeGroup();
            var loop = groups.PipeConnection.OfType<LoopConnection>().Single();
            var initial = loop.ComputeInitialFlow(0.01);

            // 707.1068 = 500·√2. Each size is stored under one orientation of its pipe.
            var size = new Dictionary<(int, int), (double L, double D)> { [(1, 2)] = (500, 0.2), [(2, 3)] = (707.1068, 0.2), [(3, 1)] = (500, 0.2) };
            var loops = loop.CycleGroup.CommonCycles.Select(cycle => new Loop(cycle.EdgeList.Select(edge =>
            {
                // A cycle may list an edge in either direction, so the size is looked up under
                // both orders.
                var key = size.ContainsKey((edge.StartNode.Index, edge.EndNode.Index)) ? (edge.StartNode.Index, edge.EndNode.Index) : (edge.EndNode.Index, edge.StartNode.Index);
                // 120 is the Hazen-Williams C, the same value passed to hf below.
                return new PipeLine(new LineNodes(edge.StartNode.Index, edge.EndNode.Index), initial.GetDirectionalSource(edge), size[key].D, size[key].L, 120);
            }).ToList())).ToList();
            converged = new HardyCross(loops).Solve(1e-6);
            // Keyed by the direction in which the loop lists each pipe; CorrectQ is signed
            // relative to that direction.
            return loops.SelectMany(l => l.Lines).ToDictionary(l => (l.Nodes.Node1, l.Nodes.Node2), l => l.CorrectQ);
        }

        /// <summary>
        /// A flow read against a pipe's listed direction comes back negated. A pair listed neither
        /// way throws KeyNotFoundException.
        /// </summary>
        private static double Flow(Dictionary<(int, int), double> flows, int from, int to) =>
            flows.TryGetValue((from, to), out double q) ? q : -flows[(to, from)];

        [Fact]
        public void HardyCrossBalancesTheLoopWithFlowsConserved()
        {
            var flows = HardyCrossLoop(out bool converged);

            Assert.True(converged);
            // 30 l/s arrive at A; each node passes on all but its own draw-off.
            Assert.Equal(30 - 5, Flow(flows, 1, 2) + Flow(flows, 1, 3), 6);
            // Into B: A→B plus C→B equals B's draw-off of 10.
            Assert.Equal(10, Flow(flows, 1, 2) + Flow(flows, 3, 2), 6);
            // At C: the inflow from A less the outflow to B equals C's 15.
            Assert.Equal(15, Flow(flows, 1, 3) - Flow(flows, 3, 2), 6);
            // Hazen-Williams, hf = 10.7 L (Q/C)^1.85 D^-4.87: 500 m of 200 mm pipe, C 120,
            // carrying 10 l/s: 10.7 * 500 * 0.0100813 * 2535.035 = 136726.4 (in the l/s units used here).
            Assert.Equal(136726.4, HazenWilliam.hf(10, 120, 500, 0.2), 1);
            // Balanced: the head losses round the loop cancel.
            double Loss(int a, int b, double length) => Math.Sign(Flow(flows, a, b)) * HazenWilliam.hf(Math.Abs(Flow(flows, a, b)), 120, length, 0.2);
            double loop = Loss(1, 2, 500) + Loss(2, 3, 707.1068) + Loss(3, 1, 500);
            // The tolerance is 0.1% of one pipe's loss at 10 l/s, about 136.7.
            Assert.True(Math.Abs(loop) < 1e-3 * HazenWilliam.hf(10, 120, 500, 0.2), $"unbalanced by {loop}");
        }

        [Fact]
        public void EpanetPathGivesTheHardyCrossFlows()
        {
            var proj = Networks.Looped();
            var peak = new PeakFlowComputation(proj.Pipes.Record, proj.Nodes.Record, Networks.Factors(proj, 1), Networks.Params(proj));
            peak.Compute();

            var hardyCross = HardyCrossLoop(out _);
            var result = peak.BranchResult.ToDictionary(p => p.PipeNo);
            Assert.Equal(ComputedStatus.Success, peak.Status);
            // P1 from R carries the whole 30 l/s demand.
            Assert.Equal(30, result["P1"].FLOWls, 2);
            // The index in this array gives the node numbers used in HardyCrossLoop: R = 0, A = 1,
            // B = 2, C = 3.
            string[] marks = { "R", "A", "B", "C" };
            foreach (var (mark, from, to) in new[] { ("P2", 1, 2), ("P3", 2, 3), ("P4", 3, 1) })
            {
                var pipe = result[mark];
                double expected = Flow(hardyCross, Array.IndexOf(marks, pipe.FromNode), Array.IndexOf(marks, pipe.ToNode));
                Assert.Equal(expected, pipe.FLOWls, 1);
            }
            foreach (var (node, demand) in new[] { ("A", 5.0), ("B", 10.0), ("C", 15.0) })
                Assert.Equal(demand, Networks.Inflow(peak.BranchResult, node), 3);
            // The loop found by the connection analysis lists the three loop pipes.
            Assert.Equal(new[] { "P2", "P3", "P4" }, peak.LoopList.Single().OrderBy(m => m));
        }

        [Fact]
        public void EpanetPathSolvesUnderACommaDecimalLocale()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var proj = Networks.Looped();
                var peak = new PeakFlowComputation(proj.Pipes.Record, proj.Nodes.Record, Networks.Factors(proj, 1), Networks.Params(proj));
                // The solver reads the 707.1 m pipe length and the accuracy only with a decimal point.
                peak.Compute();

                Assert.Equal(ComputedStatus.Success, peak.Status);
                Assert.Equal(30, peak.BranchResult.Single(p => p.PipeNo == "P1").FLOWls, 2);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}

namespace DALSARIO.LoopWin.Tests
{
    public class DesignTests
    {
        private static readonly List<double> Candidates = new() { 50, 80, 100, 150, 200, 300 };

        [Fact]
        public void PipesAreSizedForPeakAndFireFlow()
        {
            var proj = Networks.Looped(loopDiameter: 0, iterate: true, hydrantAtB: true);
            proj.Parameter.LoopWinAnalysis.MaximumResidualPressure = 60;
            var flows = Networks.FlowInfos(proj, 2.5, 1, 22.7);

            var design = PipeSizeDesign.AnalysisCall(proj, flows, new List<double>(Candidates)).Single();

            Assert.Equal(PipeDesignEnum.Success, design.DesignStatus);
            Assert.Equal(2, design.InvididualDesignResult.Count);
            double chosen = proj.Pipes.Record.Single(p => p.Mark == "P2").Diameter;
            // All iterated pipes end up with the same candidate size.
            Assert.All(proj.Pipes.Record.Where(p => p.Iterate), p => Assert.Equal(chosen, p.Diameter));
            Assert.All(design.InvididualDesignResult.Keys.SelectMany(c => c.NodeResult).Where(n => !n.FixHead),
                n => Assert.True(n.GetResiduePressure(new Legacy.NodeOutput.GLResiduePressureCalculator()) >= 7.5));

            // One size smaller fails the fire-flow pressure at some node.
            double smaller = Candidates[Candidates.IndexOf(chosen) - 1];
            proj.Pipes.Record.Where(p => p.Iterate).ToList().ForEach(p => p.SetDiameter(smaller));
            // A fresh computation is needed to pick up the smaller diameters.
            var fire = new FireFlowComputation(proj.Pipes.Record, proj.Nodes.Record, Networks.Factors(proj, 1),
                Networks.Factors(proj, 22.7), Networks.Params(proj));
            fire.Compute();
            var method = fire.ResiduePressureCalculator(proj.Parameter);
            Assert.Contains(fire.NodeResult, n => !n.FixHead && n.GetResiduePressure(method) < fire.MinResiduePressure(proj.Parameter));
        }

        [Fact]
        public void CriticalNodeIsTheLowestPressureUnderFireFlowAnywhere()
        {
            var proj = Networks.Looped();
            proj.Parameter.LoopWinAnalysis.CriticalNodeIdentification = true;
            var flows = Networks.FlowInfos(proj, 1, 1, 22.7);

            PipeSizeDesign.AnalysisCall(proj, flows, new List<double>(Candidates), out var lowest);

            var critical = lowest.Single();
            // Trying each node as the hydrant: the lowest pressure seen anywhere.
            var method = new Legacy.NodeOutput.GLResiduePressureCalculator();
            double expected = double.MaxValue;
            // Fixed-head nodes never take the hydrant.
            foreach (var hydrant in proj.Nodes.Record.Where(n => !n.IsFixHead))
            {
                // Exactly one hydrant per run; all the others are cleared.
                proj.Nodes.Record.ForEach(n => n.hydrant = n == hydrant);
                var fire = new FireFlowComputation(proj.Pipes.Record, proj.Nodes.Record, Networks.Factors(proj, 1),
                    Networks.Factors(proj, 22.7), Networks.Params(proj));
                fire.Compute();
                expected = Math.Min(expected, fire.NodeResult.Where(n => !n.FixHead).Min(n => n.GetResiduePressure(method)));
            }
            Assert.Equal(expected, critical.Value, 6);
            Assert.Equal("B", critical.Key);
        }
    }

    public class ConnectionAnalysisTests
    {
        [Fact]
        public void LoopsSharingAPipeFormOneGroupAndBranchesCarryTheirDownstreamDemand()
        {
            // R(0)-1; loops 1-2-3 and 2-4-3 share pipe 2-3; branch 4-5.
            var edges = Networks.Edges((0, 1), (1, 2), (2, 3), (3, 1), (2, 4), (4, 3), (4, 5));
            // Node i draws off i, so nodes 1 to 5 draw 15 in total.
            var demands = Enumerable.Range(1, 5).Select(i => new VertexSource(new Vertex(i), -i)).ToList();
            var groups = new TypeGroups(edges, demands, new List<Vertex> { new Vertex(0) });
            groups.ComputeGroup();

            var loop = groups.PipeConnection.OfType<LoopConnection>().Single();
            Assert.Equal(2, loop.CycleGroup.CommonCycles.Count);
            // 1-2, 2-3, 3-1, 2-4 and 4-3: the shared pipe 2-3 is counted once.
            Assert.Equal(5, loop.GetDistinctEdges().Count);
            var branches = groups.PipeConnection.OfType<BranchConnection>().Select(b => b.Branch).ToList();
            // The feed 0-1 and the spur 4-5.
            Assert.Equal(2, branches.Count);
            Assert.Contains(new Edge(4, 5), branches);
            // The branch to 5 takes node 5's demand from the loop at node 4; the loop takes the
            // demand of nodes 2 to 5 (2 + 3 + 4 + 5) through node 1, which keeps its own 1.
            var toFive = groups.PipeConnection.OfType<BranchConnection>().Single(b => b.Branch == new Edge(4, 5));
            Assert.Equal(-5, toFive.IntSources.Single(s => s.Vertex == new Vertex(4)).SourceValue.Value, 9);
            Assert.Equal(14, Math.Abs(loop.IntSources.Single(s => s.Vertex == new Vertex(1)).SourceValue.Value), 9);
        }

        [Fact]
        public void HardyCrossRejectsALoopThatIsNotContinuous()
        {
            // The two lines share no node, so they cannot form a closed loop.
            var lines = new List<PipeLine>
            {
                new(new LineNodes(1, 2), 1, 0.2, 100, 120),
                new(new LineNodes(3, 4), 1, 0.2, 100, 120)
            };
            Assert.Throws<HardyCrossException>(() => new HardyCross(new List<Loop> { new Loop(lines) }));
        }
    }
}
