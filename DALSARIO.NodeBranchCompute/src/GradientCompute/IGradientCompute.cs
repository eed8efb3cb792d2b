/*
 * Turns a velocity into a gradient, with SolutionState reporting the solver condition of that
 * computation.
 */
using DALSARIO;
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.VelocityCompute;

namespace DALSARIO.NodeBranchCompute.GradientCompute
{
        public interface IGradientCompute
    {
        double ComputeGradient(double velocity);
        Geometry.EquationSolver.SolutionCondition SolutionState { get; }
    }
}
