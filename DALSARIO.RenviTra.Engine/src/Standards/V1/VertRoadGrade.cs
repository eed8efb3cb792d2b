/*
 * Returns the maximum vertical grade, in percent, for a design standard, terrain and design speed.
 * The constructor maps each standard ID to one of six table methods; GetMaxGrade looks the ID up
 * and passes the terrain type ID and speed. Each table takes terrain IDs 0, 1 and 2, and at a
 * fixed speed the grade rises with the ID; at a fixed terrain it never rises with speed. The
 * lowest band matches speeds at or below a bound and the top band speeds at or above one. The
 * bands between match only an exact speed, so other inputs return 0.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine.Standards.V1
{
    public class VertRoadGrade : IVertRoadGrade
    {
        /// <summary>
        /// Keyed by design standard ID with the default string comparison; each value takes the
        /// terrain type ID, then the design speed.
        /// </summary>
        Dictionary<string, Func<int, int, int>> lookup;

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so two standard constants
        /// with the same ID would stop construction. Several IDs share a table: R1, R2, U1 and U2
        /// use 49A, while R6 and U6 use 49F.
        /// </summary>
        public VertRoadGrade ()
        {
            lookup = new Dictionary<string, Func<int, int, int>> ();
            lookup.Add (DesignStandards.R1, getFromTable49A);
            lookup.Add (DesignStandards.R2, getFromTable49A);
            lookup.Add (DesignStandards.U1, getFromTable49A);
            lookup.Add (DesignStandards.U2, getFromTable49A);

            lookup.Add (DesignStandards.R3, getFromTable49B);
            lookup.Add (DesignStandards.R4, getFromTable49B);

            lookup.Add (DesignStandards.U3, getFromTable49C);
            lookup.Add (DesignStandards.U4, getFromTable49C);

            lookup.Add (DesignStandards.R5, getFromTable49D);

            lookup.Add (DesignStandards.U5, getFromTable49E);

            lookup.Add (DesignStandards.U6, getFromTable49F);
            lookup.Add (DesignStandards.R6, getFromTable49F);
        }

        public int GetMaxGrade(DesignType design, int designSpeed)
        {
            // Throws NotSupportedException for an unregistered ID; otherwise the table result is
            // returned as is, including 0 for a speed or terrain the table does not cover.
            if(!lookup.ContainsKey(design.DesignStandardID))
                throw new NotSupportedException();

            return lookup[design.DesignStandardID].Invoke(design.TerrainType.ID, designSpeed);
        }

        /// <summary>
        /// Get the maximum gradient value in percent (%)
        /// </summary>
        private int getFromTable49A(int terrainType, int designSpeed)
        {
            // Bands: 30 and below, exact 40, 50, 60 and 70, then 80 and above. Example: speed 50
            // on terrain 1 gives 10, speed 120 on terrain 2 gives 10, and speed 45 matches no band
            // and gives 0.
            if (designSpeed <= 30)
            {
                if (terrainType == 0)
                    return 8;
                if (terrainType == 1)
                    return 11;
                if (terrainType == 2)
                    return 16;
            }
            if (designSpeed == 40)
            {
                if (terrainType == 0)
                    return 7;
                if (terrainType == 1)
                    return 11;
                if (terrainType == 2)
                    return 15;
            }
            if (designSpeed == 50)
            {
                if (terrainType == 0)
                    return 7;
                if (terrainType == 1)
                    return 10;
                if (terrainType == 2)
                    return 14;
            }
            if (designSpeed == 60)
            {
                if (terrainType == 0)
                    return 7;
                if (terrainType == 1)
                    return 10;
                if (terrainType == 2)
                    return 13;
            }
            if (designSpeed == 70)
            {
                if (terrainType == 0)
                    return 7;
                if (terrainType == 1)
                    return 9;
                if (terrainType == 2)
                    return 12;
            }
            if (designSpeed >= 80)
            {
                if (terrainType == 0)
                    return 6;
                if (terrainType == 1)
                    return 8;
                if (terrainType == 2)
                    return 10;
            }
            // Reached for a terrain ID other than 0, 1 or 2, or for a speed between the exact
            // bands, such as 35 or 75.
            return 0;
        }

        private int getFromTable49B(int terrainType, int designSpeed)
        {
            // Bands: 50 and below, exact 60, 70, 80 and 90, then 100 and above. 60 and 70 give the
            // same values, as do 80 and 90. The top band drops to 2 on terrain 0, so speed 110
            // gives 2, 6 and 8 across terrains 0 to 2.
            if (designSpeed <= 50)
            {
                if (terrainType == 0)
                    return 7;
                if (terrainType == 1)
                    return 9;
                if (terrainType == 2)
                    return 10;
            }
            if (designSpeed == 60)
            {
                if (terrainType == 0)
                    return 7;
                if (terrainType == 1)
                    return 8;
                if (terrainType == 2)
                    return 10;
            }
            if (designSpeed == 70)
            {
                if (terrainType == 0)
                    return 7;
                if (terrainType == 1)
                    return 8;
                if (terrainType == 2)
                    return 10;
            }
            if (designSpeed == 80)
            {
                if (terrainType == 0)
                    return 6;
                if (terrainType == 1)
                    return 7;
                if (terrainType == 2)
                    return 9;
            }
            if (designSpeed == 90)
            {
                if (terrainType == 0)
                    return 6;
                if (terrainType == 1)
                    return 7;
                if (terrainType == 2)
                    return 9;
            }
            if (designSpeed >= 100)
            {
                if (terrainType == 0)
                    return 2;
                if (terrainType == 1)
                    return 6;
                if (terrainType == 2)
                    return 8;
            }
            return 0;
        }

        private int getFromTable49C(int terrainType, int designSpeed)
        {
            // Bands: 40 and below, exact 50, 60 and 70, then 80 and above. Example: speed 60 gives
            // 9, 10 and 12 for terrains 0 to 2, while speed 55 gives 0.
            if (designSpeed <= 40)
            {
                if (terrainType == 0)
                    return 9;
                if (terrainType == 1)
                    return 12;
                if (terrainType == 2)
                    return 13;
            }
            if (designSpeed == 50)
            {
                if (terrainType == 0)
                    return 9;
                if (terrainType == 1)
                    return 11;
                if (terrainType == 2)
                    return 12;
            }
            if (designSpeed == 60)
            {
                if (terrainType == 0)
                    return 9;
                if (terrainType == 1)
                    return 10;
                if (terrainType == 2)
                    return 12;
            }
            if (designSpeed == 70)
            {
                if (terrainType == 0)
                    return 8;
                if (terrainType == 1)
                    return 9;
                if (terrainType == 2)
                    return 11;
            }
            if (designSpeed >= 80)
            {
                if (terrainType == 0)
                    return 7;
                if (terrainType == 1)
                    return 8;
                if (terrainType == 2)
                    return 10;
            }
            return 0;
        }

        private int getFromTable49D(int terrainType, int designSpeed)
        {
            // Bands start higher here: 60 and below, exact 70, 80, 90 and 100, then 110 and above.
            // Example: speed 100 on terrain 1 gives 4, and speed 65 gives 0.
            if (designSpeed <= 60)
            {
                if (terrainType == 0)
                    return 5;
                if (terrainType == 1)
                    return 6;
                if (terrainType == 2)
                    return 8;
            }
            if (designSpeed == 70)
            {
                if (terrainType == 0)
                    return 5;
                if (terrainType == 1)
                    return 6;
                if (terrainType == 2)
                    return 7;
            }
            if (designSpeed == 80)
            {
                if (terrainType == 0)
                    return 4;
                if (terrainType == 1)
                    return 5;
                if (terrainType == 2)
                    return 7;
            }
            if (designSpeed == 90)
            {
                if (terrainType == 0)
                    return 4;
                if (terrainType == 1)
                    return 5;
                if (terrainType == 2)
                    return 6;
            }
            if (designSpeed == 100)
            {
                if (terrainType == 0)
                    return 3;
                if (terrainType == 1)
                    return 4;
                if (terrainType == 2)
                    return 6;
            }
            if (designSpeed >= 110)
            {
                if (terrainType == 0)
                    return 3;
                if (terrainType == 1)
                    return 4;
                if (terrainType == 2)
                    return 5;
            }
            return 0;
        }

        private int getFromTable49E(int terrainType, int designSpeed)
        {
            // Bands: 50 and below, exact 60, 70, 80 and 90, then 100 and above. 70 and 80 give the
            // same values, as do 90 and the top band, so speed 80 on terrain 2 gives 9, like 70.
            if (designSpeed <= 50)
            {
                if (terrainType == 0)
                    return 8;
                if (terrainType == 1)
                    return 9;
                if (terrainType == 2)
                    return 11;
            }
            if (designSpeed == 60)
            {
                if (terrainType == 0)
                    return 7;
                if (terrainType == 1)
                    return 8;
                if (terrainType == 2)
                    return 10;
            }
            if (designSpeed == 70)
            {
                if (terrainType == 0)
                    return 6;
                if (terrainType == 1)
                    return 7;
                if (terrainType == 2)
                    return 9;
            }
            if (designSpeed == 80)
            {
                if (terrainType == 0)
                    return 6;
                if (terrainType == 1)
                    return 7;
                if (terrainType == 2)
                    return 9;
            }
            if (designSpeed == 90)
            {
                if (terrainType == 0)
                    return 5;
                if (terrainType == 1)
                    return 6;
                if (terrainType == 2)
                    return 8;
            }
            if (designSpeed >= 100)
            {
                if (terrainType == 0)
                    return 5;
                if (terrainType == 1)
                    return 6;
                if (terrainType == 2)
                    return 8;
            }
            return 0;
        }

        private int getFromTable49F(int terrainType, int designSpeed)
        {
            // Bands: 80 and below, exact 90 and 100, then 110 and above. Speed 90 repeats the low
            // band's 4, 5 and 6. Example: speed 100 on terrain 2 gives 6, and speed 85 gives 0.
            if (designSpeed <= 80)
            {
                if (terrainType == 0)
                    return 4;
                if (terrainType == 1)
                    return 5;
                if (terrainType == 2)
                    return 6;
            }
            if (designSpeed == 90)
            {
                if (terrainType == 0)
                    return 4;
                if (terrainType == 1)
                    return 5;
                if (terrainType == 2)
                    return 6;
            }
            if (designSpeed == 100)
            {
                if (terrainType == 0)
                    return 3;
                if (terrainType == 1)
                    return 4;
                if (terrainType == 2)
                    return 6;
            }
            if (designSpeed >= 110)
            {
                if (terrainType == 0)
                    return 3;
                if (terrainType == 1)
                    return 4;
                if (terrainType == 2)
                    return 5;
            }
            return 0;
        }
    }
}
