using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.GraphAlgorithm.CycleCombine;
using Xunit;

namespace DALSARIO.GraphAlgorithm.Tests
{
    /// <summary>
    /// Graph jobs on a small graph with two loops: the square 0-1-2-3 and the triangle 1-4-2,
    /// which share the edge 1-2.
    /// </summary>
    public class GraphAlgorithmTests
    {
        /// <summary>
        /// A new graph is built for every call so that no test sees another test's changes.
        /// </summary>
        private static Graph TwoLoops() =>
            new Graph(new Edge(0, 1), new Edge(1, 2), new Edge(2, 3), new Edge(3, 0), new Edge(1, 4), new Edge(4, 2));

        [Fact]
        public void CycleBasesOfAGraphWithTwoLoopsAreTheTwoLoops()
        {
            var algorithm = new CycleAlgorithm(TwoLoops());

            algorithm.FindAllCycleBases();

            Assert.Equal(2, algorithm.CycleBases.Count);
            Assert.Contains(new Cycle(0, 1, 2, 3), algorithm.CycleBases);
            Assert.Contains(new Cycle(1, 4, 2), algorithm.CycleBases);
            // Edge 2-1 finds the entry for 1-2, because edges match in either direction. The
            // shared edge lies in both loops, and edge 0-3 lies only in the square.
            Assert.Equal(2, algorithm.EdgeCyclesDict[new Edge(2, 1)].Count);
            Assert.Single(algorithm.EdgeCyclesDict[new Edge(0, 3)]);
        }

        [Fact]
        public void SpanningTreeTakesTheBusiestVerticesFirstAndLeavesOneEdgePerLoop()
        {
            var algorithm = new CycleAlgorithm(TwoLoops());

            // Vertices 1 and 2 have three edges each. Five vertices need 4 tree edges, which
            // leaves 6 − 4 = 2 edges outside the tree, one closing each loop.
            Assert.Equal(new[] { new Edge(0, 1), new Edge(1, 2), new Edge(1, 4), new Edge(2, 3) }, algorithm.GetSpanningTree());
            Assert.Equal(new[] { new Edge(3, 0), new Edge(4, 2) }, algorithm.GetNonSpanningEdge());
        }

        [Fact]
        public void BreadthFirstSearchFindsTheShortestPathsThroughEachEdgeAtTheEnds()
        {
            var paths = BFS.BreadthFirstSearch(TwoLoops().Edges, new Vertex(0), new Vertex(2));

            Assert.Contains(new Cycle(0, 1, 2), paths);
            Assert.Contains(new Cycle(0, 3, 2), paths);
            // Paths that must, or must not, use a given edge, as edges from the start.
            Assert.Equal(new[] { new Edge(0, 1), new Edge(1, 2) }, new BFS().FindPathMustVisited(TwoLoops().Edges, new Edge(0, 1), new Edge(0, 2)));
            Assert.Equal(new[] { new Edge(0, 3), new Edge(3, 2) }, new BFS().FindPathMustNotVisit(TwoLoops().Edges, new Edge(0, 1), new Edge(0, 2)));
        }

        [Fact]
        public void PathSearchGoesOnWhenABranchReachesTheEndOnTheWrongTerms()
        {
            // From 1 the edge 1-2 reaches the end first; the path through 4 is the one asked for.
            Assert.Equal(new[] { new Edge(0, 1), new Edge(1, 4), new Edge(4, 2) }, new BFS().FindPathMustVisited(TwoLoops().Edges, new Edge(4, 2), new Edge(0, 2)));
            Assert.Equal(new[] { new Edge(0, 1), new Edge(1, 4), new Edge(4, 2) }, new BFS().FindPathMustNotVisit(TwoLoops().Edges, new Edge(1, 2), new Edge(0, 2)));
        }

        [Fact]
        public void PlanarFacesOfTheGraphComeFromTheNativeLibrary()
        {
            var grouped = new GroupedBranchWithLoop<Vertex, Edge, Cycle>(TwoLoops().Edges);

            var faces = grouped.FindGroupedBranch();

            // The two loops and the outer face round both.
            Assert.Equal(3, faces.Count);
            Assert.Contains(new Cycle(0, 1, 2, 3), faces);
            Assert.Contains(new Cycle(1, 4, 2), faces);
            Assert.Contains(new Cycle(0, 1, 4, 2, 3), faces);
            // CurrDictionary maps the vertex name "4" to index 4. TestInterop must return a
            // positive value from the native call.
            Assert.Equal(4, grouped.CurrDictionary.GetByFirst("4"));
            Assert.True(new CycleMorphingBoost().TestInterop() > 0);
        }

        [Fact]
        public void CyclesSharingAnEdgeFormOneGroup()
        {
            // The square and the triangle share edge 1-2 and form the first group. 7-8-9 shares
            // nothing and stands alone.
            var groups = new CycleGroupAlgorithm(new List<Cycle> { new Cycle(0, 1, 2, 3), new Cycle(7, 8, 9), new Cycle(1, 4, 2) }).ComputeGroup();

            Assert.Equal(2, groups.Count);
            Assert.Equal(new CycleGroup(new Cycle(0, 1, 2, 3), new Cycle(1, 4, 2)), groups[0]);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, groups[0].GetDistinctVertex().Select(v => v.Index).OrderBy(i => i));
            // Edge 9-7 is the closing edge 7-9 given in reverse.
            Assert.True(groups[1].ContainTheEdge(new Edge(9, 7)));
        }

        [Fact]
        public void XorOfTwoLoopsSharingAnEdgeIsTheirOuterLoop()
        {
            var outer = Cycle.XOROperation(new Cycle(0, 1, 2, 3), new Cycle(1, 4, 2));

            Assert.Equal(new Cycle(0, 1, 4, 2, 3), outer.Single());
            Assert.Equal(new[] { new Edge(1, 2) }, Cycle.CommonEdges(new Cycle(0, 1, 2, 3), new Cycle(1, 4, 2)));
        }

        [Fact]
        public void CyclesAndEdgesAreEqualWhateverTheirStartAndDirection()
        {
            Assert.Equal(new Cycle(0, 1, 2, 3), new Cycle(2, 1, 0, 3));
            Assert.Equal(new Cycle(0, 1, 2, 3).GetHashCode(), new Cycle(2, 1, 0, 3).GetHashCode());
            Assert.Equal(new Edge(1, 2).GetHashCode(), new Edge(2, 1).GetHashCode());
            // The last edge closes the cycle from its final node back to its first.
            Assert.Equal(new Edge(3, 0), new Cycle(0, 1, 2, 3).EdgeList.Last());
            // A cycle built from a chain of edges, and a cycle turned to run along an edge.
            Assert.Equal(new[] { 0, 1, 2 }, new Cycle(new List<Edge> { new Edge(0, 1), new Edge(2, 1), new Edge(2, 0) }).NodeList.Select(v => v.Index));
            // To run along 2 then 1, the cycle is reversed and starts at 3. Edge 0-2 is not in the
            // cycle, so the result is null.
            Assert.Equal(new[] { 3, 2, 1, 0 }, new Cycle(0, 1, 2, 3).ConstructCycleAccordingToEdge(new Edge(2, 1)).NodeList.Select(v => v.Index));
            Assert.Null(new Cycle(0, 1, 2, 3).ConstructCycleAccordingToEdge(new Edge(0, 2)));
        }

        [Fact]
        public void InvalidGraphsEdgesAndChainsAreRefused()
        {
            // Vertex 5 is not an end of edge 0-1, so there is no next node.
            Assert.Throws<CycleBaseAlgoException>(() => new Edge(0, 1).GetNextNode(new Vertex(5)));
            // Edges 0-1 and 2-3 do not join into a chain.
            Assert.Throws<CycleBaseAlgoException>(() => new Cycle(new List<Edge> { new Edge(0, 1), new Edge(2, 3) }));
            // An edge already in the graph cannot be added again.
            Assert.Throws<ArgumentException>(() => TwoLoops().Add(new Edge(0, 1)));
            Assert.Throws<ArgumentNullException>(() => new CycleAlgorithm(null));
            // Two separate pieces have no single spanning tree.
            Assert.Throws<CycleBaseAlgoException>(() => new CycleAlgorithm(new Graph(new Edge(0, 1), new Edge(2, 3))).GetSpanningTree());
        }
    }
}
