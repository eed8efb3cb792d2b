/*
 * Designs a sewer network as a singly connected branch system and checks the outcome against
 * per-sewer constraints looked up by each sewer's Mark. Design runs the base design and then wraps
 * BranchList in a Result. UpdateInternalCalculation recomputes accumulated population equivalents
 * manhole by manhole before the base invert-level pass. Every IsOK overload funnels into the
 * static out-parameter version, which gives each sewer its first failed check and each manhole a
 * result; the list overload then reduces these to one overall verdict.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute;
using DALSARIO.SewNet.SewNetEngine.DesignParameters;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.Helpers;

namespace DALSARIO.SewNet.SewNetEngine
{
    [System.Obsolete]
    public class SewerSystemDesign
	: SinglyConnectedSystemDesign<ManHole, Sewer, ISewnetDesignParameter, SewerDesignConstraint>
	{
		/// <summary>
		/// get or set specific result generated during the design process
		/// </summary>
		public Result Result { get; set; }

		/// <summary>
		/// Constraints are keyed by sewer Mark, so a sewer whose Mark is missing from the
		/// dictionary makes the static IsOK throw KeyNotFoundException.
		/// </summary>
		public SewerSystemDesign(Dictionary<string, SewerDesignConstraint> constraint,
			ISewnetDesignParameter sewnetDesignParameter)
			: base(sewnetDesignParameter, constraint, true, new MarkEqualityComparer<ManHole>())
		{
		}

		/// <summary>
		/// The main design work is done here
		/// </summary>
		public override void Design()
		{
			base.Design();
			GetAllStartingNode(BranchList, EqualityComparer);
			// Result is built only after the base design has run, so it reflects the designed
			// BranchList.
			Result = new Result(BranchList);
		}
		
		/// <summary>
		/// Visits manholes level by level from a reverse breadth-first ordering that starts at the
		/// last nodes; the totals read upstream manholes' values, so the ordering must place those
		/// manholes before their downstream manhole.
		/// </summary>
		private void ComputeCummulativePe()
		{
			BreadthFirstOrderCompute<ManHole,Sewer> compute =
				new BreadthFirstOrderCompute<ManHole, Sewer>(BranchList, null);
			var nodeWithList = compute.GetRerverseOrder(compute.LastNodes());
			
			foreach (KeyValuePair<int, List<ManHole>> keyValueNode in nodeWithList)
			{
				SetCummulativePE(compute, nodeWithList, keyValueNode);
			}
		}

		private static void SetCummulativePE(BreadthFirstOrderCompute<ManHole, Sewer> compute,
			SortedDictionary<int, List<ManHole>> nodeWithList,
			KeyValuePair<int, List<ManHole>> keyValueNode)
		{
			var i = keyValueNode.Key;
			foreach (ManHole manHole in nodeWithList[i])
			{
				//find the the upstream nodes that are directly join to this node
				var upstreamNodes = compute.NodeConnection[manHole].Where(sw1 => sw1.EndNode.Mark == manHole.Mark)
					.ToList();
				// Example: a manhole fed by two sewers with PE 10 and 20, whose start manholes
				// hold CumulativePE 100 and 0, gets 10 + 100 + 20 + 0 = 130.
				manHole.CumulativePE = upstreamNodes.Sum(sewer =>
					sewer.GetNextNode(manHole).CumulativePE + sewer.PE);

				// Only gravity sewers contribute, so a pumped incoming sewer drops both its own PE
				// and everything accumulated above it from this total.
				manHole.ModifiedPEOfGravitySewers = upstreamNodes.Where(c => c.IsGravitySewer).Sum(s =>
					s.GetNextNode(manHole).ModifiedPEOfGravitySewers + s.PE);
				// PumpFlow is not accumulated: it sums only the incoming sewers' own PumpFlow, not
				// the upstream manholes' PumpFlow.
				manHole.PumpFlow = upstreamNodes.Sum(sewer => sewer.PumpFlow);
			}
		}

		public override ConstraintCheckingResult<ManHole, Sewer> IsOK()
		{
			return IsOK(Constraint, BranchList);
		}


		/// <summary>
		/// Update the nodal and pipe calculation due to flow variation.
		/// </summary>
		public override void UpdateInternalCalculation()
		{
			ComputeCummulativePe();
			base.ComputeInvertLevel2();
		}

		/// <summary>
		/// A function to check whether the designed system meets the design criteria or not.
		/// </summary>
		/// <param name="sumpResult">constraint checks of each sump with defined lambda functions</param>
		/// <param name="branchResult">constraint checks of each branch with defined lambda functions</param>
		public override void IsOK(out Dictionary<ManHole, ConstraintCheckEnum> sumpResult,
			out Dictionary<Sewer, ConstraintCheckEnum> branchResult)
		{
			IsOK(Constraint, BranchList, out sumpResult, out branchResult);
		}

		internal static ConstraintCheckingResult<ManHole, Sewer> IsOK(Dictionary<string, SewerDesignConstraint> constraint,
			params Sewer[] sewerList)
		{
			// Wraps the params array in a list so single sewers can be checked through the same
			// path.
			return IsOK(constraint, sewerList.ToList());
		}

		private static ConstraintCheckEnum ILCheck(Dictionary<ManHole, double> ilMax, ManHole startSump,
			InvertLevelIterateConfig startSumpIL)
		{
			if (!ilMax.ContainsKey(startSump))
			{
				return ConstraintCheckEnum.OK;
			}
			// A start node with no computed minimum passes. Otherwise it fails when the minimum is
			// below the sewer's start invert level beyond a 1e-08 tolerance; e.g. a minimum of 9.5
			// against a start level of 9.6 gives IncomingILsLower.
			return !(ilMax[startSump] >= startSumpIL.InvertLevel - 1e-08) ? ConstraintCheckEnum.IncomingILsLower : ConstraintCheckEnum.OK;
		}

		internal static ConstraintCheckingResult<ManHole, Sewer> IsOK(Dictionary<string, SewerDesignConstraint> constraint,
			List<Sewer> sewerList)
		{
			IsOK(constraint, sewerList, out var manholeCheckList, out var sewerCheckList);

			// Manhole failures take precedence over sewer failures; within each dictionary the
			// first non-OK value in enumeration order is the reported verdict.
			var sump = manholeCheckList.Values.FirstOrDefault(check => check != ConstraintCheckEnum.OK);

			if (sump != ConstraintCheckEnum.OK)
			{
				return new ConstraintCheckingResult<ManHole, Sewer>(manholeCheckList, sewerCheckList, sump);
			}

			var branch = sewerCheckList.Values.FirstOrDefault(check => check != ConstraintCheckEnum.OK);

			if (branch != ConstraintCheckEnum.OK)
			{
				return new ConstraintCheckingResult<ManHole, Sewer>(manholeCheckList, sewerCheckList, branch);
			}

			return new ConstraintCheckingResult<ManHole, Sewer>(manholeCheckList, sewerCheckList, ConstraintCheckEnum.OK);
		}

		/// <summary>
		/// A function to check whether the sewer is totally accommodative to design requirement or not.
		/// </summary>
		/// <param name="constraint"></param>
		/// <param name="sewerList"></param>
		/// <param name="manholeCheckList"></param>
		/// <param name="sewerCheckList"></param>
		public static void IsOK(Dictionary<string, SewerDesignConstraint> constraint, List<Sewer> sewerList,
			out Dictionary<ManHole, ConstraintCheckEnum> manholeCheckList,
			out Dictionary<Sewer, ConstraintCheckEnum> sewerCheckList)
		{
			// Minimum invert levels are computed once for the whole list so each sewer's start
			// node can be compared against them below.
			NodeILEnd<ManHole, Sewer> compute = new NodeILEnd<ManHole, Sewer>(sewerList);
			compute.MinimumILComputation();
			var nodeILLevel = compute.NodeILs;
			// ToDictionary throws ArgumentException if the same sewer appears twice in sewerList.
			sewerCheckList = sewerList.ToDictionary(sw => sw, sw1 =>
			{
				{
					// Checks run in a fixed order and the first failure becomes the sewer's
					// result: base branch check, velocity range, capacity, then start-node invert
					// level.
					ConstraintCheckEnum check = SinglyConnectedSystemDesign<ManHole, Sewer, ISewnetDesignParameter, SewerDesignConstraint>.IsBranchOK(constraint[sw1.Mark],
						sw1);
					if (check != ConstraintCheckEnum.OK)
					{
						return check;
					}
				}

				if (ConstraintHelper.SmallerThan(sw1.MinVelocity(), constraint[sw1.Mark].MinVelocity) ||
				    ConstraintHelper.BiggerThan(sw1.MaxVelocity(), constraint[sw1.Mark].MaxVelocity))
				{
					// Velocity and capacity failures also clear FixBranchSizeBecauseOK on the
					// sewer, so checking changes sewer state.
					sw1.FixBranchSizeBecauseOK = false;
					return ConstraintCheckEnum.VelocityOutOfRange;
				}

				// Peak flow must fit within both the old and the new pipe capacity.
				if (sw1.PeakFlow > sw1.OldPipeCapacity() || sw1.PeakFlow > sw1.NewPipeCapacity())
				{
					sw1.FixBranchSizeBecauseOK = false;
					return ConstraintCheckEnum.PeakFlowHigherThanCapacity;
				}

				var ILCheckResult = ILCheck(nodeILLevel, sw1.StartNode, sw1.StartNodeIL);

				if (ILCheckResult != ConstraintCheckEnum.OK)
				{
					return ILCheckResult;
				}

				return ConstraintCheckEnum.OK;
			});

			var sumpCheck =
				from dr in sewerList
				from manhole in new List<ManHole> { dr.StartNode, dr.EndNode }
				select manhole;

			// Distinct uses ManHole's default equality rather than the Mark comparer passed to the
			// constructor.
			var mhCheck = sumpCheck.Distinct();

			// Every manhole is recorded as OK; no per-manhole check is applied here.
			manholeCheckList = mhCheck.ToDictionary(sump => sump, sump => ConstraintCheckEnum.OK);
		}
    }
}
