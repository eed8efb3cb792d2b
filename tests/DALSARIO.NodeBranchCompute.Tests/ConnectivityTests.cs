using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Boost;
using DALSARIO.NodeBranchCompute.Data;
using Xunit;

namespace DALSARIO.NodeBranchCompute.Tests
{
    /// <summary>
    /// Network topology: connected components (through the native Boost Graph library), chains
    /// between junctions and their ranking, and closed node paths.
    /// </summary>
    public class ConnectivityTests
    {
        private static Pipe P(string start, string end, Dictionary<string, Manhole> nodes) =>
            new Pipe(start + end, Node(start, nodes), Node(end, nodes), 50, 0.3);

        private static Manhole Node(string mark, Dictionary<string, Manhole> nodes)
        {
            if (!nodes.TryGetValue(mark, out var node)) nodes[mark] = node = new Manhole(mark, 10);
            return node;
        }

        [Fact]
        public void TwoSeparateNetworksGroupIntoTwoComponents()
        {
            var nodes = new Dictionary<string, Manhole>();
            // The pipes of the two networks come interleaved; the second network is a Y.
            var pipes = new List<Pipe> { P("A", "B", nodes), P("X", "Z", nodes), P("B", "C", nodes), P("Y", "Z", nodes), P("Z", "W", nodes) };

            var groups = Adaptors<Manhole, Pipe>.GroupEdges(pipes);

            Assert.Equal(2, groups.Count);
            Assert.Contains(groups, g => g.Select(p => p.Mark).SequenceEqual(new[] { "AB", "BC" }));
            Assert.Contains(groups, g => g.Select(p => p.Mark).SequenceEqual(new[] { "XZ", "YZ", "ZW" }));
            Assert.Empty(Adaptors<Manhole, Pipe>.GroupEdges(new List<Pipe>()));
        }

        [Fact]
        public void SuperBranchesRunBetweenJunctionsAndRankFromTheOutletUpstream()
        {
            var nodes = new Dictionary<string, Manhole>();
            // A and B join at C; C-D-E is one chain to the outlet E.
            var worker = new SuperBranchWorker<Manhole, Pipe>(P("D", "E", nodes), P("A", "C", nodes), P("C", "D", nodes), P("B", "C", nodes));
            worker.ComputeConnection();

            var chains = worker.SuperBranches.Select(sb => string.Join(",", sb.InternalBranches.Select(p => p.Mark))).ToList();
            Assert.Equal(new[] { "AC", "CD,DE", "BC" }.OrderBy(c => c), chains.OrderBy(c => c));
            Assert.Equal("E", Assert.Single(worker.LastNodes).Mark);
            // Deepest rank first: the heads A and B, then the junction C, then the outlet E.
            Assert.Equal(new[] { "A B", "C", "E" }, worker.RankingOrder.Values.Select(r => string.Join(" ", r.Select(n => n.Mark).OrderBy(m => m))));
            Assert.Equal("CD,DE", string.Join(",", worker.NodeWithBranch[nodes["C"]].InternalBranches.Select(p => p.Mark)));

            // A super branch knows only its two ends.
            var tail = worker.SuperBranches.Single(sb => sb.InternalBranches.Count == 2);
            Assert.Same(nodes["C"], tail.GetNextNode(nodes["E"]));
            Assert.Throws<Exception>(() => tail.GetNextNode(nodes["D"]));
        }

        [Fact]
        public void CycleCleaningDropsABackAndForthSpur()
        {
            var nodes = new Dictionary<string, Manhole>();
            // A-B-X-B-C-A walks out to X and back: the cleaned loop is A-B-C.
            var cleaning = new CycleCleaning<Manhole>(new[] { "A", "B", "X", "B", "C", "A" }.Select(m => Node(m, nodes)).ToList());
            cleaning.Clean();

            Assert.Equal(new[] { "A", "B", "C" }, cleaning.CleanVertexList.Select(n => n.Mark));
        }

        [Fact]
        public void CycleCleaningDropsASpurLongerThanTheLoop()
        {
            var nodes = new Dictionary<string, Manhole>();
            // The path starts and ends on a six-step spur X6-...-X1 to the loop A-B-C.
            var path = new[] { "X6", "X5", "X4", "X3", "X2", "X1", "A", "B", "C", "A", "X1", "X2", "X3", "X4", "X5" };
            var cleaning = new CycleCleaning<Manhole>(path.Select(m => Node(m, nodes)).ToList());
            cleaning.Clean();

            Assert.Equal(new[] { "A", "B", "C" }, cleaning.CleanVertexList.Select(n => n.Mark));
        }
    }
}
