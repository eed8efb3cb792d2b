/*
 * Solvers find x for a target y, reporting convergence status.
 */
using System.Collections.Generic;

namespace DALSARIO.Geometry.EquationSolver
{
    public interface IEquationSolver
    {
        KeyValuePair<double, SolutionCondition> Solve(double targetY, double initX);
    }

    public enum SolutionCondition
    {
        Converge,
        Diverge,
        ExceedMaxIter
    }
}
