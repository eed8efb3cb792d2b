/*
 * Fills a fixed table of fifteen TerrainSlopeCondition rows using five arguments each. The
 * Lowlying, Mild and Steep groups hold five rows apiece in that order, and each runs through
 * second arguments 25, 40, 50, 75, 90.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionPahangRaub
    {
        public RegionPahangRaub()
        {
            // List can be set only here because it has no setter. Each instance thus owns a
            // separate list that callers can edit but not replace.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 39.7, 252.4, 110));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 40.2, 318.6, 120));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 40.4, 371.3, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 40.8, 523.0, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 41.0, 624.0, 180));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 46.6, 232.3, 120));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 47.2, 295.6, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 47.4, 342.6, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 47.9, 484.8, 180));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 48.1, 579.5, 200));

            // In the Steep group the fifth value rises 130, 150, 160, 190, 210. At the same step
            // it exceeds the Mild and Lowlying values, e.g. 160 against 150 and 140 at 50.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 52.0, 217.7, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 52.6, 279.7, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 52.9, 323.4, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 53.4, 457.8, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 53.6, 549.1, 210));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
