/*
 * Produces a fifteen-row TerrainSlopeCondition list through the five-argument constructor. Rows
 * are grouped Lowlying, Mild, Steep, five each, with the second argument stepping 25, 40, 50, 75,
 * 90 inside every group, so position identifies terrain and step.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionPahangCameronHighland
    {
        public RegionPahangCameronHighland()
        {
            // Assigning a get-only auto-property is permitted only in a constructor. The list
            // belongs to this instance, and its rows remain mutable through List.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 34.1, 192.8, 83));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 34.5, 237.7, 100));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 34.7, 269.9, 110));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 35.1, 358.0, 136));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 35.2, 415.0, 150));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 42.4, 192.8, 100));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 42.9, 237.7, 116));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 43.1, 269.9, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 43.6, 358.0, 155));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 43.7, 415.0, 172));

            // Steep starts at index 10 with (Steep, 25, 47.4, 173.4, 108). At each step the fifth
            // value is higher than for Mild and Lowlying, as in 108 against 100 and 83 at 25.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 47.4, 173.4, 108));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 47.9, 208.9, 126));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 48.2, 239.1, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 48.7, 321.1, 167));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 48.9, 374.1, 180));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
