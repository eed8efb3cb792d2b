/*
 * Finds the drain path with the longest flow time ending at a selected last node of the network,
 * together with its overland-flow data. Compute starts from every node that no drain flows into.
 * It walks each drain downstream recursively, and at every node it keeps in ChampionBranchInfo
 * whichever candidate path has the largest raw total time. A candidate is either the upstream
 * champion extended by the incoming drain, or that drain alone with its own overland time. The
 * selected last nodes are then compared and the winner is returned.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.DraNet.Data
{
    public class MostCriticalBranchAnalyze
    {
        /// <summary>
        /// Maps each node to the drains connected to it. The code relies on this including both
        /// drains that leave the node and drains that enter it, to find first and last nodes.
        /// </summary>
        public Dictionary<NodeOutput, List<DrainOutput>> NodeDrainMap { get; private set; }

        public List<NodeOutput> SelectedLastNodes { get; private set; }

        /// <summary>
        /// The best path found so far that ends at each node. It is filled by WorkOnNode and is not
        /// cleared between calls to Compute.
        /// </summary>
        public Dictionary<NodeOutput, WinningBranchInfo> ChampionBranchInfo { get; private set; }

        public MostCriticalBranchAnalyze(Dictionary<NodeOutput, List<DrainOutput>> nodeDrainMap, List<NodeOutput> selectedLastNodes)
        {
            NodeDrainMap = nodeDrainMap;
            SelectedLastNodes = selectedLastNodes;
            ChampionBranchInfo = new Dictionary<NodeOutput, WinningBranchInfo>();
        }

        /// <summary>
        /// Compares two paths. One is the champion path of the drain's upstream node, with this
        /// drain appended and the upstream overland data kept. The other is this drain alone, with
        /// its own overland time. When the upstream node has no champion, the first path has no
        /// drains and zero overland time, so it totals 0. Ties go to the drain-alone path.
        /// </summary>
        private WinningBranchInfo GetMaxTc(DrainOutput incomingDr)
        {
            WinningBranchInfo prevNodeInfo;
            if (ChampionBranchInfo.ContainsKey(incomingDr.FromNode))
            {
                prevNodeInfo = new WinningBranchInfo(new List<DrainOutput>(ChampionBranchInfo[incomingDr.FromNode].Drs) { incomingDr },
                    ChampionBranchInfo[incomingDr.FromNode].OverlandInfo);
            }
            else
            {
                prevNodeInfo = new WinningBranchInfo(new List<DrainOutput>(), new OverlandInfo(false, new OverlandFlow(), 0));
            }
            Drain incomingInput = incomingDr.GetInput();
            WinningBranchInfo incomingNodeInfo = new WinningBranchInfo(new List<DrainOutput>() { incomingDr },
                new OverlandInfo(incomingInput.CustomOverlandFlowTime, incomingInput.GetMaxOverlandFlow(), incomingInput.OverlandFlowTime));
            return prevNodeInfo.RawTotalTime > incomingNodeInfo.RawTotalTime ? prevNodeInfo : incomingNodeInfo;
        }

        public class OverlandInfo
        {
            public bool Custom { get; set; }
            public OverlandFlow OverlandFlowInfo { get; set; }
            public double OverlandFlowTime { get; set; }

            public OverlandInfo(bool customTime, OverlandFlow overlandFlowInfo, double overlandFlowTime)
            {
                Custom = customTime;
                OverlandFlowInfo = overlandFlowInfo;
                OverlandFlowTime = overlandFlowTime;
            }
        }

        public class WinningBranchInfo
        {
            public List<DrainOutput> Drs { get; private set; }
            /// <summary>
            /// Drain travel time in minutes, taking length over velocity for each drain. A 120 m
            /// drain at 2 gives 60, and dividing by 60 gives 1.
            /// </summary>
            public double DrainTime => Drs.Sum(dr => dr.Length3DM / dr.Velocity) / 60.0;

            public double TotalDrainLength => Drs.Sum(dr => dr.Length3DM);

            /// <summary>
            /// Average velocity over the whole path. A path with no drains gives 0 / 0, which is
            /// NaN.
            /// </summary>
            public double DrainVelocity => TotalDrainLength / (DrainTime * 60.0);
            /// <summary>
            /// Overland slope, roughness and length are NaN when the overland time was entered by
            /// the user, because the time did not come from these values.
            /// </summary>
            public double OverlandSlope => OverlandInfo.Custom ? double.NaN : OverlandInfo.OverlandFlowInfo.Slope;
            public double manningRoughness => OverlandInfo.Custom ? double.NaN : OverlandInfo.OverlandFlowInfo.Coefficient;
            public double OverlandLength => OverlandInfo.Custom ? double.NaN : OverlandInfo.OverlandFlowInfo.Length;
            public double RawTotalTime => DrainTime + OverlandInfo.OverlandFlowTime;
            /// <summary>
            /// Rounds the raw time to a multiple of 5 with XMath.RoundToFactor and never returns
            /// less than 5, so a raw time of 2 gives 5.
            /// </summary>
            public double Tc => System.Math.Max(XMath.RoundToFactor(RawTotalTime, 5), 5);
            
            public OverlandInfo OverlandInfo { get; private set; }

            public WinningBranchInfo(List<DrainOutput> drains, OverlandInfo overlandInfo)
            {
                Drs = drains;
                OverlandInfo = overlandInfo;
            }
        }

        /// <summary>
        /// A node counts as first when none of its drains ends at it. Nodes are matched by Mark
        /// through NodeOutput.Equals.
        /// </summary>
        private bool IsFirstNode(NodeOutput no, List<DrainOutput> connectingDrain)
        {
            foreach (DrainOutput dr in connectingDrain)
            {
                if (Equals(dr.ToNode, no))
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsLastNode(NodeOutput no, List<DrainOutput> connectingDrain)
        {
            foreach (DrainOutput dr in connectingDrain)
            {
                if (Equals(dr.FromNode, no))
                {
                    return false;
                }
            }
            return true;
        }

        private List<NodeOutput> GetFirstNodes()
        {
            return NodeDrainMap.Where(keyVal =>
            {
                return IsFirstNode(keyVal.Key, keyVal.Value);
            }).Select(keyVal => keyVal.Key).ToList();
        }

        private List<NodeOutput> GetLastNodes()
        {
            return NodeDrainMap.Where(keyVal =>
            {
                return IsLastNode(keyVal.Key, keyVal.Value);
            }).Select(keyVal => keyVal.Key).ToList();
        }

        /// <summary>
        /// The network must have no cycles, or the recursion in WorkOnNode never ends.
        /// </summary>
        public WinningBranchInfo Compute()
        {
            foreach (NodeOutput firstNode in GetFirstNodes())
            {
                foreach (DrainOutput dr in NodeDrainMap[firstNode])
                {
                    WorkOnNode(dr, dr.ToNode);
                }
            }

            // Aggregate throws when no selected node is a last node. The indexer throws when a
            // last node was never reached by any walk.
            return GetLastNodes().Where(n => SelectedLastNodes.Contains(n))
                .Select(n => ChampionBranchInfo[n])
                .Aggregate((a, b) => a.RawTotalTime > b.RawTotalTime ? a : b);
        }

        /// <summary>
        /// Every path re-walks everything downstream of it, even when it does not replace the
        /// node's champion, so a node reached by several paths is visited once per path.
        /// </summary>
        private void WorkOnNode(DrainOutput incomingDrain, NodeOutput nodeAtWork)
        {
            WinningBranchInfo maxTcInfo = GetMaxTc(incomingDrain);
            if (ChampionBranchInfo.ContainsKey(nodeAtWork))
            {
                ChampionBranchInfo[nodeAtWork] = maxTcInfo.RawTotalTime > ChampionBranchInfo[nodeAtWork].RawTotalTime ? maxTcInfo : ChampionBranchInfo[nodeAtWork];
            }
            else
            {
                ChampionBranchInfo[nodeAtWork] = maxTcInfo;
            }

            // Only drains leaving this node are followed, matched by Mark.
            foreach (DrainOutput outgoingDr in NodeDrainMap[nodeAtWork].Where(dr => dr.FromNode.Mark == nodeAtWork.Mark))
            {
                WorkOnNode(outgoingDr, outgoingDr.ToNode);
            }
        }
    }
}
