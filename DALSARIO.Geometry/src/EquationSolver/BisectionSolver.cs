/*
 * Solves Function(x) = targetY by bisection between bottomX and topX, and expects the function to
 * rise from bottomX towards topX. The bounds, Function and Tolerance must be set before solving,
 * since the parameterless constructor leaves them unset. ToleranceOnX chooses whether it stops on
 * interval width or on the gap between the function values at the two ends.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.Geometry.EquationSolver
{
    public class BisectionSolver : IEquationSolver
    {
        public double topX { get; set; }
        public double bottomX { get; set; }
        public Func<double, double> Function { get; set; }
        public double Tolerance { get; set; }
        public bool ToleranceOnX { get; set; }

        public BisectionSolver()
        {

        }

        public BisectionSolver(Func<double, double> function, double tolerance)
        {
            Function = function;
            Tolerance = tolerance;
        }

        public KeyValuePair<double, SolutionCondition> Solve(double targetY, double initX)
        {
            // initX is ignored, and a NaN result is reported as Diverge.
            var solution = Solve(targetY);
            var condition = double.IsNaN(solution) ? SolutionCondition.Diverge : SolutionCondition.Converge;
            return new KeyValuePair<double, SolutionCondition>(solution, condition);
        }

        public double FindRoot()
        {
            return Solve(0.0);
        }

        public double Solve(double targetY)
        {
            // Local copies keep the stored bracket unchanged, so each call starts from the full
            // interval.
            double topX = this.topX, bottomX = this.bottomX;
            while (!Done(topX, bottomX))
            {
                // Example: f(x)=x, bottom 0, top 4, target 1: the midpoint 2 gives 2 > 1, so top
                // becomes 2; the next midpoint 1 equals the target and is returned.
                var newX = (topX + bottomX) / 2.0;
                var newY = Function(newX);
                if (newY == targetY)
                    return newX;
                if (newY < targetY)
                    bottomX = newX;
                else
                    topX = newX;
            }

            return (topX + bottomX) / 2.0;
        }

        private bool Done(double top, double bottom)
        {
            // With ToleranceOnX false, each check calls Function twice, on the current ends.
            return ToleranceOnX ? (Math.Abs(top - bottom) <= Tolerance) : Math.Abs(Function(top) - Function(bottom)) <= Tolerance;
        }
    }
}
