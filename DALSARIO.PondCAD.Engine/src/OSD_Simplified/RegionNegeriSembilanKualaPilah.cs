/*
 * Assembles a constant fifteen-row TerrainSlopeCondition table via the five-argument constructor.
 * It has three terrain blocks (Lowlying, Mild, Steep) of five rows, each stepping 25, 40, 50, 75,
 * 90 in the second argument, so a row's terrain and step follow from its index.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class RegionNegeriSembilanKualaPilah
    {
        public RegionNegeriSembilanKualaPilah()
        {
            // The get-only property may only be assigned inside a constructor. That keeps one list
            // per instance whose contents callers can still change.
            List = new List<TerrainSlopeCondition>();
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 35.7, 225.2, 90));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 36.1, 262.3, 110));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 36.3, 289.8, 120));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 36.7, 373.1, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 36.8, 429.6, 160));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 44.6, 214.5, 110));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 45.2, 247.5, 130));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 45.4, 273.5, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 45.9, 349.2, 170));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 46.1, 402.1, 180));

            // At each step the fifth value increases from Lowlying to Mild to Steep; at 75 it is
            // 140, 170, 180. Within Steep it moves from 120 to 200.
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 50.6, 207.6, 120));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 51.2, 238.0, 140));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 51.5, 263.7, 150));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 52.0, 335.2, 180));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 52.2, 385.6, 200));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
