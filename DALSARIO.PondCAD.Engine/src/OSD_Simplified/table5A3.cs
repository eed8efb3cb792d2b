/*
 * Defines three lookup tables, each a class whose constructor fills its List with 60 table5A3Item
 * rows. All three use the same grid and order: the first argument steps through 0.1, 0.2, 0.4,
 * 0.6, 0.8, 1, 2, 3, 4 and 5, and within each of those the second argument steps through 25, 35,
 * 40, 50, 75 and 90. The row at index 6 × i + j therefore pairs the i-th first value with the j-th
 * second value. Only the other numbers differ between the classes, and the last argument is false
 * in every row.
 */
using System.Collections.Generic;


namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
	/// <summary>
	/// A data-only table: the constructor adds the rows, and nothing else in the class reads or
	/// changes them.
	/// </summary>
	public class LowlyingRegion1
	{
		/// <summary>
		/// The get-only property keeps the reference fixed, but the List itself is mutable. A
		/// caller that edits it changes only this instance's rows, and every new LowlyingRegion1 is
		/// rebuilt by its constructor.
		/// </summary>
		public List<table5A3Item> List { get; } = new List<table5A3Item>();

		public LowlyingRegion1()
		{
			// A get-only auto-property may be assigned in the constructor. This assignment
			// discards the initializer's list, so filling starts from empty.
			List = new List<table5A3Item>();
			// In this table, the fifth argument is constant within each block of six rows that
			// share a first argument: 62 for 0.1, 87 for 0.2, and so on up to 437 for 5.
			List.Add(new table5A3Item(0.1, 25, 32, 129, 62, 0.0131, false));
			List.Add(new table5A3Item(0.1, 35, 35, 135, 62, 0.0143, false));
			List.Add(new table5A3Item(0.1, 40, 36, 138, 62, 0.0150, false));
			List.Add(new table5A3Item(0.1, 50, 39, 147, 62, 0.0170, false));
			List.Add(new table5A3Item(0.1, 75, 48, 160, 62, 0.0201, false));
			List.Add(new table5A3Item(0.1, 90, 54, 167, 62, 0.0219, false));
			List.Add(new table5A3Item(0.2, 25, 64, 182, 87, 0.0260, false));
			List.Add(new table5A3Item(0.2, 35, 70, 191, 87, 0.0286, false));
			List.Add(new table5A3Item(0.2, 40, 73, 195, 87, 0.0299, false));
			List.Add(new table5A3Item(0.2, 50, 79, 208, 87, 0.0340, false));
			List.Add(new table5A3Item(0.2, 75, 96, 226, 87, 0.0401, false));
			List.Add(new table5A3Item(0.2, 90, 108, 237, 87, 0.0441, false));
			List.Add(new table5A3Item(0.4, 25, 129, 257, 124, 0.0519, false));
			List.Add(new table5A3Item(0.4, 35, 140, 270, 124, 0.0571, false));
			List.Add(new table5A3Item(0.4, 40, 145, 276, 124, 0.0598, false));
			// Worked index: 15 = 6 × 2 + 3, so this row pairs the third first value (0.4) with the
			// fourth second value (50).
			List.Add(new table5A3Item(0.4, 50, 158, 294, 124, 0.0679, false));
			List.Add(new table5A3Item(0.4, 75, 192, 319, 124, 0.0799, false));
			List.Add(new table5A3Item(0.4, 90, 216, 335, 124, 0.0882, false));
			List.Add(new table5A3Item(0.6, 25, 193, 315, 151, 0.0799, false));
			List.Add(new table5A3Item(0.6, 35, 210, 331, 151, 0.0861, false));
			List.Add(new table5A3Item(0.6, 40, 218, 339, 151, 0.0903, false));
			List.Add(new table5A3Item(0.6, 50, 236, 350, 151, 0.0962, false));
			List.Add(new table5A3Item(0.6, 75, 288, 391, 151, 0.1201, false));
			List.Add(new table5A3Item(0.6, 90, 324, 410, 151, 0.1320, false));
			List.Add(new table5A3Item(0.8, 25, 258, 364, 175, 0.1041, false));
			List.Add(new table5A3Item(0.8, 35, 279, 382, 175, 0.1146, false));
			List.Add(new table5A3Item(0.8, 40, 290, 391, 175, 0.1201, false));
			List.Add(new table5A3Item(0.8, 50, 315, 416, 175, 0.1359, false));
			List.Add(new table5A3Item(0.8, 75, 384, 451, 175, 0.1598, false));
			List.Add(new table5A3Item(0.8, 90, 432, 474, 175, 0.1765, false));
			List.Add(new table5A3Item(1, 25, 322, 407, 195, 0.1301, false));
			List.Add(new table5A3Item(1, 35, 349, 427, 195, 0.1432, false));
			List.Add(new table5A3Item(1, 40, 363, 437, 195, 0.1500, false));
			List.Add(new table5A3Item(1, 50, 394, 465, 195, 0.1698, false));
			List.Add(new table5A3Item(1, 75, 480, 500, 195, 0.1963, false));
			List.Add(new table5A3Item(1, 90, 540, 529, 195, 0.2198, false));
			// From first argument 2 on, the third argument grows roughly in proportion to the
			// first. Here it is 770, then 1155 = 770 × 1.5 at 3, 1540 = 770 × 2 at 4 and 1925 =
			// 770 × 2.5 at 5. Other columns match only to within one unit, e.g. 837 at 2 but 1673
			// at 4.
			List.Add(new table5A3Item(2, 25, 770, 422, 276, 0.1399, false));
			List.Add(new table5A3Item(2, 35, 837, 460, 276, 0.1662, false));
			List.Add(new table5A3Item(2, 40, 870, 479, 276, 0.1802, false));
			List.Add(new table5A3Item(2, 50, 950, 505, 276, 0.2003, false));
			List.Add(new table5A3Item(2, 75, 1190, 553, 276, 0.2402, false));
			List.Add(new table5A3Item(2, 90, 1360, 576, 276, 0.2606, false));
			List.Add(new table5A3Item(3, 25, 1155, 517, 339, 0.2100, false));
			List.Add(new table5A3Item(3, 35, 1255, 563, 339, 0.2490, false));
			List.Add(new table5A3Item(3, 40, 1305, 586, 339, 0.2697, false));
			List.Add(new table5A3Item(3, 50, 1425, 618, 339, 0.3000, false));
			List.Add(new table5A3Item(3, 75, 1785, 677, 339, 0.3600, false));
			List.Add(new table5A3Item(3, 90, 2040, 705, 339, 0.3904, false));
			List.Add(new table5A3Item(4, 25, 1540, 597, 391, 0.2800, false));
			List.Add(new table5A3Item(4, 35, 1673, 650, 391, 0.3322, false));
			List.Add(new table5A3Item(4, 40, 1740, 677, 391, 0.3600, false));
			List.Add(new table5A3Item(4, 50, 1900, 714, 391, 0.4004, false));
			List.Add(new table5A3Item(4, 75, 2380, 782, 391, 0.4804, false));
			List.Add(new table5A3Item(4, 90, 2720, 814, 391, 0.5205, false));
			List.Add(new table5A3Item(5, 25, 1925, 668, 437, 0.3505, false));
			List.Add(new table5A3Item(5, 35, 2092, 727, 437, 0.4155, false));
			List.Add(new table5A3Item(5, 40, 2175, 757, 437, 0.4501, false));
			List.Add(new table5A3Item(5, 50, 2375, 798, 437, 0.5002, false));
			List.Add(new table5A3Item(5, 75, 2975, 874, 437, 0.6000, false));
			// Final row, index 59; no row has a first argument above 5 or a second argument above
			// 90.
			List.Add(new table5A3Item(5, 90, 3400, 910, 437, 0.6505, false));
		}
	}




	/// <summary>
	/// Same grid and order as LowlyingRegion1, with different values; its List is built the same
	/// way by the constructor.
	/// </summary>
	public class LowlyingRegion2
	{
		/// <summary>
		/// Each constructor call creates a new list, so edits to one instance's rows do not reach
		/// another instance.
		/// </summary>
		public List<table5A3Item> List { get; } = new List<table5A3Item>();

		public LowlyingRegion2()
		{
			// Starts from an empty list, so the 60 adds below are the only rows.
			List = new List<table5A3Item>();
			// In this table, the fifth argument takes one value for second arguments 25, 35 and
			// 40, and a slightly higher one for 50, 75 and 90. In the 0.1 block, for example, it
			// is 55 and then 56.
			List.Add(new table5A3Item(0.1, 25, 28, 129, 55, 0.0131, false));
			List.Add(new table5A3Item(0.1, 35, 33, 132, 55, 0.0138, false));
			List.Add(new table5A3Item(0.1, 40, 35, 134, 55, 0.0141, false));
			List.Add(new table5A3Item(0.1, 50, 41, 143, 56, 0.0161, false));
			List.Add(new table5A3Item(0.1, 75, 61, 156, 56, 0.0191, false));
			List.Add(new table5A3Item(0.1, 90, 77, 164, 56, 0.0211, false));
			List.Add(new table5A3Item(0.2, 25, 55, 182, 78, 0.0260, false));
			List.Add(new table5A3Item(0.2, 35, 65, 187, 78, 0.0274, false));
			List.Add(new table5A3Item(0.2, 40, 70, 189, 78, 0.0281, false));
			List.Add(new table5A3Item(0.2, 50, 82, 202, 80, 0.0321, false));
			List.Add(new table5A3Item(0.2, 75, 96, 226, 80, 0.0401, false));
			List.Add(new table5A3Item(0.2, 90, 154, 231, 80, 0.0419, false));
			List.Add(new table5A3Item(0.4, 25, 110, 257, 111, 0.0519, false));
			List.Add(new table5A3Item(0.4, 35, 130, 264, 111, 0.0546, false));
			List.Add(new table5A3Item(0.4, 40, 140, 267, 111, 0.0560, false));
			List.Add(new table5A3Item(0.4, 50, 164, 286, 113, 0.0643, false));
			List.Add(new table5A3Item(0.4, 75, 192, 319, 113, 0.0799, false));
			List.Add(new table5A3Item(0.4, 90, 308, 327, 113, 0.0840, false));
			List.Add(new table5A3Item(0.6, 25, 165, 315, 135, 0.0779, false));
			List.Add(new table5A3Item(0.6, 35, 195, 323, 135, 0.0820, false));
			List.Add(new table5A3Item(0.6, 40, 210, 327, 135, 0.0840, false));
			List.Add(new table5A3Item(0.6, 50, 246, 350, 138, 0.0962, false));
			List.Add(new table5A3Item(0.6, 75, 288, 391, 138, 0.1201, false));
			List.Add(new table5A3Item(0.6, 90, 462, 401, 138, 0.1263, false));
			List.Add(new table5A3Item(0.8, 25, 220, 364, 156, 0.1041, false));
			List.Add(new table5A3Item(0.8, 35, 260, 373, 156, 0.1095, false));
			List.Add(new table5A3Item(0.8, 40, 280, 378, 156, 0.1122, false));
			List.Add(new table5A3Item(0.8, 50, 328, 404, 160, 0.1282, false));
			List.Add(new table5A3Item(0.8, 75, 384, 451, 160, 0.1598, false));
			List.Add(new table5A3Item(0.8, 90, 616, 463, 160, 0.1684, false));
			List.Add(new table5A3Item(1, 25, 275, 407, 175, 0.1301, false));
			List.Add(new table5A3Item(1, 35, 325, 417, 175, 0.1366, false));
			List.Add(new table5A3Item(1, 40, 350, 422, 175, 0.1399, false));
			List.Add(new table5A3Item(1, 50, 410, 451, 178, 0.1598, false));
			List.Add(new table5A3Item(1, 75, 610, 451, 178, 0.1598, false));
			List.Add(new table5A3Item(1, 90, 770, 517, 178, 0.2100, false));
			// For first arguments 2 to 5, the third argument is the value at 2 scaled by first/2.
			// It is exact in the 25 column (730, 1095, 1460, 1825) and within one unit in the 35
			// column (897 gives 1345, 1793, 2242).
			List.Add(new table5A3Item(2, 25, 730, 451, 247, 0.1598, false));
			List.Add(new table5A3Item(2, 35, 897, 487, 247, 0.1863, false));
			List.Add(new table5A3Item(2, 40, 980, 505, 247, 0.2003, false));
			List.Add(new table5A3Item(2, 50, 1190, 529, 252, 0.2198, false));
			List.Add(new table5A3Item(2, 75, 1870, 576, 252, 0.2606, false));
			List.Add(new table5A3Item(2, 90, 2290, 618, 252, 0.3000, false));
			List.Add(new table5A3Item(3, 25, 1095, 553, 303, 0.2402, false));
			List.Add(new table5A3Item(3, 35, 1345, 596, 303, 0.2793, false));
			List.Add(new table5A3Item(3, 40, 1470, 618, 303, 0.3000, false));
			List.Add(new table5A3Item(3, 50, 1785, 648, 309, 0.3298, false));
			List.Add(new table5A3Item(3, 75, 2805, 705, 309, 0.3904, false));
			List.Add(new table5A3Item(3, 90, 3435, 757, 309, 0.4501, false));
			List.Add(new table5A3Item(4, 25, 1460, 638, 350, 0.3197, false));
			List.Add(new table5A3Item(4, 35, 1793, 689, 350, 0.3725, false));
			List.Add(new table5A3Item(4, 40, 1960, 714, 350, 0.4004, false));
			List.Add(new table5A3Item(4, 50, 2380, 749, 357, 0.4407, false));
			List.Add(new table5A3Item(4, 75, 3740, 814, 357, 0.5205, false));
			List.Add(new table5A3Item(4, 90, 4580, 874, 357, 0.6000, false));
			List.Add(new table5A3Item(5, 25, 1825, 714, 391, 0.4004, false));
			List.Add(new table5A3Item(5, 35, 2242, 770, 391, 0.4657, false));
			List.Add(new table5A3Item(5, 40, 2450, 798, 391, 0.5002, false));
			List.Add(new table5A3Item(5, 50, 2975, 837, 399, 0.5503, false));
			List.Add(new table5A3Item(5, 75, 4675, 910, 399, 0.6505, false));
			// Last row (index 59 = 6 × 9 + 5), pairing first argument 5 with second argument 90.
			List.Add(new table5A3Item(5, 90, 5725, 977, 399, 0.7498, false));
		}
	}




	/// <summary>
	/// A third table on the same 10 × 6 grid; only the row values differ from LowlyingRegion1 and
	/// LowlyingRegion2.
	/// </summary>
	public class LowlyingRegion3
	{
		/// <summary>
		/// Same ownership as the other tables: a read-only reference to mutable contents, with one
		/// list per instance.
		/// </summary>
		public List<table5A3Item> List { get; } = new List<table5A3Item>();

		public LowlyingRegion3()
		{
			// Starts from an empty list, so each construction yields exactly these 60 rows.
			List = new List<table5A3Item>();
			// As in LowlyingRegion2, the fifth argument holds one value for second arguments 25 to
			// 40 and a slightly higher one for 50 to 90 within each block. Here it is 58 and then
			// 59.
			List.Add(new table5A3Item(0.1, 25, 32, 129, 58, 0.0131, false));
			List.Add(new table5A3Item(0.1, 35, 35, 135, 58, 0.0143, false));
			List.Add(new table5A3Item(0.1, 40, 36, 138, 58, 0.0150, false));
			List.Add(new table5A3Item(0.1, 50, 39, 143, 59, 0.0161, false));
			// The only fractional third argument in this file; every other row passes a whole
			// number there.
			List.Add(new table5A3Item(0.1, 75, 49.5, 156, 59, 0.0191, false));
			List.Add(new table5A3Item(0.1, 90, 57, 164, 59, 0.0211, false));
			List.Add(new table5A3Item(0.2, 25, 63, 182, 81, 0.0260, false));
			List.Add(new table5A3Item(0.2, 35, 68, 191, 81, 0.0286, false));
			List.Add(new table5A3Item(0.2, 40, 71, 195, 81, 0.0299, false));
			List.Add(new table5A3Item(0.2, 50, 78, 202, 83, 0.0321, false));
			List.Add(new table5A3Item(0.2, 75, 96, 226, 83, 0.0401, false));
			List.Add(new table5A3Item(0.2, 90, 113, 231, 83, 0.0419, false));
			List.Add(new table5A3Item(0.4, 25, 126, 257, 115, 0.0519, false));
			List.Add(new table5A3Item(0.4, 35, 137, 270, 115, 0.0571, false));
			List.Add(new table5A3Item(0.4, 40, 142, 276, 115, 0.0598, false));
			List.Add(new table5A3Item(0.4, 50, 156, 286, 117, 0.0643, false));
			List.Add(new table5A3Item(0.4, 75, 192, 319, 117, 0.0799, false));
			List.Add(new table5A3Item(0.4, 90, 226, 327, 117, 0.0840, false));
			List.Add(new table5A3Item(0.6, 25, 189, 315, 141, 0.0779, false));
			List.Add(new table5A3Item(0.6, 35, 205, 331, 141, 0.0861, false));
			List.Add(new table5A3Item(0.6, 40, 213, 339, 141, 0.0903, false));
			List.Add(new table5A3Item(0.6, 50, 234, 350, 144, 0.0962, false));
			List.Add(new table5A3Item(0.6, 75, 288, 391, 144, 0.1201, false));
			List.Add(new table5A3Item(0.6, 90, 339, 401, 144, 0.1263, false));
			List.Add(new table5A3Item(0.8, 25, 252, 364, 163, 0.1041, false));
			List.Add(new table5A3Item(0.8, 35, 273, 382, 163, 0.1146, false));
			List.Add(new table5A3Item(0.8, 40, 284, 391, 163, 0.1201, false));
			List.Add(new table5A3Item(0.8, 50, 312, 404, 166, 0.1282, false));
			List.Add(new table5A3Item(0.8, 75, 384, 451, 166, 0.1598, false));
			List.Add(new table5A3Item(0.8, 90, 452, 463, 166, 0.1684, false));
			List.Add(new table5A3Item(1, 25, 315, 407, 182, 0.1301, false));
			List.Add(new table5A3Item(1, 35, 342, 427, 182, 0.1432, false));
			List.Add(new table5A3Item(1, 40, 355, 437, 182, 0.1500, false));
			List.Add(new table5A3Item(1, 50, 390, 451, 185, 0.1598, false));
			List.Add(new table5A3Item(1, 75, 495, 492, 185, 0.1901, false));
			List.Add(new table5A3Item(1, 90, 565, 517, 185, 0.2100, false));
			// Opens the block for first argument 2. From here up to 5, the third argument is about
			// first/2 times this block's value, e.g. 740, 1110, 1480 and 1850 in the 25 column.
			List.Add(new table5A3Item(2  , 25, 740, 422, 257, 0.1399, false));
			List.Add(new table5A3Item(2, 35, 813, 460, 257, 0.1662, false));
			List.Add(new table5A3Item(2, 40, 850, 479, 257, 0.1802, false));
			List.Add(new table5A3Item(2, 50, 960, 505, 262, 0.2003, false));
			List.Add(new table5A3Item(2, 75, 1250, 553, 262, 0.2402, false));
			List.Add(new table5A3Item(2, 90, 1450, 597, 262, 0.2800, false));
			List.Add(new table5A3Item(3, 25, 1110, 517, 315, 0.2100, false));
			List.Add(new table5A3Item(3, 35, 1220, 563, 315, 0.2490, false));
			List.Add(new table5A3Item(3, 40, 1275, 586, 315, 0.2697, false));
			List.Add(new table5A3Item(3, 50, 1440, 618, 321, 0.3000, false));
			List.Add(new table5A3Item(3, 75, 1875, 677, 321, 0.3600, false));
			List.Add(new table5A3Item(3, 90, 2175, 731, 321, 0.4197, false));
			List.Add(new table5A3Item(4, 25, 1480, 597, 364, 0.2800, false));
			List.Add(new table5A3Item(4, 35, 1627, 650, 364, 0.3322, false));
			List.Add(new table5A3Item(4, 40, 1700, 677, 364, 0.3600, false));
			List.Add(new table5A3Item(4, 50, 1920, 714, 371, 0.4004, false));
			List.Add(new table5A3Item(4, 75, 2500, 782, 371, 0.4804, false));
			List.Add(new table5A3Item(4, 90, 2900, 845, 371, 0.5609, false));
			List.Add(new table5A3Item(5, 25, 1850, 668, 407, 0.3505, false));
			List.Add(new table5A3Item(5, 35, 2033, 727, 407, 0.4155, false));
			List.Add(new table5A3Item(5, 40, 2125, 757, 407, 0.4501, false));
			List.Add(new table5A3Item(5, 50, 2400, 798, 415, 0.5002, false));
			List.Add(new table5A3Item(5, 75, 3125, 874, 415, 0.6000, false));
			// Final row (index 59): first argument 5, second argument 90; nothing larger follows.
			List.Add(new table5A3Item(5, 90, 3625, 944, 415, 0.7000, false));
		}
	}
}
