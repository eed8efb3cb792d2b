/*
 * Result codes for flow computation and pipe design, where zero means success and negatives mean
 * failures, with a positive design failure; also lists pipe verification checks.
 */
namespace DALSARIO.LoopWin.Engine
{
    public enum ComputedStatus
    {
        Success = 0,
        NodeSourceNotTallied = -1,
        PipeSourceNotConserved = -2,
        LoopCantConverge = -3,
    }

    public enum PipeDesignEnum
    {
        Success = 0,
        FailDesign = 1,
        NodeSourceNotTallied = -1,
        PipeSourceNotConserved = -2,
        LoopCantConverge = -3,
    }

    public enum PipeVerification
    {
        ResiduePressure = 0,
        PipeVelocity = 1,
        PipeHeadLoss = 2,
        FixHead = 3,
    }
}
