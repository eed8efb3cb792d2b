/*
 * Finds the friction gradient that yields a requested velocity under Colebrook-White by solving
 * ColebrookWhiteVelocity numerically. It first tries Newton-Raphson from a rough-turbulent
 * estimate. If that does not converge, it falls back to bisection between 1e-10 and 1000.
 * SolutionState records only the Newton-Raphson outcome.
 */
using DALSARIO.Geometry.EquationSolver;
using System;

using DALSARIO.NodeBranchCompute.GradientCompute;
using DALSARIO.SewNet.SewNetEngine.VelocityCompute;

namespace DALSARIO.SewNet.SewNetEngine.GradientCompute
{
    public class ColeBrookWhiteGradient : IGradientCompute
    {
        public double g { get; set; }
        public double DiameterM { get; set; }
        public double k { get; set; }
        public double vs { get; set; }


        public ColeBrookWhiteGradient(double gravityConstant, double diam, double kInput, double vsInput)
        {
            g = gravityConstant;
            DiameterM = diam;
            k = kInput;
            vs = vsInput;
            Tolerance = 0.001;
        }

        public double Tolerance { get; set; }
        public SolutionCondition SolutionState { get; private set; }

        public double ComputeGradient(double velocity)
        {
            var initGradient = ComputeInitGradient(velocity);
            var compute = new ColebrookWhiteVelocity(k, vs, DiameterM, g);
            // Newton-Raphson is capped at 500 iterations. The returned pair holds the gradient in
            // Key and the convergence state in Value.
            var o = new NewtonRaphsonSolver(compute.Compute, compute.ComputeDerivative, Tolerance, 500)
                        .Solve(velocity, initGradient);
            SolutionState = o.Value;
            if (o.Value != SolutionCondition.Converge)
            {
                o = new BisectionSolver
                {
                    Tolerance = Tolerance,
                    Function = compute.Compute,
                    bottomX = 1e-10,
                    topX = 1000
                }.Solve(velocity, initGradient);
            }
            return o.Key;
        }


        /// <summary>
        /// The estimate is rough-pipe Colebrook-White with the viscous term dropped, v =
        /// −2·log10(k/3.7D)·√(2gDS), solved for S; squaring removes the negative sign of the log.
        /// </summary>
        private double ComputeInitGradient(double velocity)
        {
            var inner = 2 * Math.Log10((k / (3.7 * DiameterM)));
            return Math.Pow(velocity / (inner), 2) / (2 * g * DiameterM);
        }
    }
}
