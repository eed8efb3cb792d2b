/*
 * Shares one mutable decimal-place count, 4, used when comparing and rounding points.
 */
namespace DALSARIO.EW3D.EWEngine
{
    internal static class DecimalPlaceLookup
    {
        public static int RoundNumber = 4;
    }
}
