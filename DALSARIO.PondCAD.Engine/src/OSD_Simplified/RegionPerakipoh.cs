/*
 * Creates a fixed table of fifteen TerrainSlopeCondition rows in the constructor and exposes it
 * through List. The rows form three blocks of five, Lowlying, Mild and Steep, each holding the
 * keys 25, 40, 50, 75 and 90 in ascending order, and positional reads depend on that layout.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionPerakIpoh
    {
        /// <summary>
        /// The property is get-only, so the list cannot be replaced, but callers can still add,
        /// remove or reorder its rows.
        /// </summary>
        public List<TerrainSlopeCondition> List { get; }
            = new List<TerrainSlopeCondition>();

        public RegionPerakIpoh()
        {
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 63.4, 322.2, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 64.2, 363.3, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 64.5, 394.2, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 65.2, 478.3, 200));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 65.5, 540.4, 220));
            // Each block's last three values increase with the key: Mild goes from 76.7, 306.6 and
            // 160 at key 25 to 79.1, 504.7 and 250 at key 90.
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 76.7, 306.6, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 77.5, 340, 180));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 77.9, 367.2, 200));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 78.7, 448.5, 230));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 79.1, 504.7, 250));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 87.7, 294, 160));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 88.6, 327, 200));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 89.1, 350.5, 220));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 90.1, 426.7, 250));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 90.5, 478.8, 270));
        }
    }
}
