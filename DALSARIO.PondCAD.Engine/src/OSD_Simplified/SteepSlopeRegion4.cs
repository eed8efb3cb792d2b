/*
 * Builds a 60-row list through the seven-argument table5A3Item constructor with isTable5A4 false,
 * so the first value of every row sets Area and Discharge stays 0. Rows are grouped by area from
 * 0.1 up to 5, six per group at percentages 25, 35, 40, 50, 75 and 90. They are added in that
 * order, and nothing sorts them afterwards. The whole list is built in the constructor and reached
 * through the getter-only List property, whose rows remain editable.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class SteepSlopeRegion4
    {
        public List<table5A3Item> List { get; } = new List<table5A3Item>();

        public SteepSlopeRegion4()
        {
            List = new List<table5A3Item>();
            // Within each area group in this table, OutletDiameter (the fifth value) is one number
            // for all six rows, 59 for area 0.1. Volume, InletDiameter and WeirArea rise with
            // percentage.
            List.Add(new table5A3Item(0.1, 25, 21, 129, 59, 0.0131, false));
            List.Add(new table5A3Item(0.1, 35, 24, 135, 59, 0.0143, false));
            List.Add(new table5A3Item(0.1, 40, 25.5, 138, 59, 0.015, false));
            List.Add(new table5A3Item(0.1, 50, 29, 143, 59, 0.0161, false));
            List.Add(new table5A3Item(0.1, 75, 40.5, 156, 59, 0.0191, false));
            List.Add(new table5A3Item(0.1, 90, 48.5, 164, 59, 0.0211, false));
            List.Add(new table5A3Item(0.2, 25, 41, 182, 83, 0.026, false));
            // The 35 rows match two thirds of the way between the 25 and 40 rows. For example,
            // Volume is 41 + (51 − 41) × 2/3 ≈ 47.7 and InletDiameter is 182 + 13 × 2/3 ≈ 190.7.
            // Some 35 entries are whole numbers only because the step divides evenly, such as
            // Volume 24 in the 0.1 group (21 + 4.5 × 2/3).
            List.Add(new table5A3Item(0.2, 35, 47.7, 190.7, 83, 0.0286, false));
            List.Add(new table5A3Item(0.2, 40, 51, 195, 83, 0.0299, false));
            List.Add(new table5A3Item(0.2, 50, 58, 202, 83, 0.0321, false));
            List.Add(new table5A3Item(0.2, 75, 81, 220, 83, 0.038, false));
            List.Add(new table5A3Item(0.2, 90, 97, 231, 83, 0.0419, false));
            List.Add(new table5A3Item(0.4, 25, 82, 257, 117, 0.0519, false));
            List.Add(new table5A3Item(0.4, 35, 95.3, 269.7, 117, 0.0571, false));
            List.Add(new table5A3Item(0.4, 40, 102, 276, 117, 0.0598, false));
            List.Add(new table5A3Item(0.4, 50, 116, 286, 117, 0.0643, false));
            List.Add(new table5A3Item(0.4, 75, 162, 311, 117, 0.076, false));
            List.Add(new table5A3Item(0.4, 90, 194, 327, 117, 0.084, false));
            List.Add(new table5A3Item(0.6, 25, 123, 315, 144, 0.0779, false));
            List.Add(new table5A3Item(0.6, 35, 143, 331, 144, 0.0861, false));
            List.Add(new table5A3Item(0.6, 40, 153, 339, 144, 0.0903, false));
            List.Add(new table5A3Item(0.6, 50, 174, 350, 144, 0.0962, false));
            List.Add(new table5A3Item(0.6, 75, 243, 381, 144, 0.114, false));
            List.Add(new table5A3Item(0.6, 90, 291, 401, 144, 0.1263, false));
            List.Add(new table5A3Item(0.8, 25, 164, 364, 166, 0.1041, false));
            List.Add(new table5A3Item(0.8, 35, 190.7, 382, 166, 0.1146, false));
            List.Add(new table5A3Item(0.8, 40, 204, 391, 166, 0.1201, false));
            List.Add(new table5A3Item(0.8, 50, 232, 404, 166, 0.1282, false));
            List.Add(new table5A3Item(0.8, 75, 324, 440, 166, 0.1521, false));
            List.Add(new table5A3Item(0.8, 90, 388, 463, 166, 0.1684, false));
            List.Add(new table5A3Item(1, 25, 205, 407, 185, 0.1301, false));
            List.Add(new table5A3Item(1, 35, 238.3, 427, 185, 0.1432, false));
            List.Add(new table5A3Item(1, 40, 255, 437, 185, 0.15, false));
            List.Add(new table5A3Item(1, 50, 290, 451, 185, 0.1598, false));
            List.Add(new table5A3Item(1, 75, 405, 492, 185, 0.1901, false));
            List.Add(new table5A3Item(1, 90, 485, 517, 185, 0.21, false));
            // Worked trace: Area 2, Percentage 25, Volume 520, InletDiameter 451, OutletDiameter
            // 262, WeirArea 0.1598. The same 451 and 0.1598 also appear in the area 1 group at
            // percentage 50, so InletDiameter and WeirArea together do not identify a row.
            List.Add(new table5A3Item(2, 25, 520, 451, 262, 0.1598, false));
            List.Add(new table5A3Item(2, 35, 606.7, 487, 262, 0.1863, false));
            List.Add(new table5A3Item(2, 40, 650, 505, 262, 0.2003, false));
            List.Add(new table5A3Item(2, 50, 750, 553, 262, 0.2402, false));
            List.Add(new table5A3Item(2, 75, 1040, 597, 262, 0.28, false));
            List.Add(new table5A3Item(2, 90, 1230, 618, 262, 0.3, false));
            List.Add(new table5A3Item(3, 25, 780, 553, 321, 0.2402, false));
            List.Add(new table5A3Item(3, 35, 910, 596.3, 321, 0.2793, false));
            List.Add(new table5A3Item(3, 40, 975, 618, 321, 0.3, false));
            List.Add(new table5A3Item(3, 50, 1125, 677, 321, 0.36, false));
            List.Add(new table5A3Item(3, 75, 1560, 731, 321, 0.4197, false));
            List.Add(new table5A3Item(3, 90, 1845, 757, 321, 0.4501, false));
            List.Add(new table5A3Item(4, 25, 1040, 638, 371, 0.3197, false));
            List.Add(new table5A3Item(4, 35, 1213.3, 688.7, 371, 0.3725, false));
            List.Add(new table5A3Item(4, 40, 1300, 714, 371, 0.4004, false));
            List.Add(new table5A3Item(4, 50, 1500, 782, 371, 0.4804, false));
            List.Add(new table5A3Item(4, 75, 2080, 845, 371, 0.5609, false));
            List.Add(new table5A3Item(4, 90, 2460, 874, 371, 0.6, false));
            // This is the last group, area 5. The list has no rows with an area above 5 or below
            // 0.1, so no value outside that span has a direct row.
            List.Add(new table5A3Item(5, 25, 1300, 714, 415, 0.4004, false));
            List.Add(new table5A3Item(5, 35, 1516.7, 770, 415, 0.4657, false));
            List.Add(new table5A3Item(5, 40, 1625, 798, 415, 0.5002, false));
            List.Add(new table5A3Item(5, 50, 1875, 874, 415, 0.6, false));
            List.Add(new table5A3Item(5, 75, 2600, 944, 415, 0.7, false));
            List.Add(new table5A3Item(5, 90, 3075, 977, 415, 0.7498, false));
        }

    }
}
