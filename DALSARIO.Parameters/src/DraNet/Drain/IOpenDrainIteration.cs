/*
 * Exposes a read-only H1Ratio, which HalfRoundDrainIteration implements.
 */
namespace DALSARIO.Parameters.DraNet.Drain
{
    public interface IOpenDrainIteration
    {
        double H1Ratio { get; }
    }
}
