using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.DesignParameters;
using DALSARIO.NodeBranchCompute.Helpers;
using Xunit;

namespace DALSARIO.NodeBranchCompute.Tests
{
    /// <summary>
    /// The checks that the design loop rests on: fixed invert levels, level drops at nodes, the
    /// tolerance ranges and the stop rule of design parameters.
    /// </summary>
    public class RuleTests
    {
        private static Pipe Fixed(Pipe pipe, double? startIL, double? endIL)
        {
            // Iterate is turned off so the level set here is not changed during iteration.
            if (startIL.HasValue) { pipe.StartNodeIL.Iterate = false; pipe.StartNodeIL.InvertLevel = startIL.Value; }
            if (endIL.HasValue) { pipe.EndNodeIL.Iterate = false; pipe.EndNodeIL.InvertLevel = endIL.Value; }
            return pipe;
        }

        [Fact]
        public void FixedLevelsThatRiseOrSitAboveTheUpstreamLimitAreInconsistent()
        {
            Manhole a = new Manhole("A", 10), b = new Manhole("B", 10), c = new Manhole("C", 10), d = new Manhole("D", 10);
            // A-B is fixed to rise from 9.0 to 9.2; B-C keeps its size but starts at 9.5, above the
            // 9.2 that arrives at B; C-D falls as it should.
            var ab = Fixed(new Pipe("AB", a, b, 50, 0.3), 9.0, 9.2);
            var bc = Fixed(new Pipe("BC", b, c, 50, 0.3) { FixBranchSize = true }, 9.5, null);
            var cd = Fixed(new Pipe("CD", c, d, 50, 0.3), 8.0, 7.9);
            var constraint = new PipeConstraint();
            var checks = new FixNodeConsistencyChecks<Manhole, Pipe, FixedPipeSizes, PipeConstraint>(
                new[] { ab, bc, cd }.ToDictionary(p => p.Mark, p => constraint), new MarkEqualityComparer<Manhole>(), ab, bc, cd);

            var pairs = checks.InConsistentNodes().Select(kv => kv.Key.Mark + kv.Value.Mark);

            // Each entry joins the key's Mark to the value's Mark. Order matters, and C-D adds
            // nothing.
            Assert.Equal(new[] { "AB", "BB" }, pairs);
        }

        [Fact]
        public void NodeLevelsTakeTheLowestIncomingInvertAndCountDropsOverHalfAUnit()
        {
            Manhole a = new Manhole("A", 10), b = new Manhole("B", 10), c = new Manhole("C", 12);
            var ac = Fixed(new Pipe("AC", a, c, 50, 0.3), 9.0, 8.7);
            var bc = Fixed(new Pipe("BC", b, c, 50, 0.3), 9.0, 8.4);
            var network = new List<Pipe> { ac, bc };
            var ends = new NodeILEnd<Manhole, Pipe>(network);

            // The lower of the two arriving inverts, min(8.7, 8.4).
            Assert.Equal(8.4, ends.MinimumILComputation()[c], 9);
            // The node level minus this pipe's invert: 8.4 - 8.7.
            Assert.Equal(-0.3, ends.GotDrop(c, ac.EndNodeIL).Item2, 9);
            // B-C arrives at the node level itself, so there is no drop.
            Assert.False(ends.GotDrop(c, bc.EndNodeIL).Item1);
            // 8.7 against 8.4 differ by 0.3, under the half unit.
            Assert.False(NodeILEnd<Manhole, Pipe>.GotDrop(ac.EndNodeIL, bc.EndNodeIL).Item1);
            // 9.0 - 8.4 = 0.6, over the half unit; the first level minus the second.
            Assert.Equal(0.6, NodeILEnd<Manhole, Pipe>.GotDrop(ac.StartNodeIL, bc.EndNodeIL).Item2, 9);
            // At C, 12.0 - 8.4 is the deepest connection.
            var connection = NodeAnalysis<Manhole, Pipe>.ComputeConnection(network);
            Assert.Equal(3.6, NodeAnalysisExtension<Manhole, Pipe>.MaxDepth(connection, c), 9);
            // A node that is not in the network gives 0 rather than throwing.
            Assert.Equal(0, NodeAnalysisExtension<Manhole, Pipe>.MaxIL(connection, new Manhole("Q", 0)));
        }

        [Fact]
        public void ToleranceRangesWidenByHalfTheSize()
        {
            // Gradients are checked as 1 in N with size 0.5: 1 in 19.8 passes a 1-in-20 limit.
            Assert.False(ConstraintHelper.OutOfRange(19.8, 20, 1000, 0.5));
            Assert.True(ConstraintHelper.OutOfRange(19.7, 20, 1000, 0.5));
            // Without a size, the limit itself is still in range.
            Assert.False(ConstraintHelper.OutOfRange(20, 20, 1000));
            // Between excludes its bounds.
            Assert.False(ConstraintHelper.Between(20, 20, 1000));
            // The values differ by 0.6, more than the 0.5 allowed.
            Assert.True(ConstraintHelper.NotEquals(100, 100.6, 0.5));
        }

        [Fact]
        public void DesignParametersContinueWhileAFreeBranchMissesItsTarget()
        {
            Manhole a = new Manhole("A", 10), b = new Manhole("B", 10);
            var pipes = new List<Pipe> { new Pipe("1", a, b, 50, 0.3), new Pipe("2", a, b, 50, 0.45), new Pipe("3", a, b, 50, 0.6) };

            // Branch 3 is fixed; the others reach 0.45 or more.
            Assert.True(DesignParamHelpers<Manhole, Pipe>.CanContinueCondition(pipes, p => p.Mark == "3", p => p.Diameter >= 0.45));
            // Once branch 1 is fixed, 0.45 and 0.6 both meet the target.
            Assert.False(DesignParamHelpers<Manhole, Pipe>.CanContinueCondition(pipes, p => p.Mark == "1", p => p.Diameter >= 0.45));
            // When every branch is fixed there is nothing to continue with, even though none meets
            // the target.
            Assert.False(DesignParamHelpers<Manhole, Pipe>.CanContinueCondition(pipes, p => true, p => false));

            var updated = new List<string>();
            // Branches matching the predicate are skipped; the rest are updated in list order.
            DesignParamHelpers<Manhole, Pipe>.UpdateValues(pipes, p => p.Mark == "2", p => updated.Add(p.Mark));
            Assert.Equal(new[] { "1", "3" }, updated);
        }
    }
}
