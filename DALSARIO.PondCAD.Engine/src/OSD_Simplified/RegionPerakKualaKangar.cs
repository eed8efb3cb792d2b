/*
 * Fills a fixed table of fifteen TerrainSlopeCondition rows in the constructor and exposes it
 * through List. The rows come as three blocks of five, Lowlying, Mild and Steep, and each block is
 * keyed 25, 40, 50, 75 and 90 in that order, which positional reads rely on.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionPerakKualaKangar
    {
        /// <summary>
        /// The property is get-only, so the list cannot be swapped out, but callers can still add,
        /// remove or reorder its rows.
        /// </summary>
        public List<TerrainSlopeCondition> List { get; }
            = new List<TerrainSlopeCondition>();

        public RegionPerakKualaKangar()
        {
            List = new List<TerrainSlopeCondition>();
            // Within each block the last three values climb with the key: Lowlying goes from 47.2,
            // 283.3 and 120 at key 25 to 48.7, 540 and 190 at key 90.
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 47.2, 283.3, 120));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 47.7, 335, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 48, 365, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 48.5, 465, 180));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 48.7, 540, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 60.8, 267, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 61.5, 302.8, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 61.8, 340, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 62.5, 424, 200));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 62.8, 486, 220));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 74.4, 251.3, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 75.2, 290, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 75.7, 318, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 76.5, 413, 220));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 76.8, 488, 240));
        }
    }
}
