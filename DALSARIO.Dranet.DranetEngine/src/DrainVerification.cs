/*
 * Checks a drainage network layout and its fixed design settings before design runs, and reports
 * the first problem found as a pass/fail flag and a message. Verify runs the checks in a fixed
 * order: ground levels, fixed gradients, drains that start and end at the same node, fixed inverts
 * against ground, outflow rules, networks without a head node, unconnected sumps, invert
 * consistency, fixed sizes against fixed depths, and dimensions. It returns after the first
 * failing check, so later checks assume the earlier ones passed. The helper checks each return the
 * offending drains or nodes, and Verify turns them into a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Parameters.DraNet.Drain;
using DALSARIO.Dranet.DranetEngine.DesignParameters;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.NodeBranchCompute;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Boost;
using HalfRound = DALSARIO.Dranet.DranetEngine.DrainInfo.HalfRound;
using BlockDrain = DALSARIO.Dranet.DranetEngine.DrainInfo.BlockDrain;

namespace DALSARIO.Dranet.DranetEngine
{
    /// <summary>
    /// Verification of drainage design according to constraint
    /// </summary>
    public class DrainVerification
    {
        private readonly DrainTypes _drainTypes;
        /// <summary>
        /// Slack for floating-point comparisons: a value must pass its limit by more than one
        /// millionth before it counts as a failure.
        /// </summary>
        private const double Tolerance = 0.000001;


        public List<Drain> DrainList { get; private set; }
        public List<Sump> SumpList { get; private set; }
        public bool AllowMultipleOutFlow { get; private set; }
        /// <summary>
        /// Keyed by drain mark, so every drain in DrainList needs an entry here; a missing mark
        /// makes the indexer throw KeyNotFoundException.
        /// </summary>
        public Dictionary<string, DrainDesignConstraint> Constraint { get; }

        /// <summary>
        /// Only stores the inputs; Verify must be called before IsSuccess and StatusDescription
        /// hold a result.
        /// </summary>
        public DrainVerification(List<Sump> sumps, List<Drain> drains,
                                Dictionary<string, DrainDesignConstraint> constraint,
                                DrainTypes drainTypes,
                                bool allowMultipleOutflow = false)
        {
            AllowMultipleOutFlow = allowMultipleOutflow;
            Constraint = constraint;
            SumpList = sumps;
            DrainList = drains;
            _drainTypes = drainTypes;
        }

        public bool IsSuccess { get; private set; }
        public string StatusDescription { get; private set; }

        /// <summary>
        /// Delegates to the shared fixed-node checker, matching sumps by mark, and returns pairs of
        /// sumps whose fixed and iterated invert levels conflict; Verify prints each pair as
        /// "(start,end)".
        /// </summary>
        internal List<KeyValuePair<Sump, Sump>> FixILConsistentCheck()
        {
            var fixNodeChecks = new FixNodeConsistencyChecks<Sump, Drain, IDranetDesignParameter, DrainDesignConstraint>(Constraint, new MarkEqualityComparer<Sump>(), DrainList);
            return fixNodeChecks.InConsistentNodes();
        }

        /// <summary>
        /// Check fix IL node has smaller ground level
        /// returns list of invalid drain
        /// </summary>
        List<Drain> FixILMaxLevelCheck()
        {
            // Each drain is added at most once, because the end check is skipped after a start
            // failure.
            var errors = new List<Drain>();

            foreach (var dr in DrainList)
            {
                // The depth allowance is the constraint's minimum depth, raised to the drain's
                // MinH when its size is fixed; e.g. MinDepth 0.3 and MinH 0.45 give 0.45.
                var startIlSize = Math.Max(Constraint[dr.Mark].MinDepth, dr.FixBranchSize ? dr.MinH: 0);
                // Each invert is compared against the level taken from its own node's ground.
                var maxLevel = dr.StartNode.GroundLevel - startIlSize;
                // The same allowance is used at both ends; with end ground 10.0 and allowance 0.45
                // the limit is 9.55, so a fixed end invert of 9.6 fails.
                var endMaxLevel = dr.EndNode.GroundLevel - startIlSize;
                // Only fixed inverts are checked; an invert with Iterate set is left to the design
                // and is skipped.
                if (!dr.StartNodeIL.Iterate && dr.StartNodeIL.InvertLevel > maxLevel + Tolerance)
                {
                    errors.Add(dr);
                    continue;
                }

                if (!dr.EndNodeIL.Iterate && dr.EndNodeIL.InvertLevel > endMaxLevel + Tolerance)
                {
                    errors.Add(dr);
                }
            }

            return errors;
        }

        /// <summary>
        /// Check diameter/h value can be fit into specified drain
        /// </summary>
        internal List<Drain> HCheck()
        {
            var results = new List<Drain>();
            foreach (var dr in DrainList)
            {
                // Only fixed-size drains are checked here; drains implementing IOpenEndDrain are
                // excluded, and the drain's own IsDimensionOK decides the result.
                if (dr.FixBranchSize && !(dr is IOpenEndDrain))
                    if (!dr.IsDimensionOK())
                        results.Add(dr);
            }

            return results;
        }

        /// <summary>
        /// Check H1Ratio constraint for halfround
        /// </summary>
        internal List<Drain> MaxH1RatioCheck()
        {
            var results = new List<Drain>();
            foreach (var dr in DrainList)
            {
                // Exact type matches only, so subclasses of HalfRound or BlockDrain are not
                // checked.
                if (dr.GetType() == typeof(HalfRound))
                {
                    var hf = ((HalfRound) dr);
                    // Flags H1 above H1Ratio times W1; e.g. ratio 0.5 and W1 0.6 give a limit of
                    // 0.3, so H1 0.35 fails.
                    if(hf.H1Ratio * hf.W1 < hf.H1)
                        results.Add(dr);
                }
                else if(dr.GetType() == typeof(BlockDrain))
                {
                    var bd = ((BlockDrain) dr);
                    if (bd.H1Ratio * bd.W1 < bd.H1)
                        results.Add(dr);
                }
            }

            return results;
        }

        /// <summary>
        /// Check fix IL structure
        /// return list of failure drain
        /// </summary>
        internal List<Drain> CheckFixILWithFixSize()
        {
            var retVal = new List<Drain>();
            foreach (var dr in DrainList)
            {
                // A fixed-size drain fails when its MinH does not fit within the preset depth at
                // any end whose invert is fixed; iterated ends are skipped.
                if (dr.FixBranchSize)
                {
                    //check only for fixed IL and fix size
                    if (!dr.StartNodeIL.Iterate && dr.MinH > dr.StartNodeDepth + Tolerance)
                    {
                        retVal.Add(dr);
                        continue;
                    }

                    if (!dr.EndNodeIL.Iterate && dr.MinH > dr.EndNodeDepth + Tolerance)
                    {
                        retVal.Add(dr);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// The configured values act as "1 in N" figures: Verify compares the gradient with their
        /// reciprocals.
        /// </summary>
        private double GetMinGradient(Drain dr)
        {
            return dr.DrainConfig.MinGradient;
        }

        private double GetMaxGradient(Drain dr)
        {
            return dr.DrainConfig.MaxGradient;
        }

        /// <summary>
        /// Check to see if node have not all outlet
        /// </summary>
        private List<string> GetIncorrectNodes(Dictionary<Sump, List<Drain>> nodeConnection)
        {
            // For each node, sums PrevFlowRatio over the drains that start there (matched by mark)
            // and flags the node unless the total is 1 within Tolerance; e.g. 0.6 and 0.3 give
            // 0.9, which fails. Nodes with no outgoing drain are skipped.
            var incorrectNodes = new List<string>();
            foreach (var keyVal in nodeConnection)
            {
                var connectedDrains = keyVal.Value.Where(dr => dr.StartNode.Mark == keyVal.Key.Mark).ToList();
                if (connectedDrains.Any())
                {
                    var total = connectedDrains.Sum(dr => dr.PrevFlowRatio);
                    if (Math.Abs(total - 1) > Tolerance)
                        incorrectNodes.Add(keyVal.Key.Mark);
                }
            }
            return incorrectNodes;
        }

        /// <summary>
        /// Verify status of drain design
        /// </summary>
        public void Verify()
        {
            // Reset first so a repeated call starts from success; StatusDescription is only
            // written on failure, so after a pass it keeps whatever it held before.
            IsSuccess = true;
            //check for invalid ground level

            var invalidGroundLevel = SumpList.FindAll(s => Double.IsNaN(s.GroundLevel) || Double.IsInfinity(s.GroundLevel));
            if (invalidGroundLevel.Count > 0)
            {
                IsSuccess = false;
                StatusDescription = $"Nodes mark ({string.Join(", ", invalidGroundLevel.Select(n=> n.Mark))}) have an invalid ground level value.";
                return;
            }

            //Check Fix gradient, report error if gradient is out of range
            var fixGradient = DrainList.FindAll(dr => dr.FixGradient && (dr.Gradient > 1 / GetMaxGradient(dr) + Tolerance
                                                                      || dr.Gradient < 1 / GetMinGradient(dr) - Tolerance));
            // Limits are reciprocals of the configured values: MaxGradient 50 gives an upper bound
            // of 0.02, and MinGradient 500 gives a lower bound of 0.002. Only drains with
            // FixGradient are checked.
            if (fixGradient.Count > 0)
            {
                IsSuccess = false;
                StatusDescription = "The fixed gradients of drains mark (" +
                                     fixGradient.Select(dr => dr.Mark).Aggregate((str1, str2) => str1 + "," + str2) +
                                     ") are out of range.";
                return;
            }
            //Check for same node mark of drain
            var sameNodeMarkDrain = DrainList.Where(dr => dr.StartNode.Mark == dr.EndNode.Mark);
            // Self-loops are compared by node mark, not by reference, so two different sump
            // objects with the same mark also count.
            if (sameNodeMarkDrain.Count() > 0)
            {
                IsSuccess = false;
                StatusDescription = $@"Some drains has repeated nodes; Drain {sameNodeMarkDrain.Select(dr => dr.Mark).Aggregate((str1, str2) => str1 + "," + str2)} has repeated node mark";
                return;
            }

            //Check IL is fix is not higher than fix level
            var invalidILFixIL = FixILMaxLevelCheck();
            // Each failing message joins marks with Aggregate, which needs a non-empty sequence;
            // the count guard before it ensures that.
            if (invalidILFixIL.Count > 0)
            {
                IsSuccess = false;
                StatusDescription = "Some drain ILs are set higher than permissible level in relative to the ground; please review the ILs for drain " +
                                    invalidILFixIL.Select(dr => dr.Mark).Aggregate((str1, str2) => str1 + "," + str2);
                return;
            }

            // Used as a map from each sump to its connected drains; the outflow checks below pick
            // out outgoing drains by comparing StartNode.Mark with the key's mark.
            var nodeConnection = NodeAnalysis<Sump, Drain>.ComputeConnection(DrainList, null);

            //Check for valid ratio
            if (!AllowMultipleOutFlow)
            {
                // In single-outflow mode, any sump that starts more than one drain fails, whatever
                // the flow ratios.
                var multipleOutFlow = nodeConnection.Where(nodeCon => nodeCon.Value.Count(dr => dr.StartNode.Mark == nodeCon.Key.Mark) > 1)
                    .Select(nodeCon => nodeCon.Key.Mark);
                if (multipleOutFlow.Count() != 0)
                {
                    IsSuccess = false;
                    StatusDescription = $"The sump {multipleOutFlow.Aggregate((str1, str2) => str1 + "," + str2)} has more than one outflow";
                    return;
                }
            }
            else
            {
                // In multiple-outflow mode, the ratios of each sump's outgoing drains must add up
                // to one instead.
                var result = GetIncorrectNodes(nodeConnection);
                if (result.Count() != 0)
                {
                    IsSuccess = false;
                    StatusDescription =
                        $"The sump {result.Aggregate((str1, str2) => str1 + "," + str2)} has incorrect total outflow ratio"
                        ;
                    return;
                }
            }



            //Check if whole network flow into base node
            foreach (var subGraph in Adaptors<Sump, Drain>.GroupEdges(DrainList))
            {
                // Each connected group of drains needs at least one head node, meaning a node
                // whose only drain starts there; this test compares the node by reference, not by
                // mark. A group made only of loops or through-nodes fails.
                if (NodeAnalysis<Sump, Drain>
                        .ComputeConnection(subGraph, null)
                        .Where(nodeCon => nodeCon.Value.Count == 1 && nodeCon.Value[0].StartNode == nodeCon.Key).Count()== 0)
                {
                    IsSuccess = false;
                    StatusDescription = "Layout contains a network without start node.\n\nInvolved drains:\n" + string.Join(", ", subGraph.Select(g => g.Mark));
                    return;
                }
            }

            //Check if node has no drain connected to it
            var nodeWithoutInflowOutFlow = SumpList.Except(nodeConnection.Keys.ToList());
            // Sumps in SumpList that do not appear as a key in the connection map are reported;
            // Except uses Sump's own equality for this.
            if (nodeWithoutInflowOutFlow.Count() > 0)
            {
                IsSuccess = false;
                StatusDescription =
                    $"Sump mark {nodeWithoutInflowOutFlow.Select(sump => sump.Mark).Aggregate((str1, str2) => str1 + "," + str2)} do not have any drain connected to it";
                return;
            }

            //Check for inconsistency upon fix ILs and variable ILs
            var inCons = FixILConsistentCheck();

            // Builds the message by appending one "(start,end), " entry per inconsistent pair.
            if (inCons.Count > 0)
            {
                IsSuccess = false;
                StatusDescription = "Sump mark ";
                foreach (var i in inCons)
                {
                    StatusDescription += "(";
                    StatusDescription += i.Key.Mark+","+i.Value.Mark;
                    StatusDescription += "), ";
                }
                StatusDescription += " has inconsistent invert level, please check whether the drain is going from lower ground to higher ground";
                return;
            }

            //Verify IL Fix setting with fix depth
            var errFix = CheckFixILWithFixSize();
            // Runs after the invert checks, so only preset depths that passed the ground-level
            // check are tested against drain size.
            if (errFix.Count > 0)
            {
                IsSuccess = false;
                StatusDescription = "Drain " +
                                     errFix.Select(dr => dr.Mark).Aggregate((str1, str2) => str1 + "," + str2) +
                                     " has a bigger size than the preset depth";
                return;
            }

            //Verify
            var errH = HCheck();
            // The last check; each drain builds its own dimension message, and the messages are
            // joined with blank lines between them.
            if (errH.Count > 0)
            {
                IsSuccess = false;
                StatusDescription = errH.Select(dr => dr.DimensionNotOKMessage()).Aggregate((str1, str2) => str1 + "\n\n" + str2);
                return;
            }
        }
    }
}
