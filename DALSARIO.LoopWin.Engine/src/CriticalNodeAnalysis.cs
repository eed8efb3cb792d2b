/*
 * Finds, for each connected node-pipe group, the node whose residue pressure under fire flow is
 * lowest. RunAnalysis clones the project and splits the clone into groups. For each group, every
 * node that is not a fixed head is made the sole hydrant in turn, and a full fire-flow computation
 * is run. The lowest residue pressure seen across all those runs becomes that group's entry in
 * LowestResiduePressure, in group order.
 */
using DALSARIO.LoopWin.Data;
using DALSARIO.LoopWin.Data.Grouping;
using DALSARIO.Parameters;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Engine
{
    /// <summary>
    /// Critical node
    /// </summary>
    public class CriticalNodeAnalysis
    {
        /// <summary>
        /// Per-node fire flow factor and hydrant flow, keyed by node mark, passed unchanged into
        /// each FireFlowComputation.
        /// </summary>
        private readonly Dictionary<string, FlowInfo> _flowInfo;

        private Project Project { get; }
        public KeyValuePair<string, double>[] LowestResiduePressure { get; private set; }



        public CriticalNodeAnalysis(Project project, Dictionary<string, FlowInfo> flowInfos)
        {
            Project = project;
            _flowInfo = flowInfos;
        }


        public void RunAnalysis()
        {
            #region CRITICAL NODE ANALYSIS
            //Critical node analysis's calculations made with feeding-firefighting flow
            //The node with smallest reservoir stream height at the end of the Critical node analysis will be used as the Node at Most Critical Point.
            Project actProject = Copy.CreateClone(Project);
            // The clone is given the same Parameter object as the source project.
            actProject.Parameter = Project.Parameter;
            List<NodePipeGroup> nodePipeGroup = new ConstructNodePipeGroup(actProject.Pipes.Record, actProject.Nodes.Record).ConstructGroups();

            // One entry per group. A group with no non-fixed-head node keeps the default pair.
            LowestResiduePressure = new KeyValuePair<string, double>[nodePipeGroup.Count];
            for (int i = 0; i < nodePipeGroup.Count; i++)
            {
                var nodeWithLowestResiduePressure = this.GetNodeWithLowestResiduePressure(nodePipeGroup[i]);
                this.LowestResiduePressure[i] = nodeWithLowestResiduePressure;
            }

            #endregion CRITICAL NODE ANALYSIS
        }

        private KeyValuePair<string, double> GetNodeWithLowestResiduePressure(NodePipeGroup nodePipeGroup)
        {
            #region CRITICAL NODE ANALYSIS
            //Critical node analysis's calculations made with feeding-firefighting flow
            //The node with smallest reservoir stream height at the end of the Critical node analysis will be used as the Node at Most Critical Point.
            KeyValuePair<string, double> nodeWithLowestResiduePressure = default;

            foreach (NodeProperty node in nodePipeGroup.NodeProperties)
            {
                if (!node.IsFixHead)
                {
                    // Clears the hydrant flag on all nodes of the group first, so that only the
                    // current node draws hydrant flow in this run.
                    nodePipeGroup.NodeProperties.ForEach((node1) => node1.hydrant = false);
                    node.hydrant = true;
                    LoopBranchComputation.ComputeParams computeParams = this.Project.Parameter.ToComputeParams();
                    // Both dictionaries are rebuilt from _flowInfo on every iteration. Each is
                    // keyed by node mark.
                    FireFlowComputation fireFlowInformation = new FireFlowComputation(nodePipeGroup.PipeProperties, nodePipeGroup.NodeProperties, this._flowInfo.ToDictionary(keyVal => keyVal.Key, keyVal => keyVal.Value.FireFlowFactor), this._flowInfo.ToDictionary(keyVal => keyVal.Key, keyVal => keyVal.Value.HydrantFlow), computeParams);

                    fireFlowInformation.Compute();

                    var method = fireFlowInformation.ResiduePressureCalculator(Project.Parameter);

                    // Keeps the non-fixed-head node with the smaller residue pressure; on a tie
                    // the later node wins. For example, A=30 and B=30 gives B, and a fixed-head A
                    // gives B whatever its pressure. If every node is a fixed head, the first node
                    // is returned.
                    NodeOutput minResidueNode = fireFlowInformation.NodeResult.Aggregate((nodeR1, nodeR2) =>
                    {
                        //Calculating node with minimum residue pressure.
                        if ((nodeR1.FixHead ||
                        !(nodeR1.GetResiduePressure(method) < nodeR2.GetResiduePressure(method)))
                        && !nodeR2.FixHead)
                        {
                            return nodeR2;
                        }
                        return nodeR1;
                    });

                    nodeWithLowestResiduePressure = GetNodeWithLowestResiduePressure(method, nodeWithLowestResiduePressure, minResidueNode);
                }
            }
            //Critical node analysis is calculated for feeding-firefighting flow.
            #endregion CRITICAL NODE ANALYSIS
            return nodeWithLowestResiduePressure;
        }

        private KeyValuePair<string, double> GetNodeWithLowestResiduePressure(NodeOutput.IResiduePressureCalculator method, KeyValuePair<string, double> nodeWithLowestResiduePressure, NodeOutput minResidueNode)
        {
            // The default pair (null key, zero value) means nothing has been recorded yet, so the
            // first run's minimum is taken as is. After that, a run replaces the stored pair only
            // when its pressure is strictly lower.
            if (nodeWithLowestResiduePressure.Equals(default(KeyValuePair<string, double>)))
            {
                nodeWithLowestResiduePressure = new KeyValuePair<string, double>(minResidueNode.NodeNo, minResidueNode.GetResiduePressure(method));
            }
            else if (minResidueNode.GetResiduePressure(method) < nodeWithLowestResiduePressure.Value)
            {
                nodeWithLowestResiduePressure = new KeyValuePair<string, double>(minResidueNode.NodeNo, minResidueNode.GetResiduePressure(method));
            }

            return nodeWithLowestResiduePressure;
        }

    }
}
