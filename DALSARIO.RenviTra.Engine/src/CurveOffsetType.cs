/*
 * Enumerates two curve offset kinds: Linear (0) and CubicReverseCurve (1).
 */
namespace DALSARIO.RenviTra.Engine
{
    public enum CurveOffsetType
    {
        Linear,
        CubicReverseCurve
    }
}
