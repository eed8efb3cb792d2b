/*
 * Builds a fixed list of 60 rows through the seven-argument table5A3Item constructor with
 * isTable5A4 false, so each row's first number goes to Area rather than Discharge. The remaining
 * values go, in order, to Percentage, Volume, InletDiameter, OutletDiameter and WeirArea. The rows
 * form ten area groups (0.1, 0.2, 0.4, 0.6, 0.8, 1, 2, 3, 4, 5), each with six rows at percentages
 * 25, 35, 40, 50, 75 and 90, added in that order. The list is filled only in the constructor and
 * read through the List property; nothing here sorts or searches it.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class SteepSlopeRegion3
    {
        /// <summary>
        /// Getter-only, so callers cannot swap the list itself. They can still add, remove or edit
        /// rows, because List&lt;T&gt; and table5A3Item are both mutable.
        /// </summary>
        public List<table5A3Item> List { get; } = new List<table5A3Item>();

        public SteepSlopeRegion3()
        {
            // A fresh list is assigned before rows are added, so each new instance holds exactly
            // these 60 rows.
            List = new List<table5A3Item>();
            // Worked trace: this row yields Area 0.1, Percentage 25, Volume 29, InletDiameter 147,
            // OutletDiameter 69, WeirArea 0.017 and Discharge 0. Within a group, OutletDiameter is
            // shared by the 25 to 40 rows and steps up once from 50, here from 69 to 70.
            List.Add(new table5A3Item(0.1, 25, 29, 147, 69, 0.017, false));
            // The 35 rows sit at or near two thirds of the way from the 25 row to the 40 row of
            // the same group. For example, Volume is 29 + (31.5 − 29) × 2/3 ≈ 30.7 and
            // InletDiameter is 147 + 9 × 2/3 = 153, so editing a 25 or 40 row leaves its 35 row
            // out of step.
            List.Add(new table5A3Item(0.1, 35, 30.7, 153, 69, 0.0184, false));
            List.Add(new table5A3Item(0.1, 40, 31.5, 156, 69, 0.0191, false));
            List.Add(new table5A3Item(0.1, 50, 34.5, 164, 70, 0.0211, false));
            List.Add(new table5A3Item(0.1, 75, 43, 175, 70, 0.0241, false));
            List.Add(new table5A3Item(0.1, 90, 49.5, 182, 70, 0.026, false));

            List.Add(new table5A3Item(0.2, 25, 57, 208, 97, 0.034, false));
            List.Add(new table5A3Item(0.2, 35, 61, 216, 97, 0.0366, false));
            List.Add(new table5A3Item(0.2, 40, 63, 220, 97, 0.038, false));
            List.Add(new table5A3Item(0.2, 50, 69, 231, 98, 0.0419, false));
            List.Add(new table5A3Item(0.2, 75, 86, 247, 98, 0.0479, false));
            List.Add(new table5A3Item(0.2, 90, 99, 257, 98, 0.0519, false));
            List.Add(new table5A3Item(0.4, 25, 114, 294, 137, 0.0679, false));
            List.Add(new table5A3Item(0.4, 35, 122, 305.3, 137, 0.0732, false));
            List.Add(new table5A3Item(0.4, 40, 126, 311, 137, 0.076, false));
            List.Add(new table5A3Item(0.4, 50, 138, 327, 139, 0.084, false));
            List.Add(new table5A3Item(0.4, 75, 172, 350, 139, 0.0962, false));
            List.Add(new table5A3Item(0.4, 90, 198, 364, 139, 0.1041, false));
            List.Add(new table5A3Item(0.6, 25, 171, 360, 168, 0.1018, false));
            List.Add(new table5A3Item(0.6, 35, 183, 374, 168, 0.1099, false));
            List.Add(new table5A3Item(0.6, 40, 189, 381, 168, 0.114, false));
            List.Add(new table5A3Item(0.6, 50, 207, 401, 170, 0.1263, false));
            List.Add(new table5A3Item(0.6, 75, 258, 428, 170, 0.1439, false));
            List.Add(new table5A3Item(0.6, 90, 297, 446, 170, 0.1562, false));
            List.Add(new table5A3Item(0.8, 25, 228, 416, 194, 0.1359, false));
            List.Add(new table5A3Item(0.8, 35, 244, 432, 194, 0.1466, false));
            List.Add(new table5A3Item(0.8, 40, 252, 440, 194, 0.1521, false));
            List.Add(new table5A3Item(0.8, 50, 276, 463, 197, 0.1684, false));
            List.Add(new table5A3Item(0.8, 75, 344, 495, 197, 0.1925, false));
            List.Add(new table5A3Item(0.8, 90, 396, 515, 197, 0.2083, false));
            List.Add(new table5A3Item(1, 25, 285, 465, 217, 0.1698, false));
            List.Add(new table5A3Item(1, 35, 305, 483, 217, 0.1832, false));
            List.Add(new table5A3Item(1, 40, 315, 492, 217, 0.1901, false));
            List.Add(new table5A3Item(1, 50, 345, 517, 220, 0.21, false));
            List.Add(new table5A3Item(1, 75, 430, 553, 220, 0.2402, false));
            List.Add(new table5A3Item(1, 90, 495, 576, 220, 0.2606, false));
            // From here the area groups step by whole units (2, 3, 4, 5), much wider than the 0.1
            // and 0.2 steps between the groups above.
            List.Add(new table5A3Item(2, 25, 690, 505, 307, 0.2003, false));
            List.Add(new table5A3Item(2, 35, 756.7, 537, 307, 0.2265, false));
            List.Add(new table5A3Item(2, 40, 790, 553, 307, 0.2402, false));
            List.Add(new table5A3Item(2, 50, 870, 576, 311, 0.2606, false));
            List.Add(new table5A3Item(2, 75, 1130, 638, 311, 0.3197, false));
            List.Add(new table5A3Item(2, 90, 1310, 658, 311, 0.3401, false));
            List.Add(new table5A3Item(3, 25, 1035, 618, 376, 0.3, false));
            List.Add(new table5A3Item(3, 35, 1135, 657.3, 376, 0.3394, false));
            List.Add(new table5A3Item(3, 40, 1185, 677, 376, 0.36, false));
            List.Add(new table5A3Item(3, 50, 1305, 705, 381, 0.3904, false));
            List.Add(new table5A3Item(3, 75, 1695, 782, 381, 0.4804, false));
            List.Add(new table5A3Item(3, 90, 1965, 806, 381, 0.5103, false));
            List.Add(new table5A3Item(4, 25, 1380, 714, 434, 0.4004, false));
            List.Add(new table5A3Item(4, 35, 1513.3, 759.3, 434, 0.4529, false));
            List.Add(new table5A3Item(4, 40, 1580, 782, 434, 0.4804, false));
            List.Add(new table5A3Item(4, 50, 1740, 814, 440, 0.5205, false));
            List.Add(new table5A3Item(4, 75, 2260, 903, 440, 0.6405, false));
            List.Add(new table5A3Item(4, 90, 2620, 931, 440, 0.6808, false));
            List.Add(new table5A3Item(5, 25, 1725, 798, 485, 0.5002, false));
            List.Add(new table5A3Item(5, 35, 1891.7, 848.7, 485, 0.5657, false));
            List.Add(new table5A3Item(5, 40, 1975, 874, 485, 0.6, false));
            List.Add(new table5A3Item(5, 50, 2175, 910, 492, 0.6505, false));
            List.Add(new table5A3Item(5, 75, 2825, 1010, 492, 0.8013, false));
            List.Add(new table5A3Item(5, 90, 3275, 1041, 492, 0.8512, false));
        }





    }
}
