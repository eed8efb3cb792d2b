/*
 * Specializes the factor-based flow computation for the peak-flow case by taking the peak
 * residue-pressure method and the peak minimum residual pressure from the analysis settings. An
 * extension method builds the compute parameters from the input limits and the analysis settings.
 */
using DALSARIO.LoopWin.Data;
using DALSARIO.Parameters;
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Engine
{
    using Parameter = DALSARIO.Parameters.Parameter;

    public class PeakFlowComputation : PureFactorFlowComputation
    {
        /// <summary>
        /// The peak factors go straight to the base constructor; this class stores nothing itself.
        /// </summary>
        public PeakFlowComputation(List<PipeProperty> pipes, List<NodeProperty> nodes, Dictionary<string, double> peakfactor, LoopBranchComputation.ComputeParams computeParams) : base(pipes, nodes, peakfactor, computeParams)
        {
            
        }

        public override NodeOutput.IResiduePressureCalculator ResiduePressureCalculator(Parameter parameter)
        {
            return ResiduePressureHelper.GetPeakFlowMethod(parameter.LoopWinAnalysis);
        }

        public override double MinResiduePressure(Parameter parameter)
        {
            return parameter.LoopWinAnalysis.MinimumResidualPressurePeak;
        }
    }

    internal static class ParameterExtension
    {
        public static LoopBranchComputation.ComputeParams ToComputeParams(this Parameter parameter)
        {
            // Arguments are positional: gravity and density come from input limits, and the other
            // four come from analysis settings.
            return new LoopBranchComputation.ComputeParams(parameter.LoopWinInputLimit.Gravity, parameter.LoopWinInputLimit.WaterDensity,
                                        parameter.LoopWinAnalysis.MaxUnbalance, parameter.LoopWinAnalysis.NodeSourceVerifcationTolerance,
                                        parameter.LoopWinAnalysis.FireFlowSupplyLevel, parameter.LoopWinAnalysis.HeadlossFormula);
        }
    }
}
