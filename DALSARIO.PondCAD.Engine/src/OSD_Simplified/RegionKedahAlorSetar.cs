/*
 * Fills a fixed table of fifteen TerrainSlopeCondition rows in the constructor and exposes it
 * through List. Rows come in three blocks of five, Lowlying, Mild and Steep, each keyed 25, 40,
 * 50, 75 and 90 in that order, so any read by position sees this order.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionKedahAlorSetar
    {
        /// <summary>
        /// The property is get-only, so callers cannot replace the list, but they can still add,
        /// remove or reorder its rows.
        /// </summary>
        public List<TerrainSlopeCondition> List { get; }
            = new List<TerrainSlopeCondition>();

        public RegionKedahAlorSetar()
        {
            List = new List<TerrainSlopeCondition>();
            // Within each block the last three values rise with the key: Lowlying goes from 54.8,
            // 311.1 and 130 at key 25 to 56.5, 564.4 and 210 at key 90.
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 54.8, 311.1, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 55.4, 353.3, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 55.7, 389.7, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 56.3, 493.3, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 56.5, 564.4, 210));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 68, 295.5, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 68.8, 328.3, 180));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 69.2, 360.3, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 69.9, 454, 220));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 70.2, 521.6, 240));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 77.3, 284.8, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 78.2, 316.2, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 78.6, 341.8, 210));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 79.5, 430.3, 240));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 79.8, 492.6, 260));
        }
    }
}
