/*
 * Defines a mutable row type shared by the lookup tables, plus a pairing of a Terrain value with a
 * list of such rows. A single bool, IsTable5A4, decides whether the leading constructor argument
 * is stored as Discharge or as Area. The other of the two fields is left at 0.
 */
using DALSARIO.PondCAD.Engine.OSD_Simplified;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    public class table5A3Item
    {
        public table5A3Item(
            double areaOrDischarge,
            double percentage,
            double volume,
            double inletDiameter,
            double outletDiameter,
            double weirArea,
            bool isTable5A4)
        {
            IsTable5A4 = isTable5A4;
            // Only one of Discharge and Area is set per row, so readers must check IsTable5A4 to
            // know which field holds the key. For example, a row built with leading value 0.2 and
            // false gives Area 0.2 and Discharge 0.
            if (IsTable5A4)
            {
                Discharge = areaOrDischarge;
            }
            else
            {
                Area = areaOrDischarge;
            }
            Percentage = percentage;
            Volume = volume;
            InletDiameter = inletDiameter;
            OutletDiameter = outletDiameter;
            WeirArea = weirArea;
        }

        /// <summary>
        /// Shorter form for rows without percentage data: Percentage, Volume and InletDiameter stay
        /// at 0.
        /// </summary>
        public table5A3Item(
            double areaOrDischarge,
            double outletDiameter,
            double weirArea,
            bool isTable5A4)
        {
            IsTable5A4 = isTable5A4;
            if (IsTable5A4)
            {
                Discharge = areaOrDischarge;
            }
            else
            {
                Area = areaOrDischarge;
            }
            OutletDiameter = outletDiameter;
            WeirArea = weirArea;
        }
        public bool IsTable5A4 { get; set; }

        public double Area { get; set; }

        public double Discharge { get; set; }

        public double Percentage { get; set; }

        public double Volume { get; set; }

        public double InletDiameter { get; set; }

        public double OutletDiameter { get; set; }

        public double WeirArea { get; set; }

    }

    public class table5A3TerrainItem
    {
        /// <summary>
        /// Stores the caller's list reference rather than a copy, so later changes to that list
        /// show through List.
        /// </summary>
        public table5A3TerrainItem(Terrain terrainType, List<table5A3Item> list)
        {
            TerrainType = terrainType;
            List = list;

        }

        public Terrain TerrainType { get; set; }

        public List<table5A3Item> List { get; set; }

    }
}
