/*
 * Two ways to show running pipe results: segregate or combined.
 */
namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    public enum RunningPipeResultDisplay
    {
        Segregate,
        Combined
    }
}
