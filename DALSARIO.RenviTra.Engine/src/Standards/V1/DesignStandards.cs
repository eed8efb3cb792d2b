/*
 * Holds a fixed catalogue of design standards, each pairing a standard code with a road category
 * and three speeds, plus one list of allowed speeds. The constructor fills the catalogue, so
 * GetItem works on any new instance. Lookups only read the list and never change it.
 * GetAllowableSpeeds hands out a single static array shared by all instances.
 */
using System;
using System.Linq;
using System.Collections.Generic;


namespace DALSARIO.RenviTra.Engine.Standards.V1
{
    public class DesignStandards : IDesignStandards
    {

        public DesignStandards()
        {
            loadDefault();
        }

        /// <summary>
        /// Each code string equals its field name. GetItem matches codes with exact, case-sensitive
        /// string equality.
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

        public static readonly string SingleLane = "SingleLane";
        public static readonly string MultiLanes = "MultiLanes";
        public static readonly string SingleLaneLoop = "SingleLaneLoop";
        /// <summary>
        /// Steps of 10 from 20 to 110. Every speed in the catalogue below is one of these values.
        /// </summary>
        static int[] speedArray = new int[] { 20, 30, 40, 50, 60, 70, 80, 90, 100, 110 };
        /// <summary>
        /// Some codes appear under more than one category (R4, R5, U3, U4, U5). Each code and
        /// category pair still occurs once, so a lookup never has to choose between rows.
        /// </summary>
        private List<DesignStandard> map = new List<DesignStandard>();
        private void loadDefault()
        {
            // Each AllSpeeds array holds three values that never rise from left to right, as in
            // 50, 50, 30 here.
            map.Add(new DesignStandard { Type = R1, RoadCategory = RoadCategory.MinorRoad, AllSpeeds = new int[] { 50, 50, 30 } });
            

            map.Add(new DesignStandard { Type = R2, RoadCategory = RoadCategory.MinorRoad, AllSpeeds = new int[] { 60, 50, 40 } });
           

            map.Add(new DesignStandard { Type = R3, RoadCategory = RoadCategory.SecondaryRoad, AllSpeeds = new int[] { 80, 60, 50 } });


            map.Add(new DesignStandard { Type = R4, RoadCategory = RoadCategory.PrimaryRoad, AllSpeeds = new int[] { 90, 80, 60 } });
            map.Add(new DesignStandard { Type = R4, RoadCategory = RoadCategory.SecondaryRoad, AllSpeeds = new int[] { 90, 80, 60 } });


            map.Add(new DesignStandard { Type = R5, RoadCategory = RoadCategory.PrimaryRoad, AllSpeeds = new int[] { 100, 90, 70 } });
            map.Add(new DesignStandard { Type = R5, RoadCategory = RoadCategory.Highway, AllSpeeds = new int[] { 100, 90, 70 } });


            map.Add(new DesignStandard { Type = R6, RoadCategory = RoadCategory.Expressway, AllSpeeds = new int[] { 110, 100, 80 } });


            map.Add(new DesignStandard { Type = U1, RoadCategory = RoadCategory.LocalStreet, AllSpeeds = new int[] { 40, 30, 30 } });

            map.Add(new DesignStandard { Type = U2, RoadCategory = RoadCategory.LocalStreet, AllSpeeds = new int[] { 50, 40, 30 } });


            map.Add(new DesignStandard { Type = U3, RoadCategory = RoadCategory.LocalStreet, AllSpeeds = new int[] { 60, 50, 40 } });
            map.Add(new DesignStandard { Type = U3, RoadCategory = RoadCategory.Collector, AllSpeeds = new int[] { 60, 50, 40 } });


            map.Add(new DesignStandard { Type = U4, RoadCategory = RoadCategory.LocalStreet, AllSpeeds = new int[] { 70, 60, 50 } });
            map.Add(new DesignStandard { Type = U4, RoadCategory = RoadCategory.Collector, AllSpeeds = new int[] { 70, 60, 50 } });
            // U4 on Arterials differs from U4 on the other categories only in its first speed, 80
            // instead of 70.
            map.Add(new DesignStandard { Type = U4, RoadCategory = RoadCategory.Arterials, AllSpeeds = new int[] { 80, 60, 50 } });



            map.Add(new DesignStandard { Type = U5, RoadCategory = RoadCategory.Collector, AllSpeeds = new int[] { 80, 70, 60 } });
            map.Add(new DesignStandard { Type = U5, RoadCategory = RoadCategory.Arterials, AllSpeeds = new int[] { 90, 70, 60 } });


            map.Add(new DesignStandard { Type = U6, RoadCategory = RoadCategory.Expressway, AllSpeeds = new int[] { 100, 90, 80 } });

        }




        public DesignStandard GetItem(string type, RoadCategory cat)
        {
            // Linear scan. A pair not in the catalogue, such as R1 with Highway, yields the
            // default value rather than an exception. U4 with Arterials returns the row with
            // speeds 80, 60, 50.
            return (from x in this.map where x.Type == type && x.RoadCategory == cat select x).FirstOrDefault();
        }

        public int[] GetAllowableSpeeds()
        {
            // The static array itself is returned, not a copy, so a change made through it is seen
            // by every instance.
            return speedArray;
        }



    }
}
