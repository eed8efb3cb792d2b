/*
 * Solves Function(x) = targetY by Newton-Raphson from initX, using the supplied Derivative. It
 * returns the last x together with a SolutionCondition: Converge once the residual is within
 * Tolerance, Diverge on a NaN value or a zero derivative, and ExceedMaxIter after NMax steps.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.Geometry.EquationSolver
{
    public class NewtonRaphsonSolver : IEquationSolver
    {
        public Func<double, double> Function { get; set; }
        public Func<double, double> Derivative { get; set; }
        public double Tolerance { get; set; }
        public int NMax { get; set; }

        public NewtonRaphsonSolver(Func<double, double> function, Func<double, double> derivative, double tolerance,
            int nMax = 500)
        {
            Function = function;
            Derivative = derivative;
            Tolerance = tolerance;
            NMax = nMax;

        }

        public KeyValuePair<double, SolutionCondition> Solve(double targetY, double initX)
        {
            var xn = initX;
            var yn = Function(xn);
            if (double.IsNaN(yn))
            {
                return new KeyValuePair<double, SolutionCondition>(xn, SolutionCondition.Diverge);
            }
            var retry = 0;
            // Convergence is judged on the y residual, not on the size of the x step.
            while (Math.Abs(targetY - yn) > Tolerance)
            {
                // With NMax of 0, any start not already within tolerance returns ExceedMaxIter
                // straight away.
                if (retry >= NMax)
                {
                    return new KeyValuePair<double, SolutionCondition>(xn, SolutionCondition.ExceedMaxIter);
                }

                var dy = Derivative(xn);
                if (dy == 0.0)
                {
                    // dy should never be 0
                    return new KeyValuePair<double, SolutionCondition>(xn, SolutionCondition.Diverge);
                }

                // Example: f(x)=x², f'=2x, target 4, x0=1: y=1, x = 1 − (1−4)/2 = 2.5, y=6.25;
                // next x = 2.5 − (6.25−4)/5 = 2.05.
                xn -= (yn - targetY) / dy;
                yn = Function(xn);

                if (double.IsNaN(yn))
                {
                    return new KeyValuePair<double, SolutionCondition>(xn, SolutionCondition.Diverge);
                }

                retry++;
            }

            return new KeyValuePair<double, SolutionCondition>(xn, SolutionCondition.Converge);
        }
    }
}
