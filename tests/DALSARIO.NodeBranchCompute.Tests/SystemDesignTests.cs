using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute.Solvers;
using Xunit;

namespace DALSARIO.NodeBranchCompute.Tests
{
    /// <summary>
    /// The singly connected system design: invert levels by linear programming, chain by chain
    /// from the heads down to the outlet, then every pipe checked.
    /// </summary>
    public class SystemDesignTests
    {
        // Flat ground at 10.0. A-C (50 m) and B-C (40 m) are 300 mm pipes joining at C; C-D
        // (60 m) is a 450 mm pipe to the outlet D. As drawn, every invert lies 1.0 m down.
        private static List<Pipe> Network()
        {
            Manhole a = new Manhole("A", 10), b = new Manhole("B", 10), c = new Manhole("C", 10), d = new Manhole("D", 10);
            var pipes = new List<Pipe>
            {
                new Pipe("C-D", c, d, 60, 0.45, 0.05), new Pipe("A-C", a, c, 50, 0.3, 0.02), new Pipe("B-C", b, c, 40, 0.3, 0.02),
            };
            pipes.ForEach(p => p.StartNodeIL.InvertLevel = p.EndNodeIL.InvertLevel = 9.0);
            return pipes;
        }

        [Fact]
        public void BranchedNetworkIsDesignedToTheFlattestGradientsGivingTheMinimumVelocity()
        {
            var pipes = Network();
            var design = new PipeSystemDesign(pipes, new PipeConstraint());

            design.Design();

            Assert.Equal(DesignStatusEnum.OK, design.Status);
            // By hand, Manning full bore with n = 0.013 at the minimum velocity 0.8 m/s plus the
            // 0.1% margin (0.8008 m/s): S = (V n / R^(2/3))^2.
            //   300 mm: R = 0.075 m,  R^(2/3) = 0.177845, S = (0.0104104 / 0.177845)^2 = 0.0034265
            //   450 mm: R = 0.1125 m, R^(2/3) = 0.233042, S = (0.0104104 / 0.233042)^2 = 0.0019956
            var pipe = pipes.ToDictionary(p => p.Mark);
            Assert.Equal(0.0034265, pipe["A-C"].Gradient, 7);
            Assert.Equal(0.0034265, pipe["B-C"].Gradient, 7);
            Assert.Equal(0.0019956, pipe["C-D"].Gradient, 7);
            Assert.All(pipes, p => Assert.Equal(0.8008, p.Velocity(p.GradientReal), 6));
            // Heads sit at the 1.0 m minimum cover; C-D starts at the lower of the two inflows,
            // A-C's 9.0 - 50 x 0.0034265 = 8.82867, and falls 60 x 0.0019956 = 0.11973.
            Assert.Equal(9.0, pipe["A-C"].StartIL, 5);
            Assert.Equal(9.0, pipe["B-C"].StartIL, 5);
            Assert.Equal(8.86294, pipe["B-C"].EndIL, 5);
            Assert.Equal(8.82867, pipe["C-D"].StartIL, 5);
            Assert.Equal(8.70894, pipe["C-D"].EndIL, 5);
            Assert.Equal(8.82867, design.NodeMaxInvertLevel[pipe["A-C"].EndNode], 5);
        }

        [Fact]
        public void VelocityLimitsThatCannotBeMetFailTheDesignAfterTheConstantGradientPass()
        {
            var pipes = Network();
            // No gradient gives at least 0.8 m/s and at most 0.5 m/s: the pass that falls back to
            // the gradient limits lays the pipes at 1 in 1000, too slow.
            var design = new PipeSystemDesign(pipes, new PipeConstraint { MaxVelocity = 0.5 });

            design.Design();

            Assert.Equal(DesignStatusEnum.Failed, design.Status);
            Assert.Equal("Velocity out of range", design.StatusDescription);
            Assert.All(pipes, p => Assert.Equal(0.001, p.Gradient, 9));
        }

        [Fact]
        public void LinearProgramIsSolvedWithinItsBounds()
        {
            // Minimise -x - y with x - y = 1, x + y <= 4, 0 <= x, y <= 10: x = 2.5, y = 1.5. A NaN
            // coefficient counts as 0.
            var solver = new LinearProgrammingCGAPI
            {
                FMin = new[] { -1.0, -1.0 },
                EqualityMatrix = new double[,] { { 1, -1 } },
                EqualityVector = new[] { 1.0 },
                InEqualityMatrix = new double[,] { { 1, 1 }, { 1, double.NaN } },
                InEqualityVector = new[] { 4.0, 10.0 },
                LowerBound = new[] { 0.0, 0.0 },
                UpperBound = new[] { 10.0, 10.0 },
            };

            solver.Solve();

            Assert.Equal(SolveCondition.Converged, solver.Condition);
            Assert.Equal(2.5, solver.Solution[0], 6);
            Assert.Equal(1.5, solver.Solution[1], 6);
        }
    }
}
