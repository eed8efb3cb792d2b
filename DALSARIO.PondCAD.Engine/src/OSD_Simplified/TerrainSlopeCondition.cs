/*
 * Plain data holder that pairs a Terrain value with four numbers (Percentage, PSD, SSR and Inlet),
 * all settable after construction.
 */
namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class TerrainSlopeCondition
    {
        public TerrainSlopeCondition(Terrain terrainType, double percentage, double psd, double ssr)
        {
            TerrainType = terrainType;
            Percentage = percentage;
            PSD = psd;
            SSR = ssr;
        }

        /// <summary>
        /// Same as the four-argument constructor but also sets Inlet. Through the shorter
        /// constructor, Inlet stays at its default of 0.
        /// </summary>
        public TerrainSlopeCondition(Terrain terrainType, double percentage, double psd, double ssr, double inlet)
        {
            TerrainType = terrainType;
            Percentage = percentage;
            PSD = psd;
            SSR = ssr;
            Inlet = inlet;
        }

        public Terrain TerrainType { get; set; }
        public double Percentage { get; set; }
        public double PSD { get; set; }
        public double SSR { get; set; }

        public double Inlet { get; set; }
    }
}
