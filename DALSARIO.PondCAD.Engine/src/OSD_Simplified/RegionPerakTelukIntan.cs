/*
 * Builds a fixed table of fifteen TerrainSlopeCondition rows when constructed and exposes it
 * through List. The rows are three blocks of five, Lowlying, Mild and Steep, each ordered by the
 * keys 25, 40, 50, 75 and 90, so a lookup by position follows that layout.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionPerakTelukIntan
    {
        /// <summary>
        /// The property is get-only, so no new list can be assigned from outside, although its rows
        /// can still be added, removed or reordered.
        /// </summary>
        public List<TerrainSlopeCondition> List { get; }
            = new List<TerrainSlopeCondition>();

        public RegionPerakTelukIntan()
        {
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 46.5, 331.5, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 47.1, 375.8, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 47.4, 412.9, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 47.8, 526.1, 200));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 48, 597.6, 210));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 57, 319, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 57.7, 355.6, 180));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 58, 388.7, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 58.6, 492, 220));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 58.9, 562.8, 240));
            // In each block the last three values rise with the key: Steep runs from 64.9, 309.7
            // and 170 at key 25 to 67, 537.4 and 260 at key 90.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 64.9, 309.7, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 65.6, 342.3, 190));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 66, 373.1, 210));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 66.7, 468.3, 240));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 67, 537.4, 260));
        }
    }
}
