/*
 * Creates fifteen TerrainSlopeCondition rows with five constructor arguments each. They form
 * Lowlying, Mild and Steep blocks at indices 0–4, 5–9 and 10–14, every block stepping 25, 40, 50,
 * 75, 90 in the second argument.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionJohorSegamat
    {
        public RegionJohorSegamat()
        {
            // Set here because a get-only auto-property accepts assignment only in the
            // constructor. The list reference is fixed per instance while its entries remain
            // editable.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 41.4, 294.3, 110));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 41.9, 326.6, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 42.1, 356.0, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 42.5, 454.9, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 42.7, 521.2, 190));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 48.6, 289.2, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 49.1, 321.1, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 42.1, 350.0, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 42.5, 431.6, 200));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 42.7, 497.4, 220));

            // At second argument 25 the fifth values across the three blocks are 110, 140 and 150.
            // In the Steep block the fifth value climbs from 150 to 240.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 54.2, 280.2, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 54.8, 310.5, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 55.1, 332.9, 180));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 55.7, 415.1, 220));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 55.9, 479.1, 240));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
