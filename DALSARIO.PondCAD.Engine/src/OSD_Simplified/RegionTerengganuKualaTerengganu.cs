/*
 * Fills a fixed table of fifteen TerrainSlopeCondition rows in the constructor and exposes it
 * through List. The rows are grouped into three blocks of five, Lowlying, Mild and Steep, each
 * keyed 25, 40, 50, 75 and 90 in that order, which any read by index relies on.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionTerengganuKualaTerengganu
    {
        /// <summary>
        /// The property is get-only, so callers cannot assign another list, though they can still
        /// add, remove or reorder the rows in this one.
        /// </summary>
        public List<TerrainSlopeCondition> List { get; }
            = new List<TerrainSlopeCondition>();

        public RegionTerengganuKualaTerengganu()
        {
            List = new List<TerrainSlopeCondition>();
            // Within every block the last three values rise with the key: Lowlying runs from 53,
            // 276.6 and 130 at key 25 up to 54.7, 768.8 and 210 at key 90.
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 53, 276.6, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 53.6, 350.4, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 53.9, 410.7, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 54.5, 609.1, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 54.7, 768.8, 210));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 61.1, 257.6, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 61.8, 321.7, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 62.2, 373.9, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 62.8, 546.1, 210));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 63.1, 678.7, 230));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 67.4, 243.5, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 68.2, 302.6, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 68.6, 351, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 69.3, 509.9, 220));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 69.6, 625.9, 240));
        }
    }
}
