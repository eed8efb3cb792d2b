/*
 * Fills a fixed fifteen-row TerrainSlopeCondition list through the five-argument constructor.
 * Lowlying, Mild and Steep groups of five appear in that order, each stepping 25, 40, 50, 75, 90
 * in the second argument, so a row's index follows from terrain and step.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionJohorBatuPahat
    {
        public RegionJohorBatuPahat()
        {
            // Only a constructor may assign the get-only List. Every instance therefore holds its
            // own list, whose items callers can still change.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 45.1, 249.2, 107));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 45.6, 293.7, 125));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 45.9, 331.1, 137));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 46.3, 437.3, 166));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 46.6, 502.6, 184));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 55.6, 234.7, 127));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 56.2, 273.8, 146));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 56.6, 304.7, 158));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 57.1, 403.7, 189));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 57.4, 468.4, 208));
            
            // At each step the fifth value grows from Lowlying to Mild to Steep. At 75 it reads
            // 166, 189, 204, and in the Steep rows it climbs from 140 to 224.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 62.3, 225.6, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 63.0, 261.8, 159));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 63.4, 291.3, 172));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 64.0, 383.5, 204));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 64.3, 447.1, 224));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
