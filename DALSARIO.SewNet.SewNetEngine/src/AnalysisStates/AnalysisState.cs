/*
 * Every call returns the state to keep next, either this same object or a new one, and each state
 * can write itself to a binary stream.
 */
using DALSARIO.Utilities.Interface;

namespace DALSARIO.SewNet.SewNetEngine.AnalysisStates
{
    public interface AnalysisState : IMESSerialize
    {
        AnalysisState AnalysisCompleted();
        AnalysisState AddWarning(WarningItem message);
        AnalysisState AddError(ErrorItem message);
    }
}
