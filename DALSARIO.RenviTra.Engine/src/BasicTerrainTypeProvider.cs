/*
 * Supplies a fixed set of terrain classes for each location type: three rural and three urban
 * classes, built once in the constructor and handed out by GetTerrains.
 */
using System.ComponentModel.Composition;

namespace DALSARIO.RenviTra.Engine
{
    [ExportMetadata("DesignStandard", "MASMA")]
    public class BasicTerrainTypeProvider : ITerrainTypeProvider
    {
        private AreaTerrainType[] rural;
        private AreaTerrainType[] urban;

        /// <summary>
        /// Constructs the provider with the MASMA defaults
        /// </summary>
        public BasicTerrainTypeProvider()
        {
            // IDs come from the AreaTerrainType constants, so each array holds IDs 0, 1 and 2 in
            // that order.
            rural = new AreaTerrainType[] {
                new AreaTerrainType(AreaTerrainType.Rural_Flat, "Flat", "Flat Plain"),
                new AreaTerrainType(AreaTerrainType.Rural_Rolling, "Rolling", "Rolling"),
                new AreaTerrainType(AreaTerrainType.Rural_Mountainous, "Mountainous", "Mountainous")
            };
            urban = new AreaTerrainType[] {
                new AreaTerrainType(AreaTerrainType.Urban_TypeI, "Type I", "relatively free in road location with very little problems as regards land acquisistion, affected buildings or other socially sensitive areas."),
                new AreaTerrainType(AreaTerrainType.Urban_TypeII, "Type II", "Intermediate between I and III."),
                new AreaTerrainType(AreaTerrainType.Urban_TypeIII, "Type III", "Very restrictive in road location with problems as regards land acquisition, affected buildings and other sensitive areas.")
            };
        }

        public AreaTerrainType[] GetTerrains(TypeOfLocation LocationType)
        {
            // Any location type other than Rural gets the urban set. The same array instances are
            // returned on every call, so a change a caller makes to one is seen by later callers.
            if (LocationType == TypeOfLocation.Rural) return rural;
            return urban;
        }
    }
}
