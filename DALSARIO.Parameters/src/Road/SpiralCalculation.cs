/*
 * Spiral is calculated as fixed (0) or by maximum relative gradient (1).
 */
namespace DALSARIO.Parameters.Road
{
    public enum SpiralCalculation { Fixed = 0, MaxRelativeGradient } ;
}
