/*
 * Stores the per-mark limits that the cascading design reads: velocity bounds, depth, cascade step
 * drop and the ground slope that triggers cascading. Gradient limits are not stored here but taken
 * from each drain's own configuration and inverted. The obsolete factory fills the limits from
 * parameter objects, scaling culvert values and inverting the ground gradient.
 */
using System;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.Parameters.DraNet;
using DALSARIO.Parameters.DraNet.Drain;

namespace DALSARIO.Dranet.DranetEngine
{
	/// <summary>
	/// Design limits for drains sharing one mark; the dictionaries above look them up by
	/// Drain.Mark.
	/// </summary>
	public class DrainDesignConstraint:IGravityDesignConstraint<Sump, Drain>
	{
		public CascadingOptionEnum CascadingDrainApply { get; set; }
		/// <summary>
		/// Passed to each CascadingDrain as the drop used to build its steps.
		/// </summary>
		public double CascadingDrop { get; set; }
		public double MinimumCoverCulvert { get; set;}
		public double MinDepthValue { get; set; }
		public double MinDepth => MinDepthValue;
		public double MaxDepth { get; set; }
		public double MinVelocity { get; set; }
		public double MaxVelocity { get; set; }


		private struct DrainParams
		{
			public double MinGradient { get; set; }
			public double MaxGradient { get; set; }

			public static DrainParams Convert<T>(Drain<T> input) where T : DrainDimension<T> => new DrainParams { MinGradient = input.MinGradient, MaxGradient = input.MaxGradient };
		}
		

		/// <summary>
		/// DrainConfig holds gradients as 1 in N, so N = 200 gives 0.005.
		/// </summary>
		public double MinGradient(Drain d) => 1 / d.DrainConfig.MinGradient;
		public double MaxGradient(Drain d) => 1 / d.DrainConfig.MaxGradient;
		
		/// <summary>
		/// Compared in FindDrainType against ground fall divided by drain length; the factory
		/// stores 1 / N, so N = 50 gives 0.02.
		/// </summary>
		public double MaxGroundLevelGradient { get; set; }

		/// <summary>
		/// A true cascading flag maps to Auto and false to AlwaysDont; culvert cover and depth are
		/// multiplied by 1000, so 0.6 becomes 600.
		/// </summary>
		[Obsolete("Only for mits 1!! mits 2 shouldn't use this anymore")]
		public static DrainDesignConstraint ConstructConstraintObject(Design paraDesign, DrainTypes paraDrainTypes) =>
			new DrainDesignConstraint
			{
				CascadingDrop = paraDesign.CascadingDrop,
				CascadingDrainApply = paraDesign.CascadingDrainApply ? CascadingOptionEnum.Auto : CascadingOptionEnum.AlwaysDont,
				MaxGroundLevelGradient = 1.0 / paraDesign.MaxGroundLevelGradient,
				MaxVelocity = paraDesign.MaxVelocity,
				MinVelocity = paraDesign.MinVelocity,
				MinimumCoverCulvert = paraDesign.MinCoverCulvert * 1000.0,
				MaxDepth = paraDesign.MaxDepthCulvert * 1000.0
			};
	}
}
