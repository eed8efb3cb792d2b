/*
 * Builds a fixed table of fifteen TerrainSlopeCondition rows: Lowlying, Mild and Steep groups of
 * five, each group taking 25, 40, 50, 75 and 90 as second argument, in that order.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public  class Region1
    {
        public Region1()
        {
            // A get-only auto-property can be assigned only in a constructor. Callers can read
            // List and edit its items but cannot replace it, and every instance builds its own
            // list.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 63.4, 322.2));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 64.2, 363.0));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 64.5, 394.2));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 65.2, 478.3));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 65.5, 540.4));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 76.7, 306.6));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 77.5, 340.0));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 77.9, 367.2));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 78.7, 448.5));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 79.1, 504.7));

            // At each second argument the fourth value falls from Lowlying to Mild to Steep; at 25
            // it goes 322.2, 306.6, 294.0.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 87.7, 294.0));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 88.6, 327.0));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 89.1, 350.5));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 90.1, 426.7));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 90.5, 478.8));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
