/*
 * Builds a fixed lookup list of 22 rows using the four-argument table5A3Item constructor with
 * isTable5A4 true. As a result, the first number of each row lands in Discharge, the second in
 * OutletDiameter and the third in WeirArea. The list is filled once, in the constructor, and
 * exposed through a getter-only property.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class MildDischarge
    {
        public List<table5A3Item> List { get; } = new List<table5A3Item>();

        public MildDischarge()
        {
            List = new List<table5A3Item>();
            // Rows are added in ascending order of discharge, and both other columns rise with it.
            // The steps are uneven, for example 0.12 to 0.16 to 0.22. Area, Percentage, Volume and
            // InletDiameter stay at 0 for every row here.
            List.Add(new table5A3Item(0.01, 250, 0.0491, true));
            List.Add(new table5A3Item(0.02, 261, 0.0535, true));
            List.Add(new table5A3Item(0.04, 282, 0.0625, true));
            List.Add(new table5A3Item(0.06, 303, 0.0721, true));
            List.Add(new table5A3Item(0.08, 325, 0.0830, true));
            List.Add(new table5A3Item(0.1, 346, 0.0940, true));
            List.Add(new table5A3Item(0.12, 367, 0.1058, true));
            List.Add(new table5A3Item(0.16, 410, 0.1320, true));
            List.Add(new table5A3Item(0.22, 474, 0.1765, true));
            List.Add(new table5A3Item(0.24, 495, 0.1925, true));
            List.Add(new table5A3Item(0.28, 538, 0.2274, true));
            List.Add(new table5A3Item(0.32, 581, 0.2652, true));
            List.Add(new table5A3Item(0.36, 623, 0.3049, true));
            List.Add(new table5A3Item(0.42, 687, 0.3707, true));
            List.Add(new table5A3Item(0.48, 751, 0.4430, true));
            List.Add(new table5A3Item(0.52, 794, 0.4952, true));
            List.Add(new table5A3Item(0.56, 836, 0.5490, true));
            List.Add(new table5A3Item(0.62, 900, 0.6363, true));
            List.Add(new table5A3Item(0.66, 943, 0.6985, true));
            List.Add(new table5A3Item(0.72, 1007, 0.7965, true));
            List.Add(new table5A3Item(0.78, 1071, 0.9010, true));
            List.Add(new table5A3Item(0.82, 1114, 0.9748, true));
        }
    }
}
