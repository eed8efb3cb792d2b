/*
 * Sets up and solves a linear program for the invert levels of one superbranch, a chain of
 * internal branches, and writes the result back to the branches. Variables come in pairs: index 2i
 * is the start level and 2i+1 the end level of branch i, so DOF is twice the branch count. Compute
 * builds equality rows, inequality rows and per-variable bounds in that order, then solves. On
 * convergence it copies the solution into the branches; otherwise it applies a direct
 * minimum-level rule. Either way it then lowers NodeMaxInvertLevel, which ComputeInEquality uses
 * to cap the first node of any superbranch sharing that dictionary.
 */
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.Solvers;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
	[Obsolete]
	public partial class ILMinimizeBase<U, T, W> where U : IGravityNode, IMESSerialize
		where T : IGravityBranch<U>, IMESSerialize
		where W : IGravityDesignConstraint<U, T>
	{
		public double Tolerance => 1e-8;
		public ILinearProgramming Solver { get; }

		public SuperBranch<U, T> SuperBranch { get; protected set; }
		/// <summary>
		/// Held by reference from the caller and updated by Compute, so the caller sees the
		/// changes.
		/// </summary>
		public Dictionary<U, double> NodeMaxInvertLevel { get; }

		public int DOF => 2 * SuperBranch.InternalBranches.Count;

		public Dictionary<string, W> Constraint { get; protected set; }

		public bool CheckSecondaryConstraint { get; }

		public ILMinimizeBase(SuperBranch<U, T> superBranch, Dictionary<string, W> constraint,
			Dictionary<U, double> nodeMaxLevel, bool checkSecondaryConstraint)
		{
			Solver = new LinearProgrammingCGAPI();
			SuperBranch = superBranch;
			Constraint = constraint;
			NodeMaxInvertLevel = nodeMaxLevel;
			CheckSecondaryConstraint = checkSecondaryConstraint;
		}

		/// <summary>
		/// Upper bounds keep each level at least minH below ground, where minH is the largest of
		/// MinDepth, the branch MinH and the velocity-driven depth. Example: ground 10.0, MinDepth
		/// 1.2, MinH 0.9 and velocity depth 0 give an upper bound of 8.8. Lower bounds are ground
		/// minus MaxDepth only when secondary constraints are checked.
		/// </summary>
		private void LowerUpperBound(double[] lowerBound, double[] uppperBound)
		{
			for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
			{
				var branch = SuperBranch.InternalBranches[i];
				// A fixed gradient is used as given; otherwise the constraint's steepest allowed
				// gradient feeds the velocity check.
				var gradient = (branch.FixGradient)
					? branch.Gradient
					: Constraint[branch.Mark].MaxGradient(branch);
				// Aims 0.1% above the minimum velocity.
				var targetVelocity = 1.001 * Constraint[branch.Mark].MinVelocity;
				var minHDueToGradient = Math.Max(branch.MinH, MinHDueToConstraint(branch, gradient, targetVelocity));
				var minH = Math.Max(Constraint[branch.Mark].MinDepth, minHDueToGradient);
				uppperBound[2 * i] = branch.StartNode.GroundLevel - minH;
				uppperBound[2 * i + 1] = branch.EndNode.GroundLevel - minH;
			}

			for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
			{
				var branch = SuperBranch.InternalBranches[i];
				if (CheckSecondaryConstraint)
				{
					var maxDepth = Constraint[branch.Mark].MaxDepth;
					lowerBound[2 * i] = branch.StartNode.GroundLevel - maxDepth;
					lowerBound[2 * i + 1] = branch.EndNode.GroundLevel - maxDepth;
				}
				else
				{
					// Without secondary checks the lower bound is a fixed constant rather than a
					// depth limit.
					lowerBound[2 * i] = -999000;
					lowerBound[2 * i + 1] = -999000;
				}
			}
		}

		/// <summary>
		/// Returns 0 when secondary checks are off or when at least two of fixed gradient, fixed
		/// start level and fixed end level hold; otherwise the branch computes the depth needed for
		/// the given gradient and velocity.
		/// </summary>
		private double MinHDueToConstraint(T branch, double maxGradient, double targetV)
		{
			if (!CheckSecondaryConstraint)
				return 0;

			List<bool> conditionMeet = new List<bool>();
			if (branch.FixGradient)
				conditionMeet.Add(true);
			if (!branch.StartNodeIL.Iterate)
				conditionMeet.Add(true);
			if (!branch.EndNodeIL.Iterate)
				conditionMeet.Add(true);
			return (conditionMeet.Count >= 2)
				? 0
				: branch.MinHDueToConstraint(maxGradient, targetV);
		}

		private void SetNodeEquality(U node, InvertLevelIterateConfig config, int index, List<double[]> equalityMatrix,
			List<double> equalityVector)
		{
			// Only hard-fixed nodes add a row, and that row pins the one variable to the
			// configured level.
			if (config.FixCondition == NodeFixOption.HardFix)
			{
				var vectorIL = new double[DOF];
				vectorIL[index] = 1;
				equalityMatrix.Add(vectorIL);
				equalityVector.Add(config.InvertLevel);
			}
		}

		protected virtual void ComputeEquality(List<double[]> equalityMatrix, List<double> equalityVector)
		{
			equalityMatrix.Clear();
			equalityVector.Clear();
			for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
			{
				SetNodeEquality(SuperBranch.InternalBranches[i].StartNode, SuperBranch.InternalBranches[i].StartNodeIL,
					2 * i,
					equalityMatrix, equalityVector);
				SetNodeEquality(SuperBranch.InternalBranches[i].EndNode,
					SuperBranch.InternalBranches[i].EndNodeIL, 2 * i + 1, equalityMatrix, equalityVector);
			}

			// Fixed-gradient rows force start − end = gradient × length; for example, gradient
			// 0.01 over length 50 gives a fall of exactly 0.5.
			for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
			{
				if (SuperBranch.InternalBranches[i].FixGradient)
				{
					var vector = new double[DOF];
					vector[2 * i] = 1;
					vector[2 * i + 1] = -1;
					equalityMatrix.Add(vector);
					equalityVector.Add(SuperBranch.InternalBranches[i].Gradient *
					                   SuperBranch.InternalBranches[i].Length);
				}
			}
		}


		/// <summary>
		/// Requires at least one internal branch, since it reads InternalBranches[0]. Every row has
		/// the form row · x ≤ value.
		/// </summary>
		protected virtual void ComputeInEquality(List<double[]> inEqualityMatrix, List<double> inEqualityVector)
		{
			//first node. is there any higher il
			var firstNode = SuperBranch.InternalBranches[0].StartNode;
			var vector1 = new double[DOF];
			vector1[0] = 1;
			inEqualityMatrix.Add(vector1);
			// The first start level may not exceed the level already recorded for that node, or
			// its ground level if none is recorded.
			var firstIL = (NodeMaxInvertLevel.ContainsKey(firstNode))
				? NodeMaxInvertLevel[firstNode]
				: firstNode.GroundLevel;
			inEqualityVector.Add(firstIL);

			//neighbour length of superbranch
			for (int i = 0; i < SuperBranch.InternalBranches.Count - 1; i++)
			{
				var vector = new double[DOF];
				vector[2 * i + 1] = -1;
				vector[2 * (i + 1)] = 1;
				inEqualityMatrix.Add(vector);
				inEqualityVector.Add(0);
			}

			for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
			{
				// Free-gradient branches get two rows bounding the fall, minGradient × length ≤
				// start − end ≤ maxGradient × length, with the first row written negated.
				if (!SuperBranch.InternalBranches[i].FixGradient)
				{
					var vectorMin = new double[DOF];
					vectorMin[2 * i] = -1;
					vectorMin[2 * i + 1] = 1;
					inEqualityMatrix.Add(vectorMin);
					var minGradient = MinAllowedGradient(SuperBranch.InternalBranches[i]);
					inEqualityVector.Add(-minGradient * SuperBranch.InternalBranches[i].Length);

					var vectorMax = new double[DOF];
					vectorMax[2 * i] = 1;
					vectorMax[2 * i + 1] = -1;
					inEqualityMatrix.Add(vectorMax);
					var maxGradient = MaxAllowedGradient(SuperBranch.InternalBranches[i]);
					inEqualityVector.Add(maxGradient * SuperBranch.InternalBranches[i].Length);
				}
			}
		}

		private const double VelocityTol = 0.001;

		public static bool UpdateToSolution(ILinearProgramming solver, double tol)
		{
			if (solver.Condition == SolveCondition.Converged)
			{
				return true;
			}

			return false;
		}

		public SolveCondition Compute()
		{
			var equalityMatrix = new List<double[]>();
			var equalityVector = new List<double>();
			ComputeEquality(equalityMatrix, equalityVector);

			var inEqualityMatrix = new List<double[]>();
			var inEqualityVector = new List<double>();
			ComputeInEquality(inEqualityMatrix, inEqualityVector);

			var lowerBound = new double[DOF];
			var upperBound = new double[DOF];
			LowerUpperBound(lowerBound, upperBound);

			// Every variable has coefficient −1; if the solver minimizes FMin · x, this pushes all
			// levels as high as the constraints allow.
			var fmin = Enumerable.Repeat(-1.0, DOF).ToArray();

			Solver.FMin = fmin;
			Solver.LowerBound = lowerBound;
			Solver.UpperBound = upperBound;

			Solver.EqualityMatrix = ConvertToMatrix(equalityMatrix);
			Solver.InEqualityMatrix = ConvertToMatrix(inEqualityMatrix);
			Solver.EqualityVector = equalityVector.ToArray();
			Solver.InEqualityVector = inEqualityVector.ToArray();
			Solver.Solve();

			// Any condition other than Converged takes the minimum-level path.
			if (UpdateToSolution(Solver, Tolerance))
			{
				UpdateToBranch(Solver.Solution);
			}
			else
			{
				SetMinimumIL();
				SetEndInvertLevel();
			}

			// Runs after either path, so the recorded levels reflect whatever was written to the
			// branches.
			UpdateNodeILDictionary();
			return Solver.Condition;
		}

		/// <summary>
		/// Keeps, for each end node, the lowest end level seen so far across calls.
		/// </summary>
		private void UpdateNodeILDictionary()
		{
			for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
			{
				var node = SuperBranch.InternalBranches[i].EndNode;
				var ilConfig = SuperBranch.InternalBranches[i].EndNodeIL;
				if (NodeMaxInvertLevel.ContainsKey(node))
				{
					NodeMaxInvertLevel[node] = Math.Min(NodeMaxInvertLevel[node], ilConfig.InvertLevel);
				}
				else
				{
					NodeMaxInvertLevel.Add(node, ilConfig.InvertLevel);
				}
			}
		}

		/// <summary>
		/// Each end level that is not hard-fixed becomes the lower of ground minus minimum depth
		/// and the start level minus the steepest allowed fall. Example: ground 10.0 and depth 1.5
		/// give 8.5; start 9.0, max gradient 0.02 and length 40 give 8.2; the result is 8.2.
		/// </summary>
		private void SetMinimumIL()
		{
			for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
			{
				if (SuperBranch.InternalBranches[i].EndNodeIL.FixCondition != NodeFixOption.HardFix)
				{
					var branch = SuperBranch.InternalBranches[i];
					var minDepth = Math.Max(Constraint[branch.Mark].MinDepth, SuperBranch.InternalBranches[i].MinH);
					var endILMinDepth = SuperBranch.InternalBranches[i].EndNode.GroundLevel - minDepth;
					var endILMinGradient = SuperBranch.InternalBranches[i].StartNodeIL.InvertLevel - Constraint[branch.Mark].MaxGradient(SuperBranch.InternalBranches[i]) * SuperBranch.InternalBranches[i].Length  ;
					SuperBranch.InternalBranches[i].EndNodeIL.InvertLevel = Math.Min(endILMinDepth, endILMinGradient);
				}
			}
		}

		/// <summary>
		/// Marks every branch's gradient as following from its levels and, unless the gradient is
		/// fixed, refreshes Gradient from GradientReal.
		/// </summary>
		private void SetEndInvertLevel()
		{
			for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
			{
				SuperBranch.InternalBranches[i].FixGradientByFixInvertLevel = true;
				if (!SuperBranch.InternalBranches[i].FixGradient)
				{
					SuperBranch.InternalBranches[i].Gradient = SuperBranch.InternalBranches[i].GradientReal;
				}
			}
		}

		/// <summary>
		/// Unlike SetEndInvertLevel, this also refreshes Gradient for fixed-gradient branches.
		/// </summary>
		private void UpdateToBranch(double[] solution)
		{
			for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
			{
				SuperBranch.InternalBranches[i].StartNodeIL.InvertLevel = (solution[2 * i]);
				SuperBranch.InternalBranches[i].EndNodeIL.InvertLevel = (solution[2 * i + 1]);
				SuperBranch.InternalBranches[i].FixGradientByFixInvertLevel = true;

				SuperBranch.InternalBranches[i].Gradient = SuperBranch.InternalBranches[i].GradientReal;
			}
		}

		/// <summary>
		/// The column count comes from the first row, and an empty list gives a 0×0 matrix.
		/// </summary>
		private static double[,] ConvertToMatrix(List<double[]> list)
		{
			if (list.Count == 0)
				return new double[0, 0];
			var rtnMatrix = new double[list.Count, list[0].Length];
			for (int i = 0; i < list.Count; i++)
			{
				for (int j = 0; j < list[0].Length; j++)
				{
					rtnMatrix[i, j] = list[i][j];
				}
			}

			return rtnMatrix;
		}
	}
}
