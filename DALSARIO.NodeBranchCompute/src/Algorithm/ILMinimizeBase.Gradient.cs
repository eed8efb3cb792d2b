using DALSARIO.Geometry.EquationSolver;
using System;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
	/// <summary>
	/// Gradient limits of the base pass: the constraint's gradient range narrowed to the gradients
	/// that keep the velocity inside its limits (with the VelocityTol margin) and that carry the
	/// flow. ILMinimizeConstGradient, the fallback, keeps the constraint's range alone.
	/// </summary>
	public partial class ILMinimizeBase<U, T, W>
	{
		protected virtual double MinAllowedGradient(T branch)
		{
			var constraint = Constraint[branch.Mark];
			var minGradient = Math.Max(constraint.MinGradient(branch), branch.MinGradientDueToCapacity());
			var byVelocity = branch.ComputeMinGradient(constraint.MinVelocity * (1 + VelocityTol));
			return byVelocity.Key == SolutionCondition.Converge ? Math.Max(minGradient, byVelocity.Value) : minGradient;
		}

		protected virtual double MaxAllowedGradient(T branch)
		{
			var constraint = Constraint[branch.Mark];
			var byVelocity = branch.ComputeMaxGradient(constraint.MaxVelocity * (1 - VelocityTol));
			return byVelocity.Key == SolutionCondition.Converge
				? Math.Min(constraint.MaxGradient(branch), byVelocity.Value)
				: constraint.MaxGradient(branch);
		}
	}
}
