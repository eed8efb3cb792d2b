/*
 * Builds a constant table of fifteen TerrainSlopeCondition values, five per terrain for Lowlying,
 * Mild and Steep. Each five takes 25, 40, 50, 75, 90 as second argument, so indices 0–4, 5–9 and
 * 10–14 hold one terrain each.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class Region5
    {
        public Region5()
        {
            // The constructor alone may set the get-only List. That gives every Region5 instance a
            // separate list whose items remain mutable by callers.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 61.1, 315.0));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 61.9, 362.0));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 62.2, 398.4));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 62.8, 501.0));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 63.1, 572.7));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 74.8, 298.5));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 75.7, 340.9));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 76.1, 372.6));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 76.9, 465.9));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 77.2, 532.3));

            // Steep begins at index 10, so its row for second argument 50 is index 12: (Steep, 50,
            // 84.8, 352.5).
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 83.4, 288.5));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 84.3, 323.3));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 84.8, 352.5));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 85.7, 442.8));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 86.1, 505.0));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
