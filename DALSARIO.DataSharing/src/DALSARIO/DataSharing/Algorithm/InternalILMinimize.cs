/*
 * Sets up and runs one linear program over the internal branches of a super branch and writes the
 * outcome back. Compute gathers equality rows, inequality rows and per-variable bounds and hands
 * them to an LP solver created in the constructor. It then either applies the solver's solution or
 * falls back to setting minimum levels, and in both cases refreshes the node level dictionary
 * afterwards. The constraint dictionary, keyed by branch mark, supplies gradient limits through
 * the overrides in the derived constant-gradient class.
 */
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;
using MathNet.Numerics.LinearAlgebra.Double;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.Solvers;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.DataSharing.Algorithm
{
    public partial class ILMinimizeBase<U, T, W>
        where U : IGravityNode, IMESSerialize
        where T : IGravityBranch<U>, IMESSerialize
        where W : IGravityDesignConstraint<U, T>
    {
        private const double VelocityTol = 0.001;

        public double Tolerance { get { return 1e-8; } }

        public ILinearProgramming Solver { get; }

        #region user input

        public SuperBranch<U, T> SuperBranch { get; protected set; }

        public Dictionary<U, InvertLevelIterateConfig> NodeMaxInvertLevel { get; }

        #endregion

        /// <summary>
        /// There are two solver variables per internal branch, so three internal branches give six
        /// variables. Every constraint row and bound array is sized by this count.
        /// </summary>
        public int DOF
        {
            get { return 2 * SuperBranch.InternalBranches.Count; } // h/q for each branch
        }

        public Dictionary<string, W>  Constraint { get; protected set; }
        public bool CheckSecondaryConstraint { get; }

        public ILMinimizeBase(SuperBranch<U, T> superBranch, Dictionary<string, W> constraint, Dictionary<U, InvertLevelIterateConfig> nodeMaxLevel, bool checkSecondaryConstraint)
        {
            Solver = new LinearProgrammingCGAPI();

            SuperBranch = superBranch;
            Constraint = constraint;

            NodeMaxInvertLevel = nodeMaxLevel;

            CheckSecondaryConstraint = checkSecondaryConstraint;
        }

        /// <summary>
        /// Returns 0 when secondary checks are off, or when at least two of the three quantities
        /// (branch gradient, start level, end level) are fixed. For example, a fixed gradient plus
        /// a non-iterating start node counts 2 and yields 0. The branch's own limit is used only
        /// when two or more quantities stay free.
        /// </summary>
        private double MinHDueToConstraint(T branch, double maxGradient, double targetV)
        {
            if (!CheckSecondaryConstraint)
                return 0;

            var fixCount = new List<bool>();
            if (branch.FixGradient == true)
                fixCount.Add(true);
            if (branch.StartNodeIL.Iterate == false)
                fixCount.Add(true);
            if (branch.EndNodeIL.Iterate == false)
                fixCount.Add(true);

            if (fixCount.Count >= 2) // Only one DOF is available
                return 0;

            return branch.MinHDueToConstraint(maxGradient, targetV);
        }

        /// <summary>
        /// Only a hard fix adds a row: a unit coefficient at index, with the invert level on the
        /// right side, pins that one variable to the level. Other fix options add nothing.
        /// </summary>
        private void SetNodeEquality(U node, InvertLevelIterateConfig config, int index, List<double[]> equalityMatrix, List<double> equalityVector)
        {
            if (config.FixCondition == NodeFixOption.HardFix) // Fix Level
            {
                var eqArr = new double[DOF];
                eqArr[index] = 1;
                equalityMatrix.Add(eqArr);
                equalityVector.Add(config.InvertLevel);
            }
        }

        /// <summary>
        /// Success means only that the solver reports Converged; the tolerance argument does not enter
        /// the test.
        /// </summary>
        public static bool UpdateToSolution(ILinearProgramming solver, double tol)
        {
            if (solver.Condition == SolveCondition.Converged)
                return true;
            else
                return false;
        }

        public SolveCondition Compute()
        {
            var eqMatrix = new List<double[]>();
            var eqVector = new List<double>();
            ComputeEquality(eqMatrix, eqVector);
            var inEqMatrix = new List<double[]>();
            var inEqVector = new List<double>();
            ComputeInEquality(inEqMatrix, inEqVector);

            var xLower = new double[DOF];
            var xUpper = new double[DOF];
            LowerUpperBound(xLower, xUpper);
            // Every one of the DOF variables gets the same objective weight of -1.
            var fmin = Enumerable.Repeat(-1d, DOF).ToArray();
            Solver.FMin = fmin;
            Solver.LowerBound = xLower;
            Solver.UpperBound = xUpper;
            Solver.EqualityMatrix = ConvertToMatrix(eqMatrix);
            Solver.InEqualityMatrix = ConvertToMatrix(inEqMatrix);
            Solver.EqualityVector = eqVector.ToArray();
            Solver.InEqualityVector = inEqVector.ToArray();
            Solver.Solve();

            // When the solver does not converge, the fallback levels are set instead; the
            // condition is still returned, so callers can tell which path ran.
            if (UpdateToSolution(Solver, Tolerance))
            {
                UpdateToBranch(Solver.Solution);
            }
            else
            {
                SetMinimumIL();
                SetEndInvertLevel();
            }

            // Runs after either path so the node dictionary reflects whichever levels were
            // applied.
            UpdateNodeILDictionary();

            return Solver.Condition;
        }

        /// <summary>
        /// Copies jagged rows into a rectangular array whose width comes from the first row, so all
        /// rows must have that length; each row built here has DOF entries. An empty list gives a 0
        /// by 0 array.
        /// </summary>
        private static double[,] ConvertToMatrix(List<double[]> list)
        {
            if (list.Count == 0)
                return new double[0, 0];
            var mat = new double[list.Count, list[0].Length];
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list[0].Length; j++)
                {
                    mat[i, j] = list[i][j];
                }
            }

            return mat;
        }

    }

    public class ILMinimizeConstGradient<U, T, W> : ILMinimizeBase<U, T, W>
        where U : IGravityNode, IMESSerialize
        where T : IGravityBranch<U>, IMESSerialize
        where W : IGravityDesignConstraint<U, T>
    {
        public ILMinimizeConstGradient(SuperBranch<U, T> superBranch, Dictionary<string, W> constraint, Dictionary<U, InvertLevelIterateConfig> nodeMaxIL, bool checkSecondaryConstraint)
            : base(superBranch, constraint, nodeMaxIL, checkSecondaryConstraint)
        {
        }

        /// <summary>
        /// Looks up the constraint by branch mark; a mark missing from the dictionary makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        protected override double MaxAllowedGradient(T branch)
        {
            return Constraint[branch.Mark].MaxGradient(branch);
        }

        protected override double MinAllowedGradient(T branch)
        {
            return Constraint[branch.Mark].MinGradient(branch);
        }
    }
}
