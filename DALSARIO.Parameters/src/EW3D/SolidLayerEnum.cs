/*
 * Solid layer kinds, numbered implicitly from Cut (1) to WallFoundation (9).
 */
namespace DALSARIO.Parameters.EW3D
{
    public enum SolidLayerEnum { Cut = 1, Fill, Subgrade, TopSoil, Backfill, Earthworks, LocalHatchFill1, LocalHatchFill2, WallFoundation }
}
