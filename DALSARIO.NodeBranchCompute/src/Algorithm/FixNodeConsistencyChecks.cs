/*
 * Walks a gravity network downstream from its upstream leaf nodes and collects node pairs whose
 * fixed invert levels break the design rules. InConsistentNodes builds a node-to-branches map with
 * NodeAnalysis and picks each node whose single connected branch starts there. It derives a
 * minimum-cover invert level from that node's ground level and hands it to the recursive
 * CollectAllInconsistentNode. That method checks each branch and passes an updated limit on to the
 * branches leaving its end node. A pair (start, end) marks a branch that does not fall, and a pair
 * (start, start) marks a fixed-size branch whose start sits too high.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.DesignParameters;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
	public class FixNodeConsistencyChecks<U, T, V, W> 
		where U : IGravityNode
		where T : class, IGravityBranch<U>
		where V : IDesignParameter<U, T>
		where W : IGravityDesignConstraint<U, T>
	{
		private readonly IEqualityComparer<U> _comparer;
		
		public List<T> BranchList { get; }
		public Dictionary<string, W> Constraint { get; }

		public FixNodeConsistencyChecks(Dictionary<string, W> constraint, IEqualityComparer<U> comparer,
			params T[] branchList)
			: this(constraint, comparer, branchList.ToList())
		{ }

		public FixNodeConsistencyChecks(Dictionary<string, W> constraint, IEqualityComparer<U> comparer,
			List<T> branchList)
		{
			_comparer = comparer;
			Constraint = constraint;
			BranchList = branchList;
		}

		/// <summary>
		/// Slack allowed above the minimum-cover level before a start node is flagged.
		/// </summary>
		private static double Tolerance = 1e-6;

		private static void CollectAllInconsistentNode(
			Dictionary<U, List<T>> nodeTreeLinks,
			T currBranch, double minIL, List<KeyValuePair<U, U>> incosistentNodes)
		{
			var startNode = currBranch.StartNode;
			var startIL = currBranch.StartNodeIL;
			var endNode = currBranch.EndNode;
			var endIL = currBranch.EndNodeIL;
			// Checked only when both ends are fixed (not iterated); equal levels also count as
			// inconsistent.
			if (!startIL.Iterate && !endIL.Iterate && startIL.InvertLevel <= endIL.InvertLevel)
			{
				incosistentNodes.Add(new KeyValuePair<U, U>(startNode, endNode));
			}

			if (currBranch.FixBranchSize && !startIL.Iterate && startIL.InvertLevel > minIL + Tolerance)
			{
				incosistentNodes.Add(new KeyValuePair<U, U>(startNode, startNode));
			}

			var startNodeEndLink = nodeTreeLinks[endNode].Where(br =>
					br.EndNode.Mark == endNode.Mark && !br.EndNodeIL.Iterate)
				.ToList();
			// The limit for the next branches is the lowest fixed end level among branches
			// arriving at this end node, or the inherited limit when none is fixed.
			var newMinIL = (startNodeEndLink.Any()) ? startNodeEndLink.Min(br => br.EndNodeIL.InvertLevel) : minIL;

			var endNodeSuperBranch =
				nodeTreeLinks[endNode].Where(br => br.StartNode.Mark == endNode.Mark).ToList();
			if (!endNodeSuperBranch.Any())
				return;
			foreach (var tenaga in endNodeSuperBranch)
			{
				CollectAllInconsistentNode(nodeTreeLinks, tenaga, newMinIL, incosistentNodes);
			}
		}

		public List<KeyValuePair<U, U>> InConsistentNodes()
		{
			var nodeTreeLinks = NodeAnalysis<U, T>.ComputeConnection(BranchList, _comparer);
			var startNodes = nodeTreeLinks
				.Where(keyValue => keyValue.Value.Count == 1 && 
				                   keyValue.Key.Mark == keyValue.Value[0].StartNode.Mark).
				ToList();
			List<KeyValuePair<U, U>> incosistentNodes = new List<KeyValuePair<U, U>>();
			foreach (var startNode in startNodes)
			{
				foreach (var brConnected in nodeTreeLinks[startNode.Key])
				{
					// Example: ground 10.0, MinDepth 1.2 and branch MinH 1.5 give minIL 10.0 − 1.5
					// = 8.5.
					var minVDepth = Math.Max(Constraint[brConnected.Mark].MinDepth, brConnected.MinH);
					var minIL = startNode.Key.GroundLevel - minVDepth;
					CollectAllInconsistentNode(nodeTreeLinks, brConnected, minIL, incosistentNodes);
				}
			}

			var comparer = ListEqualityComparer<U>.Create();
			// Paths that reach the same branch more than once add repeat pairs, which Distinct
			// removes here.
			return incosistentNodes.Distinct(comparer).ToList();
		}
	}
}
