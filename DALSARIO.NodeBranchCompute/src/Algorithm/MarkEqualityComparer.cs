/*
 * Treats two nodes as the same key when their Marks are equal, and hashes on Mark alone.
 */
using System.Collections.Generic;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
	public class MarkEqualityComparer<U> : IEqualityComparer<U> where  U : INode
	{
		public bool Equals(U x, U y)
		{
			return object.Equals(x.Mark, y.Mark);
		}

		public int GetHashCode(U obj)
		{
			return obj.Mark.GetHashCode();
		}
	}
}
