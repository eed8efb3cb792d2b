/*
 * Runs the loop/branch flow computation for the fire-flow case. Every node demand is scaled by its
 * own fire flow factor. Hydrant nodes also have the magnitude of their hydrant flow subtracted.
 * The same rule feeds both the defined vertex sources and the junction list, and the overrides
 * pick the fire-flow residue pressure method and minimum.
 */
using DALSARIO.LoopWin.Data;
using DALSARIO.LoopWin.Engine.EpaNet;
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Engine
{
    /// <summary>
    /// This class calculates the fire flow
    /// </summary>
    public class FireFlowComputation : LoopBranchComputation
    {
        /// <summary>
        /// Hydrant flow per node mark. Only its absolute value is used.
        /// </summary>
        private Dictionary<string, double> FireFlowWaterDemand { get; }
        public FireFlowComputation(List<PipeProperty> pipes, List<NodeProperty> nodes, Dictionary<string, double> fireFlowFactor, Dictionary<string, double> fireFlowWaterDemand, ComputeParams computeParams)
            : base(pipes, nodes, fireFlowFactor, computeParams)
        {
            this.FireFlowWaterDemand = fireFlowWaterDemand;
        }
        /// <summary>
        /// Initilize and return Residue pressure estimator
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public override NodeOutput.IResiduePressureCalculator ResiduePressureCalculator(Parameters.Parameter para)
        {
            return ResiduePressureHelper.GetFireFlowMethod(para.LoopWinAnalysis);
        }
        /// <summary>
        /// Initilize and Get Minimum Residual Pressure
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override double MinResiduePressure(Parameters.Parameter parameter)
        {
            return parameter.LoopWinAnalysis.MinimumResidualPressureFire;
        }
        /// <summary>
        /// This method Getting Defined sources
        /// </summary>
        /// <returns></returns>
        protected internal override List<VertexSource> GetDefinedSources()
        {
            List<VertexSource> vertices = new List<VertexSource>();

            foreach (var node in Nodes)
            {
                var vertex = NodeMap.GetBySecond(node.Mark);
                if (node.Hydrant)
                {
                    // Example: factor 1.5, demand 2 and hydrant flow 10 give 1.5*2-10 = -7. A
                    // hydrant node is added even when its demand is zero.
                    double actWaterDemand = NodeFlowFactor[node.Mark] * node.WaterDemand - System.Math.Abs(FireFlowWaterDemand[node.Mark]);
                    vertices.Add(new VertexSource(vertex, actWaterDemand));
                }
                else if (node.WaterDemand != 0)
                {
                    vertices.Add(new VertexSource(vertex, NodeFlowFactor[node.Mark] * node.WaterDemand));
                }
            }
            return vertices;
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
                // Every node is listed, including those with zero demand. A mark missing from
                // either dictionary throws KeyNotFoundException.
                epaNetNode.WaterDemand *= NodeFlowFactor[node.Mark];
                if (epaNetNode.Hydrant)
                {
                    epaNetNode.WaterDemand -= System.Math.Abs(FireFlowWaterDemand[node.Mark]);
                }
                junctions.Add(epaNetNode);
            }
            return junctions;
        }
    }
}
