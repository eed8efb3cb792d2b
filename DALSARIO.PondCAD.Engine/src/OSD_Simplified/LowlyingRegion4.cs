/*
 * Builds a fixed lookup table of 60 table5A3Item rows and exposes it through List. The constructor
 * adds the rows in ascending order of the first argument (ten values from 0.1 to 5). Within each
 * of those it follows the second argument (25, 35, 40, 50, 75, 90), so every pair appears exactly
 * once. Nothing is computed at run time: each new instance holds its own list of the same data,
 * and the last constructor argument is false in every row.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
	public class LowlyingRegion4
	{
		/// <summary>
		/// The property is get-only, so only the constructor can replace the list. Callers still
		/// receive the live List, though, and can add or remove rows on this instance.
		/// </summary>
		public List<table5A3Item> List { get; } = new List<table5A3Item>();

		public LowlyingRegion4()
		{
			// Replaces the list made by the property initializer with a fresh one before filling,
			// so each instance starts empty and ends with exactly these 60 rows.
			List = new List<table5A3Item>();
			// Rows come in blocks of six that share a first argument. The fifth argument rises
			// slightly at the start of each block and then holds, e.g. 50, 51, 52, then 52 for the
			// rest of the 0.1 block.
			List.Add(new table5A3Item(0.1, 25, 23, 113, 50, 0.0100, false));
			List.Add(new table5A3Item(0.1, 35, 27, 120, 51, 0.0114, false));
			List.Add(new table5A3Item(0.1, 40, 29, 124, 52, 0.0121, false));
			List.Add(new table5A3Item(0.1, 50, 34, 129, 52, 0.0131, false));
			List.Add(new table5A3Item(0.1, 75, 46, 143, 52, 0.0161, false));
			List.Add(new table5A3Item(0.1, 90, 55, 147, 52, 0.0170, false));
			List.Add(new table5A3Item(0.2, 25, 46, 160, 71, 0.0201, false));
			List.Add(new table5A3Item(0.2, 35, 53, 170, 72, 0.0227, false));
			List.Add(new table5A3Item(0.2, 40, 57, 175, 73, 0.0241, false));
			List.Add(new table5A3Item(0.2, 50, 67, 182, 73, 0.0260, false));
			List.Add(new table5A3Item(0.2, 75, 96, 226, 73, 0.0401, false));
			List.Add(new table5A3Item(0.2, 90, 109, 208, 73, 0.0340, false));
			List.Add(new table5A3Item(0.4, 25, 92, 226, 101, 0.0401, false));
			List.Add(new table5A3Item(0.4, 35, 107, 240, 102, 0.0452, false));
			List.Add(new table5A3Item(0.4, 40, 114, 247, 103, 0.0479, false));
			List.Add(new table5A3Item(0.4, 50, 134, 257, 103, 0.0519, false));
			List.Add(new table5A3Item(0.4, 75, 192, 319, 103, 0.0799, false));
			List.Add(new table5A3Item(0.4, 90, 218, 294, 103, 0.0679, false));
			List.Add(new table5A3Item(0.6, 25, 138, 276, 124, 0.0598, false));
			List.Add(new table5A3Item(0.6, 35, 160, 294, 126, 0.0679, false));
			List.Add(new table5A3Item(0.6, 40, 171, 303, 127, 0.0721, false));
			List.Add(new table5A3Item(0.6, 50, 201, 340, 127, 0.0906, false));
			List.Add(new table5A3Item(0.6, 75, 288, 391, 127, 0.1201, false));
			List.Add(new table5A3Item(0.6, 90, 327, 360, 127, 0.1018, false));
			List.Add(new table5A3Item(0.8, 25, 184, 319, 143, 0.0799, false));
			List.Add(new table5A3Item(0.8, 35, 213, 340, 145, 0.0906, false));
			List.Add(new table5A3Item(0.8, 40, 228, 350, 146, 0.0962, false));
			List.Add(new table5A3Item(0.8, 50, 268, 364, 146, 0.1041, false));
			List.Add(new table5A3Item(0.8, 75, 384, 451, 146, 0.1598, false));
			List.Add(new table5A3Item(0.8, 90, 436, 416, 146, 0.1359, false));
			List.Add(new table5A3Item(1, 25, 230, 357, 160, 0.1001, false));
			List.Add(new table5A3Item(1, 35, 267, 380, 163, 0.1132, false));
			List.Add(new table5A3Item(1, 40, 285, 391, 164, 0.1201, false));
			List.Add(new table5A3Item(1, 50, 335, 407, 164, 0.1301, false));
			List.Add(new table5A3Item(1, 75, 460, 451, 164, 0.1598, false));
			List.Add(new table5A3Item(1, 90, 545, 465, 164, 0.1698, false));
			// For first arguments 2 to 5, the third argument grows in proportion to the first.
			// Each value equals the row with first argument 2 and the same second argument, scaled
			// by first/2: 540 here becomes 540 × 5 / 2 = 1350 on the matching row for 5.
			List.Add(new table5A3Item(2, 25, 540, 391, 226, 0.1201, false));
			List.Add(new table5A3Item(2, 35, 640, 431, 229, 0.1459, false));
			List.Add(new table5A3Item(2, 40, 690, 451, 231, 0.1598, false));
			List.Add(new table5A3Item(2, 50, 800, 479, 231, 0.1802, false));
			List.Add(new table5A3Item(2, 75, 1100, 529, 231, 0.2198, false));
			List.Add(new table5A3Item(2, 90, 1290, 553, 231, 0.2402, false));
			List.Add(new table5A3Item(3, 25, 810, 479, 276, 0.1802, false));
			List.Add(new table5A3Item(3, 35, 960, 528, 281, 0.2193, false));
			List.Add(new table5A3Item(3, 40, 1035, 553, 283, 0.2402, false));
			List.Add(new table5A3Item(3, 50, 1200, 586, 283, 0.2697, false));
			List.Add(new table5A3Item(3, 75, 1650, 648, 283, 0.3298, false));
			List.Add(new table5A3Item(3, 90, 1935, 677, 283, 0.3600, false));
			List.Add(new table5A3Item(4, 25, 1080, 553, 319, 0.2402, false));
			List.Add(new table5A3Item(4, 35, 1280, 610, 324, 0.2920, false));
			List.Add(new table5A3Item(4, 40, 1380, 638, 327, 0.3197, false));
			List.Add(new table5A3Item(4, 50, 1600, 677, 327, 0.3600, false));
			List.Add(new table5A3Item(4, 75, 2200, 749, 327, 0.4407, false));
			List.Add(new table5A3Item(4, 90, 2580, 782, 327, 0.4804, false));
			List.Add(new table5A3Item(5, 25, 1350, 618, 357, 0.3000, false));
			List.Add(new table5A3Item(5, 35, 1600, 682, 363, 0.3654, false));
			List.Add(new table5A3Item(5, 40, 1725, 714, 366, 0.4004, false));
			List.Add(new table5A3Item(5, 50, 2000, 757, 366, 0.4501, false));
			List.Add(new table5A3Item(5, 75, 2750, 837, 366, 0.5503, false));
			// Last row, index 59 = 6 × 9 + 5; no entry has a first argument above 5 or a second
			// argument above 90.
			List.Add(new table5A3Item(5, 90, 3225, 874, 366, 0.6000, false));
		}
	}
}
