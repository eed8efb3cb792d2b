/*
 * Selects whether peak flows come from catchment areas or from given peak flows.
 */
namespace DALSARIO.Parameters.DraNet
{
    public enum PeakFlowMethod
    {
        CatchmentAreas,
        PeakFlows
    }
}
