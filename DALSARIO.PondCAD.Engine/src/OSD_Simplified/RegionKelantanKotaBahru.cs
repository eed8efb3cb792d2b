/*
 * Builds a fixed table of fifteen TerrainSlopeCondition rows when the object is constructed and
 * exposes it through List. The rows form three blocks of five, Lowlying, then Mild, then Steep,
 * and each block uses the keys 25, 40, 50, 75 and 90 in ascending order.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionKelantanKotaBahru
    {
        /// <summary>
        /// The property is get-only, so the list itself cannot be replaced from outside, but its
        /// rows can still be added, removed or reordered.
        /// </summary>
        public List<TerrainSlopeCondition> List { get; }
            = new List<TerrainSlopeCondition>();

        public RegionKelantanKotaBahru()
        {
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 60.8, 335.1, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 61.5, 399.8, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 61.8, 448.3, 180));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 62.5, 571.1, 210));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 62.8, 645.5, 230));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 72.1, 311.3, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 72.9, 367.1, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 73.3, 414, 210));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 74, 535.3, 240));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 74.4, 608.9, 260));
            // In every block the last three values grow with the key: for Steep they run from
            // 79.2, 298.9 and 190 at key 25 to 81.7, 586.4 and 280 at key 90.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 79.2, 298.9, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 80.1, 351.6, 210));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 80.5, 393.1, 220));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 81.3, 513.2, 260));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 81.7, 586.4, 280));
        }
    }
}
