/*
 * Builds five fixed lookup tables of table5A3Item rows, one per class. Each class fills its own
 * list in its constructor and exposes it through a get-only List property. LowlyingRegion5 and the
 * three MildSlopeRegion classes build a depth-by-second-argument grid with the seven-argument
 * constructor and a final flag of false. SteepDischarge builds a single ascending series with the
 * four-argument constructor and a flag of true. No state is shared: each instance creates its own
 * list, so rows added or removed through one object's List never show up in another. Rows go in
 * sorted order, so a row's list position follows the table's order.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    /// <summary>
    /// Table 5.A.3 values for low-lying regions
    /// </summary>
    public class LowlyingRegion5 
    {
        /// <summary>
        /// The property is get-only, so it can be set only by this initializer or inside the
        /// constructor. The constructor body runs after the initializer and assigns a new list, so
        /// every row ends up in the constructor's list. The reference cannot change after
        /// construction, but callers can still add, remove or reorder rows, because the List itself
        /// is handed out.
        /// </summary>
        public List<table5A3Item> List { get; } = new List<table5A3Item>();


        /// <summary>
        /// Appends 60 rows in ten depth groups: 0.1, 0.2, 0.4, 0.6, 0.8, 1.0, 2.0, 3.0, 4.0 and
        /// 5.0. Each group has six rows whose second argument runs 25, 35, 40, 50, 75, 90. Because
        /// of this layout, a row's index is group number times six plus its position in that run.
        /// For example, depth 0.4 with 50 is group 2 and position 3, giving index 2 × 6 + 3 = 15.
        /// </summary>
        public LowlyingRegion5()
        {
            // Assigning a get-only auto-property is allowed here only because this is a
            // constructor. Nothing else appends after the last row below, so Count is 60 once
            // construction ends.
            List = new List<table5A3Item>();

            // Table 5.A.3(I)
            List.Add(new table5A3Item(0.1, 25, 32, 133, 61, 0.0139, false));
            // Within a group, the third and sixth values rise with the second argument, here from
            // 32 to 35 and from 0.0139 to 0.015. The fifth value stays nearly flat: 61 in the
            // first row, then 62 for the rest of this group.
            List.Add(new table5A3Item(0.1, 35, 35, 138, 62, 0.015, false));
            List.Add(new table5A3Item(0.1, 40, 37, 141, 62, 0.0156, false));
            List.Add(new table5A3Item(0.1, 50, 40, 147, 62, 0.017, false));
            List.Add(new table5A3Item(0.1, 75, 50, 160, 62, 0.0201, false));
            List.Add(new table5A3Item(0.1, 90, 58, 168, 62, 0.0222, false));
            // Table 5.A.3(II)
            List.Add(new table5A3Item(0.2, 25, 63, 188, 86, 0.0278, false));
            // Subtable II doubles the depth of subtable I, and the third value at each second
            // argument about doubles too: 32 to 63 at 25, and 35 to 70 at 35.
            List.Add(new table5A3Item(0.2, 35, 70, 196, 87, 0.0302, false));
            List.Add(new table5A3Item(0.2, 40, 73, 200, 87, 0.0314, false));
            List.Add(new table5A3Item(0.2, 50, 80, 208, 87, 0.034, false));
            List.Add(new table5A3Item(0.2, 75, 96, 226, 87, 0.0401, false));
            List.Add(new table5A3Item(0.2, 90, 115, 237, 87, 0.0441, false));
            // Table 5.A.3(III)
            List.Add(new table5A3Item(0.4, 25, 126, 265, 122, 0.0552, false));
            List.Add(new table5A3Item(0.4, 35, 139, 277, 123, 0.0603, false));
            List.Add(new table5A3Item(0.4, 40, 146, 283, 124, 0.0629, false));
            // By the index rule above, this row sits at index 15: three rows into the 0.4 group,
            // which begins at index 12.
            List.Add(new table5A3Item(0.4, 50, 160, 294, 124, 0.0679, false));
            List.Add(new table5A3Item(0.4, 75, 192, 319, 124, 0.0799, false));
            List.Add(new table5A3Item(0.4, 90, 230, 336, 124, 0.0887, false));
            // Table 5.A.3(IV)
            List.Add(new table5A3Item(0.6, 25, 189, 325, 149, 0.083, false));
            List.Add(new table5A3Item(0.6, 35, 209, 339, 150, 0.0903, false));
            List.Add(new table5A3Item(0.6, 40, 219, 346, 151, 0.094, false));
            // The fifth value has settled at 151 for this whole group after the first row. In
            // every group of this table, only the 25 row differs in that column.
            List.Add(new table5A3Item(0.6, 50, 240, 355, 151, 0.0990, false));
            List.Add(new table5A3Item(0.6, 75, 288, 391, 151, 0.1201, false));
            List.Add(new table5A3Item(0.6, 90, 345, 411, 151, 0.1327, false));
            // Table 5.A.3(V)
            List.Add(new table5A3Item(0.8, 25, 252, 375, 172, 0.1105, false));
            List.Add(new table5A3Item(0.8, 35, 279, 392, 174, 0.1205, false));
            List.Add(new table5A3Item(0.8, 40, 292, 400, 175, 0.1257, false));
            List.Add(new table5A3Item(0.8, 50, 320, 416, 175, 0.1359, false));
            List.Add(new table5A3Item(0.8, 75, 384, 451, 175, 0.1598, false));
            List.Add(new table5A3Item(0.8, 90, 460, 475, 175, 0.1772, false));
            // Table 5.A.3(VI)
            List.Add(new table5A3Item(1.0, 25, 315, 419, 192, 0.1379, false));
            List.Add(new table5A3Item(1.0, 35, 348, 438, 194, 0.1505, false));
            List.Add(new table5A3Item(1.0, 40, 365, 447, 195, 0.1569, false));
            List.Add(new table5A3Item(1.0, 50, 400, 465, 195, 0.1698, false));
            List.Add(new table5A3Item(1.0, 75, 500, 507, 195, 0.2019, false));
            // Closes the 1.0 group at index 35. After this, the depth step widens from 0.2 to 1.0,
            // so the next group is 2.0.
            List.Add(new table5A3Item(1.0, 90, 575, 531, 195, 0.2215, false));
            // Table 5.A.3(VII)
            List.Add(new table5A3Item(2.0, 25, 750, 443, 272, 0.1542, false));
            // From 2.0 upward, the fifth value moves into the 270s and beyond. The third value
            // grows faster per group than before: 750 at 2.0 with 25, against 315 at 1.0.
            List.Add(new table5A3Item(2.0, 35, 837, 470, 275, 0.1738, false));
            List.Add(new table5A3Item(2.0, 40, 880, 484, 276, 0.184, false));
            List.Add(new table5A3Item(2.0, 50, 970, 510, 276, 0.2043, false));
            List.Add(new table5A3Item(2.0, 75, 1260, 569, 276, 0.2543, false));
            List.Add(new table5A3Item(2.0, 90, 1460, 604, 276, 0.2866, false));
            // Table 5.A.3(VIII)
            List.Add(new table5A3Item(3.0, 25, 1125, 542, 333, 0.2308, false));
            List.Add(new table5A3Item(3.0, 35, 1255, 576, 337, 0.2606, false));
            List.Add(new table5A3Item(3.0, 40, 1320, 593, 339, 0.2762, false));
            List.Add(new table5A3Item(3.0, 50, 1455, 624, 339, 0.3059, false));
            List.Add(new table5A3Item(3.0, 75, 1890, 697, 339, 0.3816, false));
            // The sixth value at 90 passes 0.4 here (0.429) and keeps rising in the two deeper
            // groups, up to 0.7149 at 5.0.
            List.Add(new table5A3Item(3.0, 90, 2190, 739, 339, 0.429, false));
            // Table 5.A.3(IX)
            List.Add(new table5A3Item(4.0, 25, 1500, 626, 384, 0.3078, false));
            List.Add(new table5A3Item(4.0, 35, 1673, 665, 389, 0.3477, false));
            List.Add(new table5A3Item(4.0, 40, 1760, 685, 391, 0.3686, false));
            List.Add(new table5A3Item(4.0, 50, 1940, 721, 391, 0.4083, false));
            List.Add(new table5A3Item(4.0, 75, 2520, 804, 391, 0.5078, false));
            List.Add(new table5A3Item(4.0, 90, 2920, 854, 391, 0.5729, false));
            // Table 5.A.3(X)
            List.Add(new table5A3Item(5.0, 25, 1875, 700, 430, 0.3849, false));
            // This is the deepest group. No row in this table has a first argument above 5.0, and
            // the list ends at index 59 with the 5.0/90 row.
            List.Add(new table5A3Item(5.0, 35, 2092, 743, 435, 0.434, false));
            List.Add(new table5A3Item(5.0, 40, 2200, 765, 437, 0.4597, false));
            List.Add(new table5A3Item(5.0, 50, 2425, 806, 437, 0.5103, false));
            List.Add(new table5A3Item(5.0, 75, 3150, 899, 437, 0.6348, false));
            List.Add(new table5A3Item(5.0, 90, 3650, 954, 437, 0.7149, false));

        }
    }


    /// <summary>
    /// Holds subtable XI as 22 rows. Each row is keyed by a single leading value from 0.01 to 0.82
    /// and built with the four-argument table5A3Item constructor. This table has no second-argument
    /// grid like the other four classes.
    /// </summary>
    public class SteepDischarge
    {
        /// <summary>
        /// Same get-only pattern as LowlyingRegion5.List: the constructor's new list replaces this
        /// initializer's, and the rows themselves stay mutable through the reference.
        /// </summary>
        public List<table5A3Item> List { get; } = new List<table5A3Item>();


        /// <summary>
        /// Appends rows in strictly increasing order of the leading value, but the spacing varies.
        /// The first step is 0.01 (0.01 to 0.02), then steps of 0.02 run up to 0.12, then steps of
        /// 0.02, 0.04 or 0.06 follow. Some values in between, such as 0.14 or 0.20, get no row of
        /// their own.
        /// </summary>
        public SteepDischarge()
        {
            // A new list per instance means two SteepDischarge objects never share rows. Count is
            // 22 when the constructor returns.
            List = new List<table5A3Item>();

            // Table 5.A.3(XI)
            List.Add(new table5A3Item(0.01, 259, 0.0527, true));
            // Over each 0.02 step the second value rises by 19: 269 here, 288 at 0.04, 307 at
            // 0.06, and so on up to 364 at 0.12.
            List.Add(new table5A3Item(0.02, 269, 0.0568, true));
            List.Add(new table5A3Item(0.04, 288, 0.0652, true));
            List.Add(new table5A3Item(0.06, 307, 0.0740, true));
            List.Add(new table5A3Item(0.08, 326, 0.0835, true));
            List.Add(new table5A3Item(0.10, 345, 0.0935, true));
            List.Add(new table5A3Item(0.12, 364, 0.1041, true));
            // Across this 0.04 step the second value rises 38 (364 to 402), twice the 0.02
            // increment. The third value rises by 0.0228, more than twice the 0.0106 it gained
            // over the 0.02 step before.
            List.Add(new table5A3Item(0.16, 402, 0.1269, true));
            List.Add(new table5A3Item(0.22, 459, 0.1655, true));
            List.Add(new table5A3Item(0.24, 478, 0.1795, true));
            List.Add(new table5A3Item(0.28, 516, 0.2091, true));
            List.Add(new table5A3Item(0.32, 554, 0.2411, true));
            List.Add(new table5A3Item(0.36, 592, 0.2753, true));
            // After a 0.06 step the second value grows by 57 (592 to 649), three times the 0.02
            // increment. The linear pattern in that column holds, give or take one, to the last
            // row.
            List.Add(new table5A3Item(0.42, 649, 0.3309, true));
            List.Add(new table5A3Item(0.48, 707, 0.3926, true));
            List.Add(new table5A3Item(0.52, 745, 0.4360, true));
            List.Add(new table5A3Item(0.56, 783, 0.4816, true));
            List.Add(new table5A3Item(0.62, 840, 0.5542, true));
            List.Add(new table5A3Item(0.66, 878, 0.6055, true));
            List.Add(new table5A3Item(0.72, 935, 0.6867, true));
            List.Add(new table5A3Item(0.78, 992, 0.7730, true));
            // Last row, at index 21. The true flag appears on every row of this table and on no
            // row of the other four.
            List.Add(new table5A3Item(0.82, 1030, 0.8333, true));
        }
    }


    /// <summary>
    /// A second 60-row grid with the same depth groups, second-argument run and argument order as
    /// LowlyingRegion5. The same index rule applies; only the numbers differ.
    /// </summary>
    public class MildSlopeRegion1
    {
        /// <summary>
        /// Same get-only, per-instance list as in the other classes; the constructor's assignment
        /// replaces this one.
        /// </summary>
        public List<table5A3Item> List { get; } = new List<table5A3Item>();

        /// <summary>
        /// Unlike the low-lying table, the fifth value here changes inside a group at 75: 69 to 70
        /// at 0.1, and 217 to 220 at 1.0. So it is not one fixed value per depth.
        /// </summary>
        public MildSlopeRegion1()
        {
            // Fresh list for this instance; 60 rows follow, and Count is 60 after construction.
            List = new List<table5A3Item>();

            // Table 5.A.3: mild bed slopes, region 1

            // d = 0.1 m
            List.Add(new table5A3Item(0.1, 25, 31, 143, 69, 0.0161, false));
            // The third value grows more slowly with the second argument than in MildSlopeRegion2:
            // 31 to 51 across this group, against 26 to 68 there.
            List.Add(new table5A3Item(0.1, 35, 33, 148, 69, 0.0173, false));
            List.Add(new table5A3Item(0.1, 40, 34, 151, 69, 0.0179, false));
            List.Add(new table5A3Item(0.1, 50, 37, 160, 69, 0.0201, false));
            List.Add(new table5A3Item(0.1, 75, 45, 171, 70, 0.0230, false));
            List.Add(new table5A3Item(0.1, 90, 51, 178, 70, 0.0249, false));

            // d = 0.2 m
            List.Add(new table5A3Item(0.2, 25, 61, 202, 97, 0.0321, false));
            List.Add(new table5A3Item(0.2, 35, 66, 210, 97, 0.0346, false));
            List.Add(new table5A3Item(0.2, 40, 68, 214, 97, 0.0360, false));
            // The sixth value at 50 (0.0401) is the same as LowlyingRegion5 at 0.2 with 75. Equal
            // sixth values can appear in different tables and rows, so that column alone does not
            // identify a row.
            List.Add(new table5A3Item(0.2, 50, 74, 226, 97, 0.0401, false));
            List.Add(new table5A3Item(0.2, 75, 90, 242, 98, 0.0460, false));
            List.Add(new table5A3Item(0.2, 90, 101, 252, 98, 0.0499, false));

            // d = 0.4 m
            List.Add(new table5A3Item(0.4, 25, 122, 286, 137, 0.0643, false));
            List.Add(new table5A3Item(0.4, 35, 131, 297, 137, 0.0694, false));
            List.Add(new table5A3Item(0.4, 40, 136, 303, 137, 0.0721, false));
            List.Add(new table5A3Item(0.4, 50, 148, 319, 137, 0.0799, false));
            // The fifth value steps from 137 to 139 at this row and holds there for 90, the same
            // split at 75 seen in every group of this table.
            List.Add(new table5A3Item(0.4, 75, 180, 342, 139, 0.0919, false));
            List.Add(new table5A3Item(0.4, 90, 202, 357, 139, 0.1001, false));

            // d = 0.6 m
            List.Add(new table5A3Item(0.6, 25, 183, 350, 168, 0.0962, false));
            List.Add(new table5A3Item(0.6, 35, 197, 364, 168, 0.1041, false));
            List.Add(new table5A3Item(0.6, 40, 204, 371, 168, 0.1081, false));
            List.Add(new table5A3Item(0.6, 50, 222, 391, 168, 0.1201, false));
            List.Add(new table5A3Item(0.6, 75, 270, 419, 170, 0.1379, false));
            List.Add(new table5A3Item(0.6, 90, 303, 437, 170, 0.1500, false));

            // d = 0.8 m
            List.Add(new table5A3Item(0.8, 25, 244, 404, 194, 0.1282, false));
            List.Add(new table5A3Item(0.8, 35, 263, 420, 194, 0.1386, false));
            List.Add(new table5A3Item(0.8, 40, 272, 428, 194, 0.1439, false));
            List.Add(new table5A3Item(0.8, 50, 296, 451, 194, 0.1598, false));
            List.Add(new table5A3Item(0.8, 75, 360, 484, 197, 0.1840, false));
            List.Add(new table5A3Item(0.8, 90, 404, 505, 197, 0.2003, false));

            // d = 1.0 m
            List.Add(new table5A3Item(1.0, 25, 305, 451, 217, 0.1598, false));
            List.Add(new table5A3Item(1.0, 35, 328, 470, 217, 0.1733, false));
            List.Add(new table5A3Item(1.0, 40, 340, 479, 217, 0.1802, false));
            List.Add(new table5A3Item(1.0, 50, 370, 505, 217, 0.2003, false));
            List.Add(new table5A3Item(1.0, 75, 450, 541, 220, 0.2299, false));
            List.Add(new table5A3Item(1.0, 90, 505, 564, 220, 0.2499, false));

            // d = 2.0 m
            List.Add(new table5A3Item(2.0, 25, 740, 451, 307, 0.1598, false));
            // The fourth value at 25 in the 2.0 group (451) equals the 1.0 value at 25. The sixth
            // values match too (0.1598), so these columns do not always rise from one depth group
            // to the next.
            List.Add(new table5A3Item(2.0, 35, 807, 487, 307, 0.1863, false));
            List.Add(new table5A3Item(2.0, 40, 840, 505, 307, 0.2003, false));
            List.Add(new table5A3Item(2.0, 50, 910, 529, 307, 0.2198, false));
            List.Add(new table5A3Item(2.0, 75, 1140, 597, 311, 0.2800, false));
            List.Add(new table5A3Item(2.0, 90, 1300, 618, 311, 0.3000, false));

            // d = 3.0 m
            List.Add(new table5A3Item(3.0, 25, 1110, 553, 376, 0.2402, false));
            List.Add(new table5A3Item(3.0, 35, 1210, 596, 376, 0.2793, false));
            List.Add(new table5A3Item(3.0, 40, 1260, 618, 376, 0.3000, false));
            List.Add(new table5A3Item(3.0, 50, 1365, 648, 376, 0.3298, false));
            List.Add(new table5A3Item(3.0, 75, 1710, 731, 381, 0.4197, false));
            List.Add(new table5A3Item(3.0, 90, 1950, 757, 381, 0.4501, false));

            // d = 4.0 m
            List.Add(new table5A3Item(4.0, 25, 1480, 638, 434, 0.3197, false));
            // Only the 35 row in each group from 2.0 upward breaks the round steps of the third
            // value: 807, 1210, 1613, 2017, against 740/840, 1110/1260, 1480/1680, 1850/2100
            // around them.
            List.Add(new table5A3Item(4.0, 35, 1613, 689, 434, 0.3725, false));
            List.Add(new table5A3Item(4.0, 40, 1680, 714, 434, 0.4004, false));
            List.Add(new table5A3Item(4.0, 50, 1820, 749, 434, 0.4407, false));
            List.Add(new table5A3Item(4.0, 75, 2280, 845, 440, 0.5609, false));
            List.Add(new table5A3Item(4.0, 90, 2600, 874, 440, 0.6000, false));

            // d = 5.0 m
            List.Add(new table5A3Item(5.0, 25, 1850, 714, 485, 0.4004, false));
            List.Add(new table5A3Item(5.0, 35, 2017, 770, 485, 0.4657, false));
            List.Add(new table5A3Item(5.0, 40, 2100, 798, 485, 0.5002, false));
            List.Add(new table5A3Item(5.0, 50, 2275, 837, 485, 0.5503, false));
            List.Add(new table5A3Item(5.0, 75, 2850, 944, 492, 0.7000, false));
            // Last row of this grid, at index 59.
            List.Add(new table5A3Item(5.0, 90, 3250, 977, 492, 0.7498, false));

        }

    }


    /// <summary>
    /// A third 60-row grid in the same layout. Its groups are labelled only by depth, and each
    /// group's rows are keyed by the same six second arguments.
    /// </summary>
    public class MildSlopeRegion2
    {
        /// <summary>
        /// Same get-only, per-instance list pattern as the other four properties.
        /// </summary>
        public List<table5A3Item> List { get; } = new List<table5A3Item>();

        /// <summary>
        /// As in MildSlopeRegion1, the fifth value shifts at 75 within each group. The jump grows
        /// with depth: 61 to 62 at 0.1, 247 to 276 at 2.0, and 391 to 437 at 5.0.
        /// </summary>
        public MildSlopeRegion2()
        {
            // New list for this instance; the 60 rows below fill it in ascending order of depth,
            // then second argument.
            List = new List<table5A3Item>();

            // Depth = 0.1 m
            List.Add(new table5A3Item(0.1, 25, 26, 134, 61, 0.0141, false));
            List.Add(new table5A3Item(0.1, 35, 31, 140, 61, 0.0154, false));
            List.Add(new table5A3Item(0.1, 40, 33, 143, 61, 0.0161, false));
            List.Add(new table5A3Item(0.1, 50, 38, 147, 61, 0.0170, false));
            List.Add(new table5A3Item(0.1, 75, 55, 164, 62, 0.0211, false));
            List.Add(new table5A3Item(0.1, 90, 68, 171, 62, 0.0230, false));

            // Depth = 0.2 m
            List.Add(new table5A3Item(0.2, 25, 52, 189, 86, 0.0281, false));
            List.Add(new table5A3Item(0.2, 35, 61, 198, 86, 0.0307, false));
            List.Add(new table5A3Item(0.2, 40, 65, 202, 86, 0.0321, false));
            List.Add(new table5A3Item(0.2, 50, 75, 208, 86, 0.0340, false));
            // Here the third value rises from 75 to 109 between 50 and 75, a larger step than the
            // 61 to 65 between 35 and 40. The gaps between second arguments are unequal, so each
            // step spans a different width.
            List.Add(new table5A3Item(0.2, 75, 109, 231, 87, 0.0419, false));
            List.Add(new table5A3Item(0.2, 90, 136, 242, 87, 0.0460, false));

            // Depth = 0.4 m
            List.Add(new table5A3Item(0.4, 25, 104, 267, 122, 0.0560, false));
            List.Add(new table5A3Item(0.4, 35, 121, 280, 122, 0.0614, false));
            List.Add(new table5A3Item(0.4, 40, 130, 286, 122, 0.0643, false));
            List.Add(new table5A3Item(0.4, 50, 150, 294, 122, 0.0679, false));
            List.Add(new table5A3Item(0.4, 75, 218, 327, 124, 0.0840, false));
            List.Add(new table5A3Item(0.4, 90, 272, 342, 124, 0.0919, false));

            // Depth = 0.6 m
            List.Add(new table5A3Item(0.6, 25, 156, 327, 149, 0.0840, false));
            List.Add(new table5A3Item(0.6, 35, 182, 342, 149, 0.0921, false));
            List.Add(new table5A3Item(0.6, 40, 195, 350, 149, 0.0962, false));
            List.Add(new table5A3Item(0.6, 50, 225, 360, 149, 0.1018, false));
            List.Add(new table5A3Item(0.6, 75, 327, 401, 151, 0.1263, false));
            // The sixth value at 0.6 and 90 (0.1379) repeats LowlyingRegion5 at 1.0 with 25,
            // another case where that column is shared across rows.
            List.Add(new table5A3Item(0.6, 90, 408, 419, 151, 0.1379, false));

            // Depth = 0.8 m
            List.Add(new table5A3Item(0.8, 25, 208, 378, 172, 0.1122, false));
            List.Add(new table5A3Item(0.8, 35, 243, 395, 172, 0.1228, false));
            List.Add(new table5A3Item(0.8, 40, 260, 404, 172, 0.1282, false));
            List.Add(new table5A3Item(0.8, 50, 300, 416, 172, 0.1359, false));
            List.Add(new table5A3Item(0.8, 75, 436, 463, 175, 0.1684, false));
            List.Add(new table5A3Item(0.8, 90, 544, 484, 175, 0.1840, false));

            // Depth = 1.0 m
            List.Add(new table5A3Item(1.0, 25, 260, 422, 192, 0.1399, false));
            List.Add(new table5A3Item(1.0, 35, 303, 441, 192, 0.1530, false));
            List.Add(new table5A3Item(1.0, 40, 325, 451, 192, 0.1598, false));
            List.Add(new table5A3Item(1.0, 50, 375, 465, 192, 0.1698, false));
            List.Add(new table5A3Item(1.0, 75, 545, 517, 195, 0.2100, false));
            List.Add(new table5A3Item(1.0, 90, 680, 541, 195, 0.2299, false));

            // Depth = 2.0 m
            List.Add(new table5A3Item(2.0, 25, 680, 479, 247, 0.1802, false));
            List.Add(new table5A3Item(2.0, 35, 827, 512, 247, 0.2062, false));
            List.Add(new table5A3Item(2.0, 40, 900, 529, 247, 0.2198, false));
            List.Add(new table5A3Item(2.0, 50, 750, 553, 247, 0.2402, false));
            // The fifth value jumps from 247 to 276 in this row and stays there for 90; 276 is
            // also the value LowlyingRegion5 uses for most of its 2.0 group.
            List.Add(new table5A3Item(2.0, 75, 1710, 618, 276, 0.3000, false));
            List.Add(new table5A3Item(2.0, 90, 2130, 638, 276, 0.3197, false));

            // Depth = 3.0 m
            List.Add(new table5A3Item(3.0, 25, 1020, 586, 303, 0.2697, false));
            List.Add(new table5A3Item(3.0, 35, 1240, 627, 303, 0.3091, false));
            List.Add(new table5A3Item(3.0, 40, 1350, 648, 303, 0.3298, false));
            List.Add(new table5A3Item(3.0, 50, 1125, 677, 303, 0.3600, false));
            List.Add(new table5A3Item(3.0, 75, 2565, 757, 339, 0.4501, false));
            List.Add(new table5A3Item(3.0, 90, 3195, 782, 339, 0.4804, false));

            // Depth = 4.0 m
            List.Add(new table5A3Item(4.0, 25, 1360, 677, 350, 0.3600, false));
            List.Add(new table5A3Item(4.0, 35, 1653, 725, 350, 0.4129, false));
            List.Add(new table5A3Item(4.0, 40, 1800, 749, 350, 0.4407, false));
            List.Add(new table5A3Item(4.0, 50, 1500, 782, 350, 0.4804, false));
            List.Add(new table5A3Item(4.0, 75, 3420, 874, 391, 0.6000, false));
            List.Add(new table5A3Item(4.0, 90, 4260, 903, 391, 0.6405, false));

            // Depth = 5.0 m
            List.Add(new table5A3Item(5.0, 25, 1700, 757, 391, 0.4501, false));
            List.Add(new table5A3Item(5.0, 35, 2067, 810, 391, 0.5158, false));
            List.Add(new table5A3Item(5.0, 40, 2250, 837, 391, 0.5503, false));
            List.Add(new table5A3Item(5.0, 50, 1875, 874, 391, 0.6000, false));
            List.Add(new table5A3Item(5.0, 75, 4275, 977, 437, 0.7498, false));
            // Final row of this grid, at index 59; its fourth value, 1010, is the largest fourth
            // value in any of the four grids.
            List.Add(new table5A3Item(5.0, 90, 5325, 1010, 437, 0.8013, false));
        }
    }


    /// <summary>
    /// A fourth 60-row grid in the same layout. Here the fifth value stays fixed through 75 and
    /// changes only at 90, for example 65 to 66 at 0.1 and 290 to 294 at 2.0.
    /// </summary>
    public class MildSlopeRegion3
    {
        /// <summary>
        /// Get-only like the others; each MildSlopeRegion3 instance ends up with its own list from
        /// the constructor.
        /// </summary>
        public List<table5A3Item> List { get; } = new List<table5A3Item>();

        /// <summary>
        /// Fills the list group by group, depth 0.1 first and 5.0 last. As in the other grids, the
        /// second argument rises inside each group, so the index rule of group times six plus
        /// position holds.
        /// </summary>
        public MildSlopeRegion3()
        {
            // Assigned in the constructor so this instance's rows never mix with another's; Count
            // is 60 when construction ends.
            List = new List<table5A3Item>();

            // Depth = 0.1 m
            List.Add(new table5A3Item(0.1, 25, 30, 138, 65, 0.0150, false));
            List.Add(new table5A3Item(0.1, 35, 32, 147, 65, 0.0169, false));
            List.Add(new table5A3Item(0.1, 40, 33, 151, 65, 0.0179, false));
            List.Add(new table5A3Item(0.1, 50, 36, 156, 65, 0.0191, false));
            List.Add(new table5A3Item(0.1, 75, 46, 167, 65, 0.0219, false));
            // The one row per group where the fifth value moves: 65 becomes 66 at 90.
            List.Add(new table5A3Item(0.1, 90, 53, 175, 66, 0.0241, false));

            // Depth = 0.2 m
            List.Add(new table5A3Item(0.2, 25, 60, 195, 92, 0.0299, false));
            List.Add(new table5A3Item(0.2, 35, 64, 208, 92, 0.0339, false));
            List.Add(new table5A3Item(0.2, 40, 66, 214, 92, 0.0360, false));
            List.Add(new table5A3Item(0.2, 50, 72, 220, 92, 0.0380, false));
            List.Add(new table5A3Item(0.2, 75, 91, 237, 92, 0.0441, false));
            List.Add(new table5A3Item(0.2, 90, 105, 247, 93, 0.0479, false));

            // Depth = 0.4 m
            List.Add(new table5A3Item(0.4, 25, 120, 276, 130, 0.0598, false));
            List.Add(new table5A3Item(0.4, 35, 128, 294, 130, 0.0679, false));
            List.Add(new table5A3Item(0.4, 40, 132, 303, 130, 0.0721, false));
            List.Add(new table5A3Item(0.4, 50, 144, 311, 130, 0.0760, false));
            List.Add(new table5A3Item(0.4, 75, 182, 335, 130, 0.0882, false));
            List.Add(new table5A3Item(0.4, 90, 210, 350, 132, 0.0962, false));

            // Depth = 0.6 m
            List.Add(new table5A3Item(0.6, 25, 180, 339, 159, 0.0903, false));
            List.Add(new table5A3Item(0.6, 35, 192, 360, 159, 0.1020, false));
            List.Add(new table5A3Item(0.6, 40, 198, 371, 159, 0.1081, false));
            List.Add(new table5A3Item(0.6, 50, 216, 381, 159, 0.1140, false));
            List.Add(new table5A3Item(0.6, 75, 273, 410, 159, 0.1320, false));
            List.Add(new table5A3Item(0.6, 90, 315, 428, 161, 0.1439, false));

            // Depth = 0.8 m
            List.Add(new table5A3Item(0.8, 25, 240, 391, 183, 0.1201, false));
            List.Add(new table5A3Item(0.8, 35, 256, 416, 183, 0.1357, false));
            List.Add(new table5A3Item(0.8, 40, 264, 428, 183, 0.1439, false));
            List.Add(new table5A3Item(0.8, 50, 288, 440, 183, 0.1521, false));
            List.Add(new table5A3Item(0.8, 75, 364, 474, 183, 0.1765, false));
            List.Add(new table5A3Item(0.8, 90, 420, 495, 186, 0.1925, false));

            // Depth = 1.0 m
            List.Add(new table5A3Item(1.0, 25, 300, 437, 205, 0.1500, false));
            List.Add(new table5A3Item(1.0, 35, 320, 465, 205, 0.1698, false));
            List.Add(new table5A3Item(1.0, 40, 330, 479, 205, 0.1802, false));
            List.Add(new table5A3Item(1.0, 50, 360, 492, 205, 0.1901, false));
            List.Add(new table5A3Item(1.0, 75, 455, 529, 205, 0.2198, false));
            List.Add(new table5A3Item(1.0, 90, 525, 553, 208, 0.2402, false));

            // Depth = 2.0 m
            List.Add(new table5A3Item(2.0, 25, 710, 451, 290, 0.1598, false));
            // From 2.0 to 5.0, the fourth and sixth values in this table match MildSlopeRegion1
            // row for row, from 451 and 0.1598 at 2.0/25 to 977 and 0.7498 at 5.0/90. The third
            // and fifth values still differ.
            List.Add(new table5A3Item(2.0, 35, 783, 487, 290, 0.1863, false));
            List.Add(new table5A3Item(2.0, 40, 820, 505, 290, 0.2003, false));
            List.Add(new table5A3Item(2.0, 50, 910, 529, 290, 0.2198, false));
            List.Add(new table5A3Item(2.0, 75, 1180, 597, 290, 0.2800, false));
            List.Add(new table5A3Item(2.0, 90, 1370, 618, 294, 0.3000, false));

            // Depth = 3.0 m
            List.Add(new table5A3Item(3.0, 25, 1065, 553, 355, 0.2402, false));
            List.Add(new table5A3Item(3.0, 35, 1175, 596, 355, 0.2793, false));
            List.Add(new table5A3Item(3.0, 40, 1230, 618, 355, 0.3000, false));
            List.Add(new table5A3Item(3.0, 50, 1365, 648, 355, 0.3298, false));
            List.Add(new table5A3Item(3.0, 75, 1770, 731, 355, 0.4197, false));
            List.Add(new table5A3Item(3.0, 90, 2055, 757, 360, 0.4501, false));

            // Depth = 4.0 m
            List.Add(new table5A3Item(4.0, 25, 1420, 638, 410, 0.3197, false));
            List.Add(new table5A3Item(4.0, 35, 1567, 689, 410, 0.3725, false));
            List.Add(new table5A3Item(4.0, 40, 1640, 714, 410, 0.4004, false));
            List.Add(new table5A3Item(4.0, 50, 1820, 749, 410, 0.4407, false));
            List.Add(new table5A3Item(4.0, 75, 2360, 845, 410, 0.5609, false));
            List.Add(new table5A3Item(4.0, 90, 2740, 874, 416, 0.6000, false));

            // Depth = 5.0 m
            List.Add(new table5A3Item(5.0, 25, 1775, 714, 458, 0.4004, false));
            List.Add(new table5A3Item(5.0, 35, 1958, 770, 458, 0.4657, false));
            List.Add(new table5A3Item(5.0, 40, 2050, 798, 458, 0.5002, false));
            List.Add(new table5A3Item(5.0, 50, 2275, 837, 458, 0.5503, false));
            List.Add(new table5A3Item(5.0, 75, 2950, 944, 458, 0.7000, false));
            // Last row of the last table, at index 59.
            List.Add(new table5A3Item(5.0, 90, 3425, 977, 465, 0.7498, false));

        }
    }
}
