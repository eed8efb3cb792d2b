/*
 * Supplies a fixed catalogue of twelve design standards, six R and six U, each with a road
 * category and three speeds. It also supplies a fixed list of allowable design speeds. The
 * catalogue is filled once in the constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Engine.Standards.V2
{
    public class DesignStandards : IDesignStandards
    {

        /// <summary>
        /// Filled only by loadDefault, and GetItem searches it in insertion order.
        /// </summary>
        private List<DesignStandard> map = new List<DesignStandard>();

        public DesignStandards()
        {
            loadDefault();
        }

        void loadDefault()
        {

            // Each AllSpeeds array lists its three speeds from highest to lowest.
            map.Add(new DesignStandard() { Type = R1, RoadCategory = RoadCategory.MinorRoad, AllSpeeds = new int[] { 40, 30, 20 } });
            map.Add(new DesignStandard() { Type = R2, RoadCategory = RoadCategory.MinorRoad, AllSpeeds = new int[] { 60, 50, 40 } });
            map.Add(new DesignStandard() { Type = R3, RoadCategory = RoadCategory.SecondaryRoad, AllSpeeds = new int[] { 70, 60, 50 } });
            map.Add(new DesignStandard() { Type = R4, RoadCategory = RoadCategory.PrimaryRoad, AllSpeeds = new int[] { 90, 70, 60 } });
            map.Add(new DesignStandard() { Type = R5, RoadCategory = RoadCategory.PrimaryRoad, AllSpeeds = new int[] { 100, 80, 60 } });
            map.Add(new DesignStandard() { Type = R6, RoadCategory = RoadCategory.Expressway, AllSpeeds = new int[] { 120, 100, 80 } });

            map.Add(new DesignStandard() { Type = U1, RoadCategory = RoadCategory.LocalStreet, AllSpeeds = new int[] { 40, 30, 20 } });
            map.Add(new DesignStandard() { Type = U2, RoadCategory = RoadCategory.LocalStreet, AllSpeeds = new int[] { 50, 40, 30 } });
            map.Add(new DesignStandard() { Type = U3, RoadCategory = RoadCategory.LocalStreet, AllSpeeds = new int[] { 60, 50, 40 } });
            map.Add(new DesignStandard() { Type = U4, RoadCategory = RoadCategory.LocalStreet, AllSpeeds = new int[] { 70, 60, 50 } });
            map.Add(new DesignStandard() { Type = U5, RoadCategory = RoadCategory.Collector, AllSpeeds = new int[] { 80, 60, 50 } });
            map.Add(new DesignStandard() { Type = U6, RoadCategory = RoadCategory.Expressway, AllSpeeds = new int[] { 100, 80, 60 } });

        }

        /// <summary>
        /// Only the type string is matched, so cat does not affect the result; an unknown type
        /// gives null.
        /// </summary>
        public DesignStandard GetItem(string type, RoadCategory cat)
        {
            return map.Where(x => x.Type == type).FirstOrDefault();
        }

        /// <summary>
        /// These identifiers name the catalogue entries; MinKLookup compares R2 against
        /// DesignType.DesignStandardID.
        /// </summary>
        public static readonly string U1 = "U1";
        public static readonly string U2 = "U2";
        public static readonly string U3 = "U3";
        public static readonly string U4 = "U4";
        public static readonly string U5 = "U5";
        public static readonly string U6 = "U6";

        public static readonly string R1 = "R1";
        public static readonly string R2 = "R2";
        public static readonly string R3 = "R3";
        public static readonly string R4 = "R4";
        public static readonly string R5 = "R5";
        public static readonly string R6 = "R6";

        /// <summary>
        /// Shared by every instance; GetAllowableSpeeds returns this same array object on each call
        /// rather than a copy.
        /// </summary>
        private static int[] speedArray = new int[] { 20, 30, 40, 50, 60, 70, 80, 90, 100, 120 };
        public int[] GetAllowableSpeeds()
        {
            return speedArray;
        }
    }
}
