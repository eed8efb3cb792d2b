/*
 * Aggregates the invert levels or depths that the branches meeting at one node give for that node.
 * ILFunc gathers EndIL from each branch ending at the node and StartIL from each branch starting
 * there, maps each value through a selector and reduces the list. The public methods only choose
 * the selector and the reducer.
 */
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.DesignParameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
	public class NodeAnalysisExtension<U, T>
		where U : IGravityNode
		where T : IBranch3D<U>
	{
		private static double ILFunc(Dictionary<U, List<T>> nodeConnection, U mh,
			Func<U, double, double> variables, Func<List<double>, double> listFunc)
		{
			// A missing node, or one with no matching branch, returns 0, which cannot be told
			// apart from a real level of 0.
			if (!nodeConnection.ContainsKey(mh))
				return 0;
			List<double> rtnList = new List<double>();
			foreach (var sw in nodeConnection[mh].Where(sw => sw.EndNode.Mark == mh.Mark))
				rtnList.Add(variables(sw.EndNode, sw.EndIL));
			foreach (var sw in nodeConnection[mh].Where(sw => sw.StartNode.Mark == mh.Mark))
				rtnList.Add(variables(sw.StartNode, sw.StartIL));
			if (rtnList.Count == 0)
				return 0;
			return listFunc(rtnList);
		}

		/// <summary>
		/// This overload has no guards: a missing key throws KeyNotFoundException, and an empty
		/// list makes Max or Min throw InvalidOperationException.
		/// </summary>
		private static double ILFunc(Dictionary<string, List<T>> nodeConnection, string mh,
			Func<U, double, double> variables, Func<List<double>, double> listFunc)
		{
			List<double> rtnList = new List<double>();
			foreach (var sw in nodeConnection[mh].Where(sw => sw.EndNode.Mark == mh))
				rtnList.Add(variables(sw.EndNode, sw.EndIL));
			foreach (var sw in nodeConnection[mh].Where(sw => sw.StartNode.Mark == mh))
				rtnList.Add(variables(sw.StartNode, sw.StartIL));

			return listFunc(rtnList);
		}

		public static double MaxIL(Dictionary<U, List<T>> nodeConnection, U mh)
		{
			return ILFunc(nodeConnection, mh,
				(u, il) => il, ilList => ilList.Max());
		}

		public static double MinIL(Dictionary<U, List<T>> nodeConnection, U mh)
		{
			return ILFunc(nodeConnection, mh,
				(u, il) => il, ilList => ilList.Min());
		}

		/// <summary>
		/// Example: ground 12.0 with levels 10.5 and 9.8 gives depths 1.5 and 2.2, so the result is
		/// 2.2.
		/// </summary>
		public static double MaxDepth(Dictionary<U, List<T>> nodeConnection, U mh)
		{
			return ILFunc(nodeConnection, mh,
				(u, il) => u.GroundLevel - il, list => list.Max());
		}

		public static double MaxDepth(Dictionary<string, List<T>> nodeConnection, string mh)
		{
			return ILFunc(nodeConnection, mh,
				(u, il) => u.GroundLevel - il, list => list.Max());
		}
	}
}
