/*
 * Produces a fifteen-row TerrainSlopeCondition table whose layout is fixed. Lowlying rows sit at
 * indices 0–4, Mild at 5–9 and Steep at 10–14, each group ordered 25, 40, 50, 75, 90 by second
 * argument.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class Region3
    {
        public Region3()
        {
            // The constructor is the only place a get-only property may be assigned. Each instance
            // therefore owns its list, which callers can still mutate but never replace.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 54.8, 311.1));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 55.4, 353.3));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 55.7, 389.7));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 56.3, 493.3));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 56.5, 564.4));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 68.0, 295.5));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 68.8, 328.3));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 69.2, 360.3));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 69.9, 454.0));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 70.2, 521.6));

            // At second argument 90 the third and fourth values across the groups are 56.5/564.4,
            // 70.2/521.6 and 79.8/492.6.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 77.3, 284.8));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 78.2, 316.2));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 78.6, 341.8));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 79.5, 430.3));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 79.8, 492.6));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
