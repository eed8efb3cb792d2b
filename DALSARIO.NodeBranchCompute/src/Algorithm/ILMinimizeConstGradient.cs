/*
 * Supplies the gradient limits for ILMinimizeBase's inequality rows straight from each branch's
 * design constraint, looked up by the branch Mark, so the solve uses the constraint's own minimum
 * and maximum gradients.
 */
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
	[Obsolete]
	public class ILMinimizeConstGradient<U, T, W> : ILMinimizeBase<U, T, W>
		where U : IGravityNode, IMESSerialize
		where T : IGravityBranch<U>, IMESSerialize
		where W : IGravityDesignConstraint<U, T>
	{
		public ILMinimizeConstGradient(SuperBranch<U, T> superBranch,
			Dictionary<string, W> constraint,
			Dictionary<U, double> nodeMaxIL, bool checkSecondaryConstraint)
			: base(superBranch, constraint, nodeMaxIL, checkSecondaryConstraint)
		{ }

		/// <summary>
		/// A Mark missing from Constraint throws KeyNotFoundException.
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
