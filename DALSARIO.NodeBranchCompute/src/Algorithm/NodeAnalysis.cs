/*
 * Builds an adjacency map from each node to every branch touching it, whether incoming or
 * outgoing.
 */
using System.Collections.Generic;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
	public class NodeAnalysis<U, T>
		where U : INode
		where T : IBranch<U>
	{
		public static Dictionary<U, List<T>> ComputeConnection(IEnumerable<T> treeList, IEqualityComparer<U> comparer = null)
		{
			// By default nodes are keyed by Mark, so separate node objects with the same Mark
			// share one list.
			var nodeConnection = new Dictionary<U, List<T>>(comparer ??  new MarkEqualityComparer<U>());
			foreach (var branch in treeList)
			{
				if (!nodeConnection.ContainsKey(branch.StartNode))
					nodeConnection.Add(branch.StartNode, new List<T>());
				nodeConnection[branch.StartNode].Add(branch);
				if (!nodeConnection.ContainsKey(branch.EndNode))
					nodeConnection.Add(branch.EndNode, new List<T>());
				nodeConnection[branch.EndNode].Add(branch);
			}

			return nodeConnection;
		}
	}
}
