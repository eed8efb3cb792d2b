/*
 * Runs the pure-factor flow computation with one factor shared by every node. The constructor
 * expands that factor into a per-node map before the base constructor runs, and the overrides pick
 * the average-flow residue pressure method and minimum.
 */
using DALSARIO.LoopWin.Data;
using DALSARIO.LoopWin.Engine.EpaNet;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Engine
{
    public class AverageFlowComputation : PureFactorFlowComputation
    {
        public AverageFlowComputation(List<PipeProperty> pipes, List<NodeProperty> nodes, double averageFlowFactor, ComputeParams computeParams)
            : base(pipes, nodes, PeakFlowFactor(nodes, averageFlowFactor), computeParams)
        {
        }
        /// <summary>
        /// Maps every node mark to the same factor. ToDictionary throws if two nodes share a mark.
        /// </summary>
        private static Dictionary<string, double> PeakFlowFactor(List<NodeProperty> nodeProperties, double averageFlowFactor)
        {
            return nodeProperties.ToDictionary(nn => nn.Mark, nn => averageFlowFactor);
        }
        public override NodeOutput.IResiduePressureCalculator ResiduePressureCalculator(Parameters.Parameter parameter)
        {
            return ResiduePressureHelper.GetAverageFlowMethod(parameter.LoopWinAnalysis);
        }
        public override double MinResiduePressure(Parameters.Parameter parameter)
        {
            return parameter.LoopWinAnalysis.MinimumResidualPressureAverage;
        }
    }
}
