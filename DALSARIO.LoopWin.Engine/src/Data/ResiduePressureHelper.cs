/*
 * Picks the residue pressure calculator for each flow case: fire flow uses the GL calculator
 * unless its supply level is HSL, while peak and average flow always use the HSL calculator and
 * ignore their argument.
 */
using DALSARIO.Parameters.LoopWin;

namespace DALSARIO.LoopWin.Data
{
	public static class ResiduePressureHelper
	{
		public static NodeOutput.IResiduePressureCalculator GetFireFlowMethod(Analysis paraAnalysis)
		{
			return paraAnalysis.FireFlowSupplyLevel != Analysis.SupplyLevel.HSL
				? new NodeOutput.GLResiduePressureCalculator()
				: new NodeOutput.HSLResiduePressureCalculator();
		}

		public static NodeOutput.IResiduePressureCalculator GetPeakFlowMethod(Analysis paraAnalysis)
		{
			return new NodeOutput.HSLResiduePressureCalculator();
		}

		public static NodeOutput.IResiduePressureCalculator GetAverageFlowMethod(Analysis paraAnalysis)
		{
			return new NodeOutput.HSLResiduePressureCalculator();
		}

	}
}
