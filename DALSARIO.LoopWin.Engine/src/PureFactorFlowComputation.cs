/*
 * Base for computations whose only load change is a per-node factor applied to each node's water
 * demand. Sources are built for nonzero-demand nodes only, while the junction list covers every
 * node. Both scale the demand by NodeFlowFactor, looked up by node mark.
 */
using DALSARIO.LoopWin.Data;
using DALSARIO.LoopWin.Engine.EpaNet;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Engine
{
    /// <summary>
    /// This class calculates the pure flow
    /// </summary>
    public abstract class PureFactorFlowComputation : LoopBranchComputation
    {
        protected PureFactorFlowComputation(List<PipeProperty> pipes, List<NodeProperty> nodes, Dictionary<string, double> nodeFlowFactor, ComputeParams computeParams)
            : base(pipes, nodes, nodeFlowFactor, computeParams)
        {
        }

        protected internal override List<VertexSource> GetDefinedSources()
        {
            // Pairs each nonzero-demand node with its vertex, then turns the pair into a source of
            // factor times demand. For example, factor 2 and demand 3 give 6.
            return Nodes.Where(nodeProperty => nodeProperty.WaterDemand != 0)
                .Select(nodeProperty => new
                {
                    nodeProperty,
                    vertex = this.NodeMap.GetBySecond(nodeProperty.Mark)
                })
                .Select(a => new VertexSource(a.vertex, this.NodeFlowFactor[a.nodeProperty.Mark] * a.nodeProperty.WaterDemand)).ToList();
        }
        private protected override List<EpaNetAnalyser.Junction> GetNodesWithDemand()
        {
            List<EpaNetAnalyser.Junction> junctions = new List<EpaNetAnalyser.Junction>();

            foreach (var node in Nodes)
            {
                var epaNetNode = new EpaNetAnalyser.Junction(node.Mark, node.GroundLevel, node.WaterDemand,
                                                            node.hydrant, node.IsFixHead,
                                                            node.HigherSupplyLevel, node.HasAdditionalNodeHead,
                                                            node.AdditionalNodeHead, node.NodeHead);
                // Scales the demand in place on the new junction. A mark missing from
                // NodeFlowFactor throws KeyNotFoundException.
                epaNetNode.WaterDemand *= NodeFlowFactor[node.Mark];
                junctions.Add(epaNetNode);
            }

            return junctions;
        }
    }
}
