/*
 * Holds another 60-row area table, built with the seven-argument table5A3Item constructor and
 * isTable5A4 false so that first values fill Area. Ten area groups from 0.1 to 5 each carry
 * percentages 25, 35, 40, 50, 75 and 90, added in that order. The constructor is the only place
 * rows are added; afterwards callers read them, and may modify them, through List.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class SteepSlopeRegion5
    {
        public List<table5A3Item> List { get; } = new List<table5A3Item>();
        public SteepSlopeRegion5()
        {
            List = new List<table5A3Item>();
            // OutletDiameter follows the same two-step pattern per group as in SteepSlopeRegion3:
            // one value for 25 to 40 and a slightly larger one from 50, here 71 and then 72.
            List.Add(new table5A3Item(0.1, 25, 30, 152, 71, 0.0181, false));
            // The fractional 35 rows come out two thirds of the way from the 25 row to the 40 row.
            // Volume is 30 + 2.5 × 2/3 ≈ 31.7, InletDiameter is 152 + 8 × 2/3 ≈ 157.3, and
            // WeirArea is 0.0181 + 0.002 × 2/3 ≈ 0.0194.
            List.Add(new table5A3Item(0.1, 35, 31.7, 157.3, 71, 0.0194, false));
            List.Add(new table5A3Item(0.1, 40, 32.5, 160, 71, 0.0201, false));
            List.Add(new table5A3Item(0.1, 50, 35, 165, 72, 0.0214, false));
            List.Add(new table5A3Item(0.1, 75, 44.5, 178, 72, 0.0249, false));
            List.Add(new table5A3Item(0.1, 90, 50.5, 186, 72, 0.0272, false));
            List.Add(new table5A3Item(0.2, 25, 59, 215, 101, 0.0363, false));
            List.Add(new table5A3Item(0.2, 35, 63, 223, 101, 0.0391, false));
            List.Add(new table5A3Item(0.2, 40, 65, 227, 101, 0.0405, false));
            List.Add(new table5A3Item(0.2, 50, 70, 234, 102, 0.043, false));
            List.Add(new table5A3Item(0.2, 75, 89, 252, 102, 0.0499, false));
            List.Add(new table5A3Item(0.2, 90, 101, 263, 102, 0.0543, false));
            List.Add(new table5A3Item(0.4, 25, 118, 304, 143, 0.0726, false));
            List.Add(new table5A3Item(0.4, 35, 126, 315.3, 143, 0.0781, false));
            List.Add(new table5A3Item(0.4, 40, 130, 321, 143, 0.0809, false));
            List.Add(new table5A3Item(0.4, 50, 140, 331, 145, 0.0861, false));
            List.Add(new table5A3Item(0.4, 75, 178, 357, 145, 0.1001, false));
            List.Add(new table5A3Item(0.4, 90, 202, 372, 145, 0.1087, false));
            // Worked trace: Area 0.6, Percentage 25, Volume 177, InletDiameter 372, OutletDiameter
            // 175, WeirArea 0.1087. The same InletDiameter and WeirArea pair also appears in the
            // 0.4 group at percentage 90, so those two columns alone do not pick out a row.
            List.Add(new table5A3Item(0.6, 25, 177, 372, 175, 0.1087, false));
            List.Add(new table5A3Item(0.6, 35, 189, 386, 175, 0.117, false));
            List.Add(new table5A3Item(0.6, 40, 195, 393, 175, 0.1213, false));
            List.Add(new table5A3Item(0.6, 50, 210, 405, 177, 0.1288, false));
            List.Add(new table5A3Item(0.6, 75, 267, 437, 177, 0.15, false));
            List.Add(new table5A3Item(0.6, 90, 303, 455, 177, 0.1626, false));
            List.Add(new table5A3Item(0.8, 25, 236, 429, 202, 0.1446, false));
            List.Add(new table5A3Item(0.8, 35, 252, 445.7, 202, 0.156, false));
            List.Add(new table5A3Item(0.8, 40, 260, 454, 202, 0.1619, false));
            List.Add(new table5A3Item(0.8, 50, 280, 468, 204, 0.172, false));
            List.Add(new table5A3Item(0.8, 75, 356, 505, 204, 0.2003, false));
            List.Add(new table5A3Item(0.8, 90, 404, 526, 204, 0.2173, false));
            List.Add(new table5A3Item(1, 25, 205, 480, 226, 0.181, false));
            List.Add(new table5A3Item(1, 35, 238.3, 498, 226, 0.1948, false));
            List.Add(new table5A3Item(1, 40, 255, 507, 226, 0.2019, false));
            List.Add(new table5A3Item(1, 50, 290, 523, 229, 0.2149, false));
            List.Add(new table5A3Item(1, 75, 405, 564, 229, 0.2499, false));
            List.Add(new table5A3Item(1, 90, 485, 588, 229, 0.2716, false));
            // The gaps between groups are at most 0.2 up to area 1 and become whole units from
            // here on.
            List.Add(new table5A3Item(2, 25, 700, 512, 319, 0.2059, false));
            List.Add(new table5A3Item(2, 35, 766.7, 540.7, 319, 0.2296, false));
            List.Add(new table5A3Item(2, 40, 800, 555, 319, 0.242, false));
            List.Add(new table5A3Item(2, 50, 880, 580, 323, 0.2642, false));
            List.Add(new table5A3Item(2, 75, 1130, 640, 323, 0.3217, false));
            List.Add(new table5A3Item(2, 90, 1300, 673, 323, 0.3558, false));
            List.Add(new table5A3Item(3, 25, 1050, 627, 391, 0.3088, false));
            List.Add(new table5A3Item(3, 35, 1150, 662.3, 391, 0.3446, false));
            List.Add(new table5A3Item(3, 40, 1200, 680, 391, 0.3632, false));
            List.Add(new table5A3Item(3, 50, 1320, 710, 396, 0.396, false));
            List.Add(new table5A3Item(3, 75, 1695, 784, 396, 0.4828, false));
            List.Add(new table5A3Item(3, 90, 1950, 825, 396, 0.5346, false));
            List.Add(new table5A3Item(4, 25, 1400, 724, 451, 0.4117, false));
            List.Add(new table5A3Item(4, 35, 1533.3, 764.7, 451, 0.4593, false));
            List.Add(new table5A3Item(4, 40, 1600, 785, 451, 0.484, false));
            List.Add(new table5A3Item(4, 50, 1760, 820, 457, 0.5282, false));
            List.Add(new table5A3Item(4, 75, 2260, 906, 457, 0.6448, false));
            List.Add(new table5A3Item(4, 90, 2600, 952, 457, 0.7119, false));
            // This is the final group, so the last row added is area 5 at percentage 90. No row
            // has an area beyond 5 or below 0.1.
            List.Add(new table5A3Item(5, 25, 1750, 810, 505, 0.5154, false));
            List.Add(new table5A3Item(5, 35, 1916.7, 855.3, 505, 0.5747, false));
            List.Add(new table5A3Item(5, 40, 2000, 878, 505, 0.6055, false));
            List.Add(new table5A3Item(5, 50, 2200, 917, 511, 0.6605, false));
            List.Add(new table5A3Item(5, 75, 2825, 1013, 511, 0.8061, false));
            List.Add(new table5A3Item(5, 90, 3250, 1065, 511, 0.8909, false));
        }
    }
}
