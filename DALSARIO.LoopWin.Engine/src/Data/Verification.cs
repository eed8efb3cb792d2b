/*
 * Checks a project's pipe network before calculation and returns every problem found as one text,
 * which is empty when nothing is wrong. Verify runs the checks in a fixed order: node references,
 * duplicate pipes between the same two nodes, isolated nodes, demand and ground level per node,
 * demand and fixed head per network, then pump and regular pipe settings. Each check appends its
 * lines to the same message. Network groups come from ConstructNodePipeGroup, and duplicate pipes
 * are found with a comparer that ignores pipe direction. IsSeperateNetwork is a separate check
 * that lists the pipes not reachable from the first pipe.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using DALSARIO.DataSharing;
using DALSARIO.LoopWin.Data.Pipes;
using DALSARIO.LoopWin.Data.Grouping;

namespace DALSARIO.LoopWin.Data
{
    public sealed class Verification
    {
        /// <summary>
        /// Treats two pipes as equal when they join the same two nodes in either direction. XOR of
        /// the two node hashes is symmetric, so P1 from N1 to N2 and P2 from N2 to N1 fall into the
        /// same bucket.
        /// </summary>
        class PipePropertyEqualityComparer : IEqualityComparer<PipeProperty>
        {
            public static PipePropertyEqualityComparer Create() => new PipePropertyEqualityComparer();
            public bool Equals(PipeProperty x, PipeProperty y)
            {
                if (x.ToNode == y.ToNode && x.FromNode == y.FromNode) return true;
                if (x.ToNode == y.FromNode && x.FromNode == y.ToNode) return true;
                return false;
            }

            public int GetHashCode(PipeProperty obj) => obj.ToNode.GetHashCode() ^ obj.FromNode.GetHashCode();
        }

		/// <summary>
		/// Needs at least one pipe, since it starts from the first. Whenever a pipe joins the
		/// connected set, i is reset to 0, so the loop resumes at 1 and rescans pipes that were
		/// skipped before they had a neighbour. Returns the marks of the pipes never reached,
		/// joined with commas, or an empty string.
		/// </summary>
		internal static string IsSeperateNetwork(Project proj)
		{
			List<PipeProperty> connected = new List<PipeProperty>();
			connected.Add(proj.Pipes.Record[0]);

			for (int i = 1; i < proj.Pipes.Count; i++)
			{
				PipeProperty pipe = proj.Pipes.Record[i];
				if (!connected.Contains(pipe))
					if (IsPipeConnected(connected, pipe))
					{
						connected.Add(proj.Pipes.Record[i]);
						i = 0;
					}
			}

			string str = string.Empty;
			if (proj.Pipes.Count != connected.Count)
			{
				List<PipeProperty> nonConnected = proj.Pipes.Record.FindAll(p => !connected.Contains(p));
				for (int i = 0; i < nonConnected.Count; i++)
					str += nonConnected[i].Mark + ", ";
				str = str.Substring(0, str.Length - 2);
			}
			return str;
		}

		/// <summary>
		/// A pipe is connected when it shares either end node with any pipe already in the list.
		/// </summary>
		private static bool IsPipeConnected(List<PipeProperty> pipes, PipeProperty pipe)
		{
			for (int i = 0; i < pipes.Count; i++)
				if (pipes[i].FromNode == pipe.FromNode ||
						pipes[i].FromNode == pipe.ToNode ||
						pipes[i].ToNode == pipe.FromNode ||
						pipes[i].ToNode == pipe.ToNode)
					return true;

			return false;
		}

        private static List<List<NodeProperty>> GraphsWithoutFixHead(Project project)
        {
            var nodePipeGroupBuilder = new ConstructNodePipeGroup(project.Pipes.Record, project.Nodes.Record);
            return nodePipeGroupBuilder.ConstructGroups().Where(grp => !grp.NodeProperties.Any(node => node.IsFixHead)).Select(grp => grp.NodeProperties).ToList();
        }

        private static List<List<NodeProperty>> GraphsWithoutWaterDemand(Project project)
        {
            var nodePipeGroupBuilder = new ConstructNodePipeGroup(project.Pipes.Record, project.Nodes.Record);
            // Math.Abs makes a negative demand count as demand too, so only groups in which every
            // node has zero demand are returned.
            return nodePipeGroupBuilder.ConstructGroups().Where(grp => !grp.NodeProperties.Any(node => Math.Abs(node.WaterDemand) > 0.0)).Select(grp => grp.NodeProperties).ToList();
        }

        internal static List<KeyValuePair<PipeProperty, PipeProperty>> FindSelfLoopingPipe(params PipeProperty[] pipeProperties)
        {
            return FindSelfLoopingPipe(pipeProperties.ToList());
        }

        /// <summary>
        /// Groups pipes by their unordered node pair and pairs the first pipe of each group with
        /// every other one. For example, pipes P1, P2 and P3 all between N1 and N2 give (P1, P2)
        /// and (P1, P3), and a pipe with no twin gives nothing.
        /// </summary>
        private static List<KeyValuePair<PipeProperty, PipeProperty>> FindSelfLoopingPipe(List<PipeProperty> pipeProperties)
        {
            var duplicatePipes = new Dictionary<PipeProperty, List<PipeProperty>>(PipePropertyEqualityComparer.Create());
            foreach(var pipe in pipeProperties)
            {
                if (!duplicatePipes.ContainsKey(pipe)) duplicatePipes[pipe] = new List<PipeProperty>() { pipe };
                else duplicatePipes[pipe].Add(pipe);
            }

            var loopPipeList = new List<KeyValuePair<PipeProperty, PipeProperty>>();
            foreach(var pipeList in duplicatePipes.Values)
            {
                var pipe1 = pipeList.First();
                for(int i = 1; i < pipeList.Count; i++)
                {
                    loopPipeList.Add(new KeyValuePair<PipeProperty, PipeProperty>(pipe1, pipeList[i]));
                }
            }
            return loopPipeList;
        }

		public static string Verify(Project proj)
		{
			string errMsg = string.Empty;

			// These reference checks run only for non-graphical input. A pipe is reported when its
			// two ends are the same node or either end names a missing node. Verify then returns
			// at once, so the later checks never see bad references.
			if (!proj.IsGraphicalInput)
			{
				List<string> nodeMarks = proj.Nodes.Record.Select(n => n.Mark).ToList();
				string nonexist = string.Empty;
				for (int i = 0; i < proj.Pipes.Count; i++)
				{
					string from = proj.Pipes.Record[i].FromNode;
					string to = proj.Pipes.Record[i].ToNode;
					if (from == to || !nodeMarks.Contains(from) || !nodeMarks.Contains(to))
						nonexist += proj.Pipes.Record[i].Mark + ", ";
				}
				if (nonexist.Length > 0)
				{
					nonexist = nonexist.Substring(0, nonexist.Length - 2);
					errMsg += "Pipes (" + nonexist + ") with invalid reference nodes found.\n";
					return errMsg;
				}
			}

			var selfLoopingPipes = from p in FindSelfLoopingPipe(proj.Pipes.Record)
								   where !(p.Key.Category is Pump && p.Value.Category is Pump) || p.Key.StartNode != p.Value.StartNode
								   select p;

			if (selfLoopingPipes.Any())
			{
				errMsg += "Pipes {("
						+ selfLoopingPipes.First().Key.Mark
						+ ", " + selfLoopingPipes.First().Value.Mark + ")"
						+ selfLoopingPipes.Skip(1).Aggregate("", (p1, p2) => p1 + ", (" + p2.Key.Mark + ", " + p2.Value.Mark + ")")
						+ "} are self-intersecting loops. All loops must consist of at least 3 nodes.\n";
			}

			string isolated = string.Empty, wdNot0 = string.Empty;
			for (int i = 0; i < proj.Nodes.Count; i++)
			{
				NodeProperty np = proj.Nodes.Record[i];
				// A node is isolated when no pipe names it as either end.
				if (proj.Pipes.Record.Find(p => p.FromNode == np.Mark || p.ToNode == np.Mark) == null)
					isolated += np.Mark + ", ";
				// Only positive demand is listed here, while GraphsWithoutWaterDemand also counts
				// negative values as demand.
				if (np.WaterDemand > 0)
					wdNot0 += np.Mark + ", ";
			}

			if (isolated.Length > 0)
			{
				isolated = isolated.Substring(0, isolated.Length - 2);
				errMsg += " -Nodes (" + isolated + ") not connecting to any pipe.\n";
			}
			if (wdNot0.Length > 0)
			{
				wdNot0 = wdNot0.Substring(0, wdNot0.Length - 2);
				errMsg += " -Nodes (" + wdNot0 + ") water demand > 0.\n";
			}
			foreach (NodeProperty np in proj.Nodes.Record)
			{
				if (double.IsNaN(np.GroundLevel))
					errMsg += " -Node " + np.Mark + " has no ground level defined.\n";
			}
            var graphsWithoutWD = GraphsWithoutWaterDemand(proj);
            if (graphsWithoutWD.Any())
            {
                var graphList = graphsWithoutWD.Select(DisplayNetwork);
                errMsg += " -Project must have at least one node with water demand for each network.\n";
                errMsg += " -- Network(s) without water demand: " + string.Join(", ", graphList) + "\n";
            }
            // The fixed-head demand check in the else branch runs only when every network has a
            // fixed head node.
            var graphsWithoutHead = GraphsWithoutFixHead(proj);
            if (graphsWithoutHead.Any())
            {
                var graphList = graphsWithoutHead.Select(DisplayNetwork);
                errMsg += " -Project must have at least one fix head node for each separate network.\n";
                errMsg += " -- Network(s) without water demand: " + string.Join(", ", graphList) + "\n";
            }
            else
            {
                foreach(var graph in new ConstructNodePipeGroup(proj.Pipes.Record, proj.Nodes.Record).ConstructGroups().Select(grp => grp.NodeProperties))
                {
                    foreach(var node in graph)
                    {
                        // Each offending node appends the same line, so the message can repeat.
                        if (node.IsFixHead && node.WaterDemand != 0.0)
                        {
                            errMsg += " -Water demand for fix head node must be 0.\n";
                        }
                    }
                }
            }
            errMsg = PumpVerification(proj, errMsg);
			errMsg = RegularPipeVerification(proj, errMsg);
			return errMsg;
		}

        /// <summary>
        /// Lists at most ten node marks. For example, a 12-node network shows its first ten marks
        /// followed by ", ...".
        /// </summary>
        private static string DisplayNetwork(List<NodeProperty> nodes)
        {
            return "[Nodes " + string.Join(", ", nodes.Take(10).Select(n => n.Mark)) + (nodes.Count > 10 ? ", ...": "") + "]";
        }

		private static string RegularPipeVerification(Project proj, string errMsg)
		{
			var regPipes = proj.Pipes.Record.Where(p => p.Category is RegularPipe);
			var noHwc = regPipes.Where(p => p.HWC <= 0);
			if (noHwc.Any())
			{
				// Skip(1).Any() is true for two or more pipes, which selects the plural.
				var multi = noHwc.Skip(1).Any() ? "s" : "";
				errMsg += " -Pipe" + multi + " (" + string.Join(", ", noHwc.Select(p => p.Mark)) + ") must have HWC value greater than 0.\n";
			}

			// Pipes marked to iterate are exempt; only non-iterated pipes with diameter 0 are
			// listed.
			var noDia = regPipes.Where(p => !p.Iterate && p.Diameter == 0);
			if (noDia.Any())
			{
				var multi = noDia.Skip(1).Any() ? "s" : "";
				errMsg += " -Pipe" + multi + " (" + string.Join(", ", noDia.Select(p => p.Mark)) + ") diameter cannot be 0.\n";
			}

			return errMsg;
		}

		private static string PumpVerification(Project proj, string errMsg)
		{
			// Pipes whose category is Pump are checked by pump type: a constant power pump needs
			// power above 0, and a curve pump needs a curve with at least one entry.
			var pumps = proj.Pipes.Record.Where(p => p.Category is Pump);
			var powerCnP0 = pumps.Where(p => (p.Category as Pump).Type == PumpType.ConstantPower && (p.Category as Pump).Power <= 0);
			if (powerCnP0.Any())
			{
				var multi = powerCnP0.Skip(1).Any() ? "s" : "";
				errMsg += " -Constant Power Pump" + multi + " (" + string.Join(", ", powerCnP0.Select(p => p.Mark)) + ") must have power greater than 0.\n";
			}

			var badCurveCount = pumps.Where(p => (p.Category as Pump).Type == PumpType.Curve && !(p.Category as Pump).Curve.Any());
			if (badCurveCount.Any())
			{
				var multi = badCurveCount.Skip(1).Any() ? "s" : "";
				errMsg += " -Invalid curve definition for pump" + multi + " (" + string.Join(", ", badCurveCount.Select(p => p.Mark)) + ").\n";
			}
			return errMsg;
		}
    }
}
