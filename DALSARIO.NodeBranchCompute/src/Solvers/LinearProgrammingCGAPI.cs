/*
 * Holds a linear program's data (objective coefficients, equality and inequality constraints,
 * variable bounds) and passes it to CGAPIInteropWrapper.SolveLinearProgram. A caller sets all
 * seven arrays and then calls Solve. Solve zeroes any NaN entries, runs the solver, maps its
 * status to Condition and stores the variable values in Solution.
 */
using System;
using DALSARIO.CGAPINet;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.NodeBranchCompute.Solvers
{
    public class LinearProgrammingCGAPI : ILinearProgramming
    {
        public double[] FMin { get; set; }

        public double[,] EqualityMatrix { get; set; }

        public double[] EqualityVector { get; set; }

        public double[,] InEqualityMatrix { get; set; }

        public double[] InEqualityVector { get; set; }

        public double[] LowerBound { get; set; }

        public double[] UpperBound { get; set; }

        public SolveCondition Condition { get; private set; }

        /// <summary>
        /// Only accessible after call to Solve is invoked.
        /// </summary>
        public double[] Solution { get; private set; }

        /// <summary>
        /// Solves the linear program and sets Condition and Solution.
        /// </summary>
        public void Solve()
        {
            //장황하다.
            ReplaceNaN(this.FMin);
            // All seven arrays must be set before Solve, since ReplaceNaN reads each one's length
            // and throws on null. The arrays are changed in place, so the caller's own arrays also
            // lose their NaN values.
            ReplaceNaN(this.EqualityMatrix);
            ReplaceNaN(this.EqualityVector);
            ReplaceNaN(this.InEqualityMatrix);
            ReplaceNaN(this.InEqualityVector);
            ReplaceNaN(this.LowerBound);
            ReplaceNaN(this.UpperBound);

            // Arguments go in the order objective, equality matrix and vector, inequality matrix
            // and vector, then lower and upper bounds.
            var linearProgrammingOutput = CGAPIInteropWrapper.SolveLinearProgram(this.FMin, this.EqualityMatrix, this.EqualityVector, this.InEqualityMatrix, this.InEqualityVector, this.LowerBound, this.UpperBound);
            switch (linearProgrammingOutput.Status)
            {
                // Only Infeasible maps to NotFeasible and only Optimal maps to Converged.
                case LinearProgrammingOutput.State.Infeasible:
                    this.Condition = SolveCondition.NotFeasible;
                    break;
                case LinearProgrammingOutput.State.Optimal:
                    this.Condition = SolveCondition.Converged;
                    break;
                // For any other solver state, Condition is reset to its default value, as on
                // the first call.
                default:
                    this.Condition = default(SolveCondition);
                    break;
            }
            // Solution is assigned whatever the solver returned, even when the problem is not
            // feasible.
            this.Solution = linearProgrammingOutput.VarValues;
        }

        private void ReplaceNaN(double[,] array)
        {
            // Rows come from GetLength(0) and columns from GetLength(1). For example, a 2-by-3
            // matrix checks six entries.
            for (int i = 0; i < array.GetLength(0); i++)
            {
                for (int j = 0; j < array.GetLength(1); j++)
                {
                    if (Double.IsNaN(array[i, j]))
                    {
                        array[i, j] = 0;
                    }
                }
            }
        }
        /// <summary>
        /// A NaN becomes 0, so a NaN bound or coefficient acts as zero in the solve.
        /// </summary>
        private void ReplaceNaN(double[] array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (Double.IsNaN(array[i]))
                {
                    array[i] = 0;
                }
            }
        }
    }
}
