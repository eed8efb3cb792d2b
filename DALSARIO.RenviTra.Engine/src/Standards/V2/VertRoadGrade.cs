/*
 * Looks up a maximum grade from a standard code and a terrain type. The constructor builds a table
 * of twelve codes with three grades each. GetMaxGrade indexes that table by the design's standard
 * code, then by its terrain ID.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine.Standards.V2
{
    public class VertRoadGrade : IVertRoadGrade
    {
        private readonly Dictionary<string, int[]> lookup;
        public VertRoadGrade()
        {
            lookup = new Dictionary<string, int[]>();
            // Each row rises from left to right. Add throws on a repeated key, and the twelve
            // codes here are distinct.
            lookup.Add(DesignStandards.R1, new int[3] { 7, 11, 17 });
            lookup.Add(DesignStandards.R2, new int[3] { 7, 10, 15 });
            lookup.Add(DesignStandards.R3, new int[3] { 7, 8, 10 });
            lookup.Add(DesignStandards.R4, new int[3] { 6, 8, 10 });
            lookup.Add(DesignStandards.R5, new int[3] { 3, 5, 8 });
            lookup.Add(DesignStandards.R6, new int[3] { 3, 4, 6 });
            lookup.Add(DesignStandards.U1, new int[3] { 7, 11, 17 });
            lookup.Add(DesignStandards.U2, new int[3] { 7, 11, 15 });
            lookup.Add(DesignStandards.U3, new int[3] { 9, 11, 13 });
            lookup.Add(DesignStandards.U4, new int[3] { 8, 10, 12 });
            lookup.Add(DesignStandards.U5, new int[3] { 6, 8, 11 });
            lookup.Add(DesignStandards.U6, new int[3] { 3, 5, 7 });
        }
        public int GetMaxGrade(DesignType design, int designSpeed)
        {
            // An unknown code throws NotSupportedException. A terrain ID outside 0 to 2 throws at
            // the array index instead. R4 with terrain ID 1 gives 8.
            if (!lookup.ContainsKey(design.DesignStandardID))
                throw new NotSupportedException();
            return lookup[design.DesignStandardID][design.TerrainType.ID];
        }
    }
}
