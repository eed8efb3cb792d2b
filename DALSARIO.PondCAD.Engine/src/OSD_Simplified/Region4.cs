/*
 * Creates fifteen TerrainSlopeCondition rows in three groups of five (Lowlying, Mild, Steep). In
 * each group the second argument steps through 25, 40, 50, 75 and 90, so order in the list encodes
 * both terrain and step.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class Region4
    {
        public Region4()
        {
            // Assigning List is allowed here because it is a get-only auto-property. Outside code
            // can change the contents but not the list reference, and each Region4 has its own
            // copy.
            List = new List<TerrainSlopeCondition>();
            // Within each group the third and fourth values rise with the second argument.
            // Lowlying runs from 42.6/227.8 at 25 to 44.0/546.6 at 90.
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 25, 42.6, 227.8));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 40, 43.1, 285.7));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 50, 43.4, 331.4));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 75, 43.8, 460.5));
            List.Add(new TerrainSlopeCondition(Terrain.Lowlying, 90, 44.0, 546.6));

            List.Add(new TerrainSlopeCondition(Terrain.Mild, 25, 49.6, 212.3));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 40, 50.2, 266.0));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 50, 50.5, 307.3));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 75, 51.0, 428.2));
            List.Add(new TerrainSlopeCondition(Terrain.Mild, 90, 51.2, 509.2));

            List.Add(new TerrainSlopeCondition(Terrain.Steep, 25, 55.0, 202.1));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 40, 55.6, 252.3));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 50, 56.0, 291.0));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 75, 56.5, 405.5));
            List.Add(new TerrainSlopeCondition(Terrain.Steep, 90, 56.8, 484.1));
        }
        public List<TerrainSlopeCondition> List { get; } = new List<TerrainSlopeCondition>();
    }
}
