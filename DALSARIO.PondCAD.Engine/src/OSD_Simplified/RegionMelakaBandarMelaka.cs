/*
 * Populates one list with fifteen TerrainSlopeCondition rows built from five arguments each. The
 * Lowlying, Mild and Steep groups are five rows apiece, and each group walks the second argument
 * through 25, 40, 50, 75, 90.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionMelakaBandarMelaka
    {
        public RegionMelakaBandarMelaka()
        {
            // Because List is get-only, only the constructor can give it a value. Every instance
            // therefore starts with its own list, though the rows inside can be modified
            // afterwards.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 57.9, 296.1, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 58.5, 349.2, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 58.9, 388.4, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 59.5, 487.4, 200));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 59.7, 547.3, 220));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 71.4, 272.3, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 72.2, 318.6, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 72.6, 355.5, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 73.4, 453.1, 200));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 73.7, 512.4, 220));

            // Steep fills indices 10–14. The second argument 50 is index 12, (Steep, 50, 79.6,
            // 339.7, 200), and the fifth value here rises from 170 to 260.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 78.3, 262.9, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 79.2, 306.5, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 79.6, 339.7, 200));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 80.4, 436.4, 240));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 80.8, 505.4, 260));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
