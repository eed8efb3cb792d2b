/*
 * Sets up a linear program that minimises FMin under equality rows, inequality rows and
 * per-variable bounds. Solution and Condition hold the outcome of Solve.
 */
namespace DALSARIO.NodeBranchCompute.Solvers
{
    /// <summary>
    /// Converged is 1 and running out of iterations is 0; every other outcome is negative.
    /// </summary>
    public enum SolveCondition
    {
        Converged = 1,
        IterationExceeded = 0,
        NotFeasible = -2,
        Unbounded = -3,
        NaN = -4,
        BothInfeasible = -5,
        Diverged = -7,
    }

    public interface ILinearProgramming
    {
        double[] FMin { get; set; }
        double[,] EqualityMatrix { get; set; }
        double[] EqualityVector { get; set; }
        double[,] InEqualityMatrix { get; set; }
        double[] InEqualityVector { get; set; }
        double[] LowerBound { get; set; }
        double[] UpperBound { get; set; }
        SolveCondition Condition { get; }

        double[] Solution { get; }
        void Solve();
    }
}
