/*
 * Builds a fifteen-entry TerrainSlopeCondition table using the five-argument constructor. Entries
 * come in Lowlying, Mild and Steep groups of five, each ordered 25, 40, 50, 75, 90 by second
 * argument, so positions in the list stay fixed.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionKualaLumpur
    {
        public RegionKualaLumpur()
        {
            // A new list is assigned here, the only place the get-only property allows it. Each
            // instance owns its list, and callers can add or remove entries but not replace it.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 60.4, 305.2, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 61.0, 346.7, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 61.4, 377.9, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 62.0, 466.1, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 62.3, 529.7, 210));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 71.2, 292.6, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 72.0, 327.9, 173));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 72.4, 358.0, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 73.1, 439.6, 220));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 73.4, 497.8, 240));

            // For second argument 90 the fifth values run 210, 240, 260 from Lowlying to Steep,
            // and within Steep they go from 170 to 260.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 81.7, 280.6, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 82.6, 312.6, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 83.0, 340.5, 210));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 83.9, 418.0, 240));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 84.3, 471.6, 260));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
