/*
 * Builds fifteen TerrainSlopeCondition rows with the five-argument constructor, in Lowlying, Mild
 * and Steep groups of five ordered 25, 40, 50, 75, 90 by second argument. The first four arguments
 * repeat Region4 row for row, and only the trailing integer differs.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionSelangorKualaKubuBahru
    {
        public RegionSelangorKualaKubuBahru()
        {
            // Assigned here since the get-only property admits assignment only in a constructor.
            // Every instance gets its own list, whose items callers may still modify.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 42.6, 227.8, 100));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 43.1, 285.7, 120));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 43.4, 331.4, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 43.8, 460.5, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 44.0, 546.6, 170));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 49.6, 212.3, 120));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 50.2, 266.0, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 50.5, 307.3, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 51.0, 428.2, 180));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 51.2, 509.2, 200));

            // The fifth value grows with the step and with terrain; at 90 it reads 170, 200, 210
            // for Lowlying, Mild, Steep.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 55.0, 202.1, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 55.6, 252.3, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 56.0, 291.0, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 56.5, 405.5, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 56.8, 484.1, 210));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
