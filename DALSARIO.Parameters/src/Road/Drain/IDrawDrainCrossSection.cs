/*
 * Drain shapes numbered from HalfRound (0), plus an interface returning a drain's width.
 */
namespace DALSARIO.Parameters.Road.Drain
{
    public enum DrainType { HalfRound = 0, Box, VShape, Block, Trapezoid }

    public interface IDrainDimension
    {
        double GetWidth();
    }
}
