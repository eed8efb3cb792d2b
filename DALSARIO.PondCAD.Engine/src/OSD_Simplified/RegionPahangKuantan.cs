/*
 * Creates a fixed table of fifteen TerrainSlopeCondition rows in the constructor and exposes it
 * through List. The rows sit in three blocks of five, Lowlying, Mild and Steep, each ordered by
 * the keys 25, 40, 50, 75 and 90, and reads by index depend on that order.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionPahangKuantan
    {
        /// <summary>
        /// The property is get-only, so callers cannot assign a new list, though they can still
        /// add, remove or reorder its rows.
        /// </summary>
        public List<TerrainSlopeCondition> List { get; }
            = new List<TerrainSlopeCondition>();

        public RegionPahangKuantan()
        {
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 61.6, 322.5, 148));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 62.3, 383.7, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 62.6, 430, 180));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 63.3, 547.2, 212));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 63.6, 615.7, 230));
            // Each block's last three values rise with the key: Mild runs from 72.9, 301.8 and 170
            // at key 25 up to 75.2, 584 and 259 at key 90.
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 72.9, 301.8, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 73.7, 356.3, 193));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 74.1, 397.9, 210));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 74.9, 513.7, 234));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 75.2, 584, 259));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 79.8, 289.9, 188));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 80.7, 340.1, 208));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 81.2, 380.4, 220));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 82, 493.7, 255));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 82.4, 563.6, 280));
        }
    }
}
