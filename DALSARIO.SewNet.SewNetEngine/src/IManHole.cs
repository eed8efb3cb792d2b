/*
 * Manhole node contract: ground level, a settable mark, an analysis state with methods that report
 * warnings, errors or completion, and cumulative PE and pump flow values.
 */
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;

namespace DALSARIO.SewNet.SewNetEngine
{
    public interface IManHole
    {
        double GroundLevel { get; }
        string Mark { get; set; }
        AnalysisState AnalysisState { get; }

        void AddWarning(WarningItem message);

        void AddError(ErrorItem message);

        void AnalysisCompleted();

        double CumulativePE { get; set; }

        [System.Obsolete]
        double ModifiedPEOfGravitySewers { get; set; }

        double PumpFlow { get; set; }
    }
}
