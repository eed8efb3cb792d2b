/*
 * Builds fifteen TerrainSlopeCondition entries with five arguments apiece. The Lowlying, Mild and
 * Steep groups come in that fixed order, each with second arguments 25, 40, 50, 75, 90, so indices
 * 0–4, 5–9 and 10–14 map to one terrain each.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionNegeriSembilanSeremban
    {
        public RegionNegeriSembilanSeremban()
        {
            // Only this constructor can assign the get-only List. Each instance gets a distinct
            // list, and callers may alter its items but not the reference.
            List = new List<TerrainSlopeCondition>();
            // Within Lowlying the fifth value climbs 80, 100, 110, 140, 150 as the second argument
            // goes 25 to 90. The same step in Mild and Steep gives a larger value, such as 100 and
            // 110 at 25.
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 32.5, 223.2, 80));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 32.9, 256.3, 100));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 33.1, 278.6, 110));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 33.4, 365.5, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 33.5, 424.9, 150));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 39.8, 214.4, 100));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 40.3, 245.7, 120));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 40.5, 267.8, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 40.9, 343.2, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 41.1, 398.6, 180));

            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 45.8, 209.1, 110));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 46.4, 237.2, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 46.6, 259.2, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 47.1, 326.5, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 47.3, 380.3, 190));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
