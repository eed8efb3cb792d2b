/*
 * An analysis step that can verify a calculation context and run the analysis on it.
 */
using DALSARIO.MiTS.Common.Data.Async;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public interface IAnalysisRun
    {
        Data.IVerificationResult Verify(CalculationContext context);

        void Analyse(CalculationContext context);
    }
}
