using System;
using DALSARIO.Geometry.EquationSolver;
using DALSARIO.Geometry.LinearAlgebra;
using Xunit;

namespace DALSARIO.Geometry.Tests
{
    public class SolverTests
    {
        [Fact]
        public void BisectionFindsTheSquareRootOfTwo()
        {
            // The bracket [0, 2] holds the answer because 0² < 2 < 2², and the tolerance is
            // applied to x.
            var solver = new BisectionSolver(x => x * x, 1e-9) { bottomX = 0, topX = 2, ToleranceOnX = true };

            var result = solver.Solve(2, 0);

            Assert.Equal(SolutionCondition.Converge, result.Value);
            Assert.Equal(Math.Sqrt(2), result.Key, 8);
        }

        [Fact]
        public void NewtonRaphsonConvergesOrSaysWhyNot()
        {
            var solver = new NewtonRaphsonSolver(x => x * x * x, x => 3 * x * x, 1e-10);

            // Starting from x = 1, the first Newton step goes to about 9.67 and then comes back
            // down to 3.
            var cubeRoot = solver.Solve(27, 1);
            Assert.Equal(SolutionCondition.Converge, cubeRoot.Value);
            Assert.Equal(3, cubeRoot.Key, 6);

            // A flat start has no Newton step.
            Assert.Equal(SolutionCondition.Diverge, solver.Solve(27, 0).Value);
            // Two steps are not enough from x = 1.
            Assert.Equal(SolutionCondition.ExceedMaxIter, new NewtonRaphsonSolver(x => x * x * x, x => 3 * x * x, 1e-10, 2).Solve(27, 1).Value);
        }

        [Fact]
        public void OverdeterminedSystemHasAUniqueSolutionOnlyWhenConsistent()
        {
            // x = 1, y = 2, x + y = 3.
            var a = new double[,] { { 1, 0 }, { 0, 1 }, { 1, 1 } };
            // This is three equations in two unknowns, with every row satisfied by x = 1, y = 2.
            var consistent = new LinearDegenerateEquation(a, new double[] { 1, 2, 3 });
            consistent.Solve(1e-9);

            Assert.Equal(LinearEquationSolverStatus.HasUniqueSolution, consistent.Status);
            Assert.Equal(1, consistent.X[0], 9);
            Assert.Equal(2, consistent.X[1], 9);

            // x + y = 4 contradicts the first two rows.
            var inconsistent = new LinearDegenerateEquation(a, new double[] { 1, 2, 4 });
            inconsistent.Solve(1e-9);
            Assert.Equal(LinearEquationSolverStatus.NoUniqueSolution, inconsistent.Status);
            // X is left null whenever there is no unique solution.
            Assert.Null(inconsistent.X);

            // The second column is twice the first: any x + 2y = 1 solves it.
            var dependent = new LinearDegenerateEquation(new double[,] { { 1, 2 }, { 2, 4 }, { 3, 6 } }, new double[] { 1, 2, 3 });
            dependent.Solve(1e-9);
            Assert.Equal(LinearEquationSolverStatus.ManySolutions, dependent.Status);
        }

        [Fact]
        public void PointOnPlaneTestsTheTriangleAndTheInfinitePlane()
        {
            // IsPointOnPlane also requires the point to lie inside this triangle, while
            // IsPointOnPlaneInfinite only tests the plane.
            var plane = new Plane3D(new Point3D(0, 0, 0), new Point3D(4, 0, 0), new Point3D(0, 4, 0));

            Assert.True(plane.IsPointOnPlane(new Point3D(1, 1, 0), 1e-6));
            // On the plane but past the hypotenuse x + y = 4.
            Assert.False(plane.IsPointOnPlane(new Point3D(3, 3, 0), 1e-6));
            Assert.True(plane.IsPointOnPlaneInfinite(new Point3D(3, 3, 0), 1e-6));
            // Off the plane.
            Assert.False(plane.IsPointOnPlaneInfinite(new Point3D(1, 1, 1), 1e-6));
        }
    }
}
