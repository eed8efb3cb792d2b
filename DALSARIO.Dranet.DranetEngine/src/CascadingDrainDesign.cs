/*
 * Designs the invert levels of a chain of drains by splitting it into runs of consecutive drains
 * of the same type. Normal runs go to a separate invert-level minimizing solver, with a second
 * solver tried when the first does not converge. Each cascading drain instead gets a gradient
 * found by bisection and a stepped profile built for it. NodeMaxLevel is shared with those solvers
 * and updated here, so each node's lowest invert level carries down to the drains designed after
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.DataSharing.Algorithm;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Geometry.EquationSolver;
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.Solvers;

namespace DALSARIO.Dranet.DranetEngine
{
	public class CascadingDrainDesign
	{
		public SuperBranch<Sump, Drain> SuperBranch { get; private set; }
		public Dictionary<string, DrainDesignConstraint> Constraint { get; private set; }
		private const double VelocityTol = 1E-3;
		public Dictionary<Sump, InvertLevelIterateConfig> NodeMaxLevel { get; }
		public bool CheckSecondaryConstraint { get;  }

		public CascadingDrainDesign(SuperBranch<Sump, Drain> superBranch, Dictionary<string, DrainDesignConstraint> constraint, 
										Dictionary<Sump, InvertLevelIterateConfig> nodeMaxLevel, bool checkSecondaryConstraint)
		{
			SuperBranch = superBranch;
			Constraint = constraint;
			NodeMaxLevel = nodeMaxLevel;
			CheckSecondaryConstraint = checkSecondaryConstraint;
		}
		
		private static double FindMinimumGradient(Dictionary<string, DrainDesignConstraint> drainDesignConstraints, 
													Drain drain)
		{
			if (drain.FixGradient)
			{
				return drain.Gradient;
			}

			if (!drain.StartNodeIL.Iterate && !drain.EndNodeIL.Iterate)
			{
				return drain.GradientReal;
			}
			
			// Takes the larger of the constraint's minimum gradient and the gradient giving
			// slightly more than the minimum velocity, so a converged velocity check can only
			// raise the lower bound.
			double g1 = drainDesignConstraints[drain.Mark].MinGradient(drain);
			var solStatus = drain.ComputeGradient(drainDesignConstraints[drain.Mark].MinVelocity * (1 + VelocityTol));
			if (solStatus.Key == SolutionCondition.Converge)
			{
				g1 = Math.Max(g1, solStatus.Value);
			}
			return g1;
		}

		private static double FindMaximumGradient(Dictionary<string, DrainDesignConstraint> drainDesignConstraints, 
													Drain drain)
		{
			if (drain.FixGradient)
			{
				return drain.Gradient;
			}
			
			if (!drain.StartNodeIL.Iterate && !drain.EndNodeIL.Iterate)
			{
				return drain.GradientReal;
			}
			
			// Mirror of the minimum: the velocity-based gradient can only lower the constraint's
			// maximum, and is ignored if it does not converge.
			double g2 = drainDesignConstraints[drain.Mark].MaxGradient(drain);
			var solStatus = drain.ComputeGradient(drainDesignConstraints[drain.Mark].MaxVelocity);
			if (solStatus.Key == SolutionCondition.Converge)
			{
				g2 = Math.Min(g2, solStatus.Value);
			}
			return g2;
		}


		private void ComputeCascadingDrain(Drain drain)
		{
			double minGrad = FindMinimumGradient(Constraint, drain);
			double maxGrad = FindMaximumGradient(Constraint, drain);

			// Starting at minGrad means the first pass tests the lower bound itself: if it already
			// carries the peak flow, maxGrad becomes minGrad and the loop ends after one pass.
			double middleGrad = minGrad;

			double cascadeDepthConstraint = Math.Max(Constraint[drain.Mark].MinDepth, drain.MinH);
			// Cover is the larger of the constraint depth and the drain's MinH, e.g. ground 10 and
			// cover max(0.6, 0.8) gives 9.2, lowered to 9.0 if the start node already has 9.0
			// recorded; a start level that is not iterated is used as given.
			double startIL = drain.StartNodeIL.Iterate ? NodeMaxLevel.ContainsKey(drain.StartNode) ? Math.Min(NodeMaxLevel[drain.StartNode].InvertLevel, drain.StartNode.GroundLevel - cascadeDepthConstraint) : drain.StartNode.GroundLevel - cascadeDepthConstraint : drain.StartIL;
			
			do
			{
				ComputeCascadingDrain(drain, middleGrad, startIL);
				if (drain.DrainCapacity >= drain.PeakFlowM3s)
				{
					maxGrad = middleGrad;
				}
				else
				{
					minGrad = middleGrad;
				}
				middleGrad = (maxGrad + minGrad) / 2;
			} while (maxGrad - minGrad > 1E-5);
			// Rerun at maxGrad, the side that last carried the peak flow, so the drain keeps a
			// sufficient design and not the last midpoint tried.
			ComputeCascadingDrain(drain, maxGrad, startIL);

			// Under Auto, a profile with no steps is dropped so the drain is treated as
			// uncascaded.
			if (Constraint[drain.Mark].CascadingDrainApply == CascadingOptionEnum.Auto && drain.CascadeDrainInfo != null &&
			    drain.CascadeDrainInfo.StepNumber == 0)
			{
				drain.CascadeDrainInfo = null;
			}
			
			drain.FixBranchSizeBecauseOK = true;
		}

		private void ComputeCascadingDrain(Drain drain, double gradient, double startIL)
		{
			// Set first because ConstructCascadingDrain reads drain.Gradient, not its gradient
			// argument.
			drain.Gradient = gradient;
			var cascadeDrain = ConstructCascadingDrain(Constraint, drain, gradient, startIL);
			drain.CascadeDrainInfo = cascadeDrain;
			if (drain.StartNodeIL.Iterate)
			{
				drain.StartNodeIL.InvertLevel = cascadeDrain.StartIL;
			}

			if (drain.EndNodeIL.Iterate)
			{
				// EndNode can be set with higher IL than LastIL if there is a cascade, because need to prevent cascade brick base by upstream ground level
				double endIL = Math.Min(cascadeDrain.LastIL(), startIL);
				// When cover at the end is below MinH, the end is pinned to ground minus MinH and
				// the start is rebuilt from the gradient, e.g. length 50, gradient 0.02 and end
				// 8.0 give start 9.0.
				if (drain.EndNode.GroundLevel - endIL < drain.MinH)
				{
					drain.EndNodeIL.InvertLevel = drain.EndNode.GroundLevel - drain.MinH;
					if (drain.StartNodeIL.Iterate)
					{
						drain.StartNodeIL.InvertLevel = drain.Length * gradient + drain.EndNodeIL.InvertLevel;
						drain.CascadeDrainInfo.StartIL = drain.StartNodeIL.InvertLevel;     //also edit this start IL just incase it is used in Excel plot
						drain.CascadeDrainInfo.EndMaxIL = drain.EndNodeIL.InvertLevel;
					}
				}
				else
				{
					drain.EndNodeIL.InvertLevel = endIL;
				}
			}
						
			// Keeps the lower of the stored and new end levels per node, so several drains
			// entering one node leave the deepest invert for downstream design.
			if (NodeMaxLevel.ContainsKey(drain.EndNode))
			{
				NodeMaxLevel[drain.EndNode] = drain.EndNodeIL.InvertLevel < NodeMaxLevel[drain.EndNode].InvertLevel
					? drain.EndNodeIL : NodeMaxLevel[drain.EndNode];
			}
			else
			{
				NodeMaxLevel.Add(drain.EndNode, drain.EndNodeIL);
			}
			
			//This drain is already set with IL limit, so we need to prevent Compute moving the drain IL again
			drain.FixGradientByFixInvertLevel = true;
		}

		public static CascadingDrain ConstructCascadingDrain(Dictionary<string, DrainDesignConstraint> drainDesignConstraints, Drain drain, double gradient, double startIL)
		{
			// An iterated end needs only MinH of cover; a fixed end keeps its own depth.
			double minGroundCover = drain.EndNodeIL.Iterate ? drain.MinH : drain.EndNodeDepth;
			var cascadeDrain =
				new CascadingDrain(drainDesignConstraints[drain.Mark].CascadingDrop, drain.Length,
						drain.Gradient, startIL, drain.EndNode.GroundLevel - minGroundCover);
			cascadeDrain.Compute();
			return cascadeDrain;
			
		}
		
		internal  enum DrainType
		{
			Normal,
			Cascading
		}

		internal static DrainType FindDrainType(Dictionary<string, DrainDesignConstraint> drainDesignConstraints, Drain drain)
		{
			// Culverts are never cascaded, whatever the constraint says.
			if(drain.GetType() == typeof(PipeCulvert) || drain.GetType() == typeof(BoxCulvert))
				return DrainType.Normal;
			var constraint = drainDesignConstraints[drain.Mark];
			switch (constraint.CascadingDrainApply)
			{
				case CascadingOptionEnum.Auto:
					// Ground slope along the drain, e.g. 12 to 10 over 40 m gives 0.05, cascading
					// if the constraint allows only 0.03.
					if ((drain.StartNode.GroundLevel - drain.EndNode.GroundLevel) / drain.Length > constraint.MaxGroundLevelGradient)
					{
						return DrainType.Cascading;
					}
					else
					{
						return DrainType.Normal;
					}
				case CascadingOptionEnum.AlwaysDont:
					return DrainType.Normal;
				case CascadingOptionEnum.AlwaysApply:
					return DrainType.Cascading;
				default:
					return DrainType.Normal;
			}
		}

		private List <KeyValuePair<List<Drain>, DrainType>> GenerateDrains(List<Drain> drains)
		{
			//Generate list divided with subclass drain, meaning drain between A and B with no cascade will be put as one list
			//the other list will be drain with subclass cascade drain, etc
			var result = new List<KeyValuePair<List<Drain>, DrainType>>();
			// Order is kept and only adjacent drains merge, so types N, N, C, N give three groups:
			// [N, N], [C], [N].
			foreach (var drain in drains)
			{
				var drainType = FindDrainType(Constraint, drain);
				if (result.Count == 0)
				{
					var keyValuePair = new KeyValuePair<List<Drain>, DrainType>(new List<Drain>{drain}, drainType);
					result.Add(keyValuePair);
				}
				else
				{
					if (result.Last().Value == drainType)
					{
						result.Last().Key.Add(drain);
					}
					else
					{
						var keyValuePair = new KeyValuePair<List<Drain>, DrainType>(new List<Drain>{drain}, drainType);
						result.Add(keyValuePair);
					}
				}
			}

			return result;
		}

		public void Design()
		{
			
			var drainLists = GenerateDrains(SuperBranch.InternalBranches);
			
			foreach (var drainList in drainLists)
			{
				if (drainList.Value == DrainType.Normal)
				{
					SuperBranch<Sump, Drain> subBranch = new SuperBranch<Sump, Drain>(drainList.Key);
					ILMinimizeBase<Sump, Drain,DrainDesignConstraint> designAlgorithm =
						new ILMinimizeBase<Sump, Drain, DrainDesignConstraint>(subBranch, Constraint, NodeMaxLevel, CheckSecondaryConstraint);
					SolveCondition condition = designAlgorithm.Compute();
					//Just for fail solve, try the other solver
					if (condition != SolveCondition.Converged)
					{
						// The fallback runs on the same sub-branch and shared NodeMaxLevel, so it
						// starts from whatever state the failed attempt left.
						designAlgorithm = new ILMinimizeConstGradient<Sump, Drain, DrainDesignConstraint>(subBranch, Constraint, NodeMaxLevel, CheckSecondaryConstraint);
						designAlgorithm.Compute();
					}
				}
				else
				{
					// Cascading drains are designed one at a time in branch order, each reading
					// the node levels its predecessors recorded.
					drainList.Key.ForEach(ComputeCascadingDrain);
				}
			}
		}
		
	}
}
