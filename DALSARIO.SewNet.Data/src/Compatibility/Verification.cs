/*
 * Checks a project before simulation and returns a text listing the problems found, where an empty
 * string means none were found. Verify first counts incoming and outgoing sewers per node and
 * returns straight away if any node has several outflows. It then runs a second check whose
 * non-empty result replaces everything gathered so far. Otherwise it goes through each sewer for
 * gradient range, diameter, invert level and force main problems, building one line per kind of
 * problem from comma-joined marks. warningOnly comes back true only when the sole message is the
 * smaller-than-upstream diameter one, which is then turned into a question.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.Parameters.SewNet;
using DALSARIO.SewNet.SewNetEngine;

namespace DALSARIO.SewNet.Data.Compatibility
{
    public sealed class Verification
    {
        /// <summary>
        /// Per-node counters of sewers ending at (SewerIn) and starting at (SewerOut) the node,
        /// matched by mark.
        /// </summary>
        class NodeVeriInfo
        {
            public string Mark { get; set; }

            public int SewerIn { get; set; }

            public int SewerOut { get; set; }
        }

        static List<SewNetEngine.Sewer> GetEngineSewNetList(Project proj)
        {
            return proj.GetEngineSewers();
        }

        /// <summary>
        /// Uses the engine's node connectivity; a manhole fails when more than one of its connected
        /// sewers has it as start node, and the failing marks are joined with commas.
        /// </summary>
        static string CheckForMoreThanOneOutflow(Project project)
        {
            var nodes = NodeAnalysis<ManHole, SewNetEngine.Sewer>.ComputeConnection(GetEngineSewNetList(project));
            var verificationFails = nodes.Where(nodeCon => nodeCon.Value.Count(dr => dr.StartNode.Mark == nodeCon.Key.Mark) > 1)
                .Select(nodeCon => nodeCon.Key.Mark);
            if (verificationFails.Count() != 0)
            {
                return "The man hole " + verificationFails.Aggregate((str1, str2) => str1 + "," + str2) +
                       " has more than one outflow";
            }
            else
            {
                return "";
            }
        }
        #region Consistency

        static string InconsistenILCheck(Project project)
        {
            return "";
        }
        #endregion

        public static string Verify(Project proj, ref bool warningOnly)
        {
            // Reset on entry, so a true value from an earlier call never carries over.
            warningOnly = false;
            var errMsg = string.Empty;

            #region Check all nodes should connect to sewer(s)
            //Start and end node
            var lsNodeVeriInfo = new List<NodeVeriInfo>();
            for (var i = 0; i < proj.Nodes.Count; i++)
            {
                var n = proj.Nodes.Record[i];
                lsNodeVeriInfo.Add(new NodeVeriInfo { Mark = n.Mark, SewerIn = 0, SewerOut = 0 });
            }
            for (var i = 0; i < proj.Sewers.Count; i++)
            {
                var s = proj.Sewers.Record[i];
                // Assumes both end marks of every sewer exist among the nodes, because Find
                // returns null for an unknown mark.
                lsNodeVeriInfo.Find(ni => ni.Mark == s.FromNode).SewerOut++;
                lsNodeVeriInfo.Find(ni => ni.Mark == s.ToNode).SewerIn++;
            }
            var lsStartNode = new List<string>();
            var lsEndNode = new List<string>();
            var lsMultiOutflow = new List<string>();
            // A node can be listed both as a start and as an end, for example a node with no
            // sewers at all.
            for (var i = 0; i < lsNodeVeriInfo.Count; i++)
            {
                var vn = lsNodeVeriInfo[i];
                if (vn.SewerIn == 0) lsStartNode.Add(vn.Mark);
                if (vn.SewerOut == 0) lsEndNode.Add(vn.Mark);
                if (vn.SewerOut >= 2) lsMultiOutflow.Add(vn.Mark);
            }
            if (lsStartNode.Count == 0) errMsg += " -No Starting nodes was found\n";
            if (lsEndNode.Count == 0) errMsg += " -No end node was found.\n";
            // Multiple outflows end the check at once, with any start or end node messages kept;
            // for nodes N1 and N4 the text ends with " -Nodes (N1, N4) have multiple outflows.\n"
            // after the trailing ", " is cut.
            if (lsMultiOutflow.Count > 0)
            {
                errMsg += " -Nodes (";
                for (var i = 0; i < lsMultiOutflow.Count; i++)
                {
                    errMsg += lsMultiOutflow[i] + ", ";
                }
                errMsg = errMsg.Substring(0, errMsg.Length - 2);
                errMsg += ") have multiple outflows.\n";
                return errMsg;
            }

            var checkErrMsg = InconsistenILCheck(proj);
            // A non-empty result from this check is returned alone, dropping the messages gathered
            // above.
            if (checkErrMsg!="")
            {
                return checkErrMsg;
            }

            //Nodes without connection
            var lsNodeWithoutConnection = string.Empty;
            // A node with no sewer at either end is reported here as well as being counted as a
            // start and an end node above.
            for (var i = 0; i < proj.Nodes.Count; i++)
            {
                var n = proj.Nodes.Record[i];
                if (proj.Sewers.Record.Find(s => s.FromNode == n.Mark || s.ToNode == n.Mark) == null)
                    lsNodeWithoutConnection += n.Mark + ", ";
            }
            if (lsNodeWithoutConnection.Length > 0)
            {
                lsNodeWithoutConnection = lsNodeWithoutConnection.Substring(0, lsNodeWithoutConnection.Length - 2);
                errMsg += " -Nodes (" + lsNodeWithoutConnection + ") not connecting to any pipe.\n";
            }
            #endregion
            var design = proj.Parameter.SewNetDesign;

            var invalidGradient = string.Empty;
            var diameterSmallerThanUpstream = string.Empty;
            var ILGatherError = string.Empty;
            var diamInconsistentToType = string.Empty;
            var forceMainFixedILError = string.Empty;
            for (var i = 0; i < proj.Sewers.Count; i++)
            {
                var s = proj.Sewers.Record[i];

                //Sewer inverse gradient range check
                if (s.IterateInverseGradient == false)
                {
                    // Passes only when MaxInverseGradient <= value <= MinInverseGradient; with
                    // limits 50 and 500, a fixed value of 600 is flagged.
                    if (s.InverseGradient > design.MinInverseGradient || s.InverseGradient < design.MaxInverseGradient)
                        invalidGradient += s.Mark + ", ";
                }

                // Smaller diameter pipe receives upstream water flow.
                if (!s.IterateDiameter)
                {
                    // get largest diameter of upstream of the sewer.
                    double maxDiamterInUpstream = 0.0;
                    // Upstream sewers are those ending at this sewer's start node; with none the
                    // maximum stays 0, so any diameter passes.
                    var upStreamSewers = proj.Sewers.Record.FindAll(x => x.ToNode == s.FromNode);
                    if (upStreamSewers != null && upStreamSewers.Count > 0)
                    {
                        maxDiamterInUpstream = upStreamSewers.Max(x => x.Diameter);
                    }
                    if (s.Diameter < maxDiamterInUpstream) diameterSmallerThanUpstream += s.Mark + ", ";

                    // Single throws unless the sewer's pipe type appears exactly once in the
                    // configured list, and the diameter must equal an InnerPipeDiameter exactly.
                    var diameterList = proj.Parameter.SewNetPipeTypes.PipesList.Single(t => t.Type == s.PipeType).Diameters;
                    if (!diameterList.Any(d => d.InnerPipeDiameter == s.Diameter))
                        diamInconsistentToType += s.Mark + ", ";
                }

                //Sewer gradient error in case.
                if (!s.IterateStartIL && !s.IterateEndIL && !s.IterateInverseGradient)
                {
                    // Checked only when both levels and the gradient are fixed: start 10.0, end
                    // 9.0, length 500 gives 2, not below 1/200 = 0.005, so it passes, while equal
                    // levels give 0 and the sewer is flagged.
                    if ((s.StartInvertLevel - s.EndInvertLevel) * 1000 / s.Length < (1 / s.InverseGradient))
                        ILGatherError += s.Mark + ", ";
                }

                // If force main has fixed IL, then the upstream must have the well. Otherwise this will cause problem.
                if (s.Type == SewNetEngine.Sewer.SewerTypes.ForceMain && s.ForceMainPropreties.UseStorageWell == false && !s.IterateStartIL)
                {
                    forceMainFixedILError += s.FromNode + ", ";
                }
            }

            // show verification error if dimeter and pipe type is not matching.
            if (diamInconsistentToType.Length > 0)
            {
                diamInconsistentToType = diamInconsistentToType.Substring(0, diamInconsistentToType.Length - 2);
                errMsg += " -Diameters of sewers (" + diamInconsistentToType + ") are inconsistent with the defined diameters of their respective pipe types.\n";
            }
            // error in gradient out of limit
            if (invalidGradient.Length > 0)
            {
                invalidGradient = invalidGradient.Substring(0, invalidGradient.Length - 2);
                errMsg += " -Sewers (" + invalidGradient + ") gradient out of parameter range.\n";
            }
            // Warning for small diameter pipe receives upstream water flow
            if (diameterSmallerThanUpstream.Length > 0)
            {
                diameterSmallerThanUpstream = diameterSmallerThanUpstream.Substring(0, diameterSmallerThanUpstream.Length - 2);
                errMsg += " -Sewers (" + diameterSmallerThanUpstream + ") diameter smaller than previous sewer.\n";
                // The only check that marks its message as a warning; the test below decides
                // whether that holds.
                warningOnly = true;
            }
            // Warning for wrong IL and gradient similation.
            if (ILGatherError.Length > 0)
            {
                ILGatherError = ILGatherError.Substring(0, ILGatherError.Length - 2);
                errMsg += " -The gradient of sewers mark (" + ILGatherError + ") are contradict with sewers own invert level.\n  Please set the Iteration = True for sewer gradient.\n";
            }
            // Warning for force main with fixed IL without storage well
            if (forceMainFixedILError.Length > 0)
            {
                forceMainFixedILError = forceMainFixedILError.Substring(0, forceMainFixedILError.Length - 2);
                errMsg += " -Node(s) " + forceMainFixedILError + " belong(s) to upstream of force main without storage well. Fixed invert level is not allowed.\n";
            }

            // Convert the massge to warning and allow to start simulation if only MinDiameterError.
            if (warningOnly)
            {
                // Any other text, including start, end or unconnected node messages, makes the
                // whole result an error; if the diameter text is the only message, the caller gets
                // "Sewers (S3) diameter smaller than previous sewer.\nProceed?" with warningOnly
                // true.
                if (errMsg != " -Sewers (" + diameterSmallerThanUpstream + ") diameter smaller than previous sewer.\n")
                    warningOnly = false;
                else
                    errMsg =
                        "Sewers (" + diameterSmallerThanUpstream + ") diameter smaller than previous sewer.\nProceed?";
            }
            return errMsg;
        }
    }
}
