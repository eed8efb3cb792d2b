/*
 * Works out sediment-basin plan dimensions by widening the surface or narrowing the floor by depth
 * times side slope.
 */
namespace DALSARIO.PondCAD.Engine.sedBasin
{
    /// <summary>
    /// The top adds half the settling depth per side, so width 10, depth 2, slope 3 gives 16. The
    /// bottom also subtracts storage depth 0.5 per side, giving 10 − 2 × 1.5 × 3 = 1.
    /// </summary>
    public class DimensionCalculate
    {
        public double getTopWidth(double width, double SettlingZoneDepth, int SideSlope)
        {
            return width + (2 * (SettlingZoneDepth / 2) * SideSlope);
        }

        public double getTopLength(double Length, double SettlingZoneDepth, int SideSlope)
        {
            return Length + (2 * (SettlingZoneDepth / 2) * SideSlope);
        }

        public double getBottomWidth(double Width, double SettlingZoneDepth, double SedimentStorageDepthY2, int SideSlope)
        {
            return Width - 2 * ((SettlingZoneDepth / 2) + SedimentStorageDepthY2) * SideSlope;
        }

        public double getBottomLength(double Length, double SettlingZoneDepth, double SedimentStorageDepthY2, int SideSlope)
        {
            return Length - 2 * ((SettlingZoneDepth / 2) + SedimentStorageDepthY2) * SideSlope;
        }
    }
}
