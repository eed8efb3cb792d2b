/*
 * Fills one list with fifteen TerrainSlopeCondition entries. The Lowlying, Mild and Steep groups
 * come in that order, each running 25, 40, 50, 75, 90 in the second argument, so an entry's index
 * is fixed by its group and position.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class Region2
    {
        public Region2()
        {
            // A new list per instance, set here because the get-only property allows assignment
            // only inside the constructor. Its items stay open to Add and Remove from outside.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 53.0, 276.6));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 53.6, 350.4));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 53.9, 410.7));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 54.5, 609.1));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 54.7, 768.8));
            // Index 5 starts the Mild group, so the second argument 75 lands at index 8 as (Mild,
            // 75, 62.8, 546.1).
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 61.1, 257.6));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 61.8, 321.7));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 62.2, 373.9));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 62.8, 546.1));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 63.1, 678.7));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 67.4, 243.5));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 68.2, 302.6));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 68.6, 351.0));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 69.3, 509.9));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 69.6, 625.9));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
