/*
 * Records the lowest end invert level reached at each node of a network, then reports whether a
 * given level differs from it, meaning a drop at that node. MinimumILComputation must run before
 * the instance GotDrop, which reads NodeILs.
 */
using System;
using DALSARIO.NodeBranchCompute.Data;
using System.Collections.Generic;
using DALSARIO.NodeBranchCompute.DesignParameters;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
	public class NodeILEnd<U, T>
		where U : IGravityNode
		where T : class, IGravityBranch<U>
	{
		public List<T> Network { get; }

		public Dictionary<U, double> NodeILs { get; private set; }

		public NodeILEnd(List<T> network)
		{
			Network = network;
		}

		public Dictionary<U, double> MinimumILComputation()
		{
			// Replaced on each call, so results from an earlier run are not kept.
			NodeILs = new Dictionary<U, double>();
			foreach (var i in Network)
			{
				if (NodeILs.ContainsKey(i.EndNode))
				{
					NodeILs[i.EndNode] = Math.Min(NodeILs[i.EndNode], i.EndNodeIL.InvertLevel);
				}
				else
				{
					NodeILs.Add(i.EndNode, i.EndNodeIL.InvertLevel);
				}
			}

			return NodeILs;
		}

		public static Tuple<bool, double> GotDrop(InvertLevelIterateConfig previousIL,
			 InvertLevelIterateConfig currIL)
		{
			if (previousIL == null)
				return new Tuple<bool, double>(false, 0);
			// Only differences over 0.5 count; for example, previous 10.0 and current 9.2 give
			// (true, 0.8), and a rise gives a negative value.
			if (Math.Abs(previousIL.InvertLevel - currIL.InvertLevel) > 0.5)
			{
				return new Tuple<bool, double>(true, previousIL.InvertLevel - currIL.InvertLevel);
			}

			return new Tuple<bool, double>(false, 0);
		}

		public Tuple<bool, double> GotDrop(U node,
			InvertLevelIterateConfig ilConfig)
		{
			// Any difference above 1e-8 from the recorded minimum counts, and nodes with no record
			// give (false, 0).
			if(NodeILs.ContainsKey(node)&& Math.Abs(NodeILs[node] - ilConfig.InvertLevel) > 1e-8)
			{
				return new Tuple<bool, double>(true, NodeILs[node] - ilConfig.InvertLevel);
			}
			return new Tuple<bool, double>(false, 0);
		}
	}
}
