/*
 * Maps a design speed to a minimum K value for a crest or sag vertical curve. It uses two fixed
 * speed-to-K tables built in the constructor and read by LookupValue.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Engine.Standards.V1 {
    public class MinKLookup : IMinKLookup {
        /// <summary>
        /// The outer key is the curve type. The inner table maps design speeds from 30 to 110, in
        /// steps of 10, to K.
        /// </summary>
        private Dictionary<RoadVertCurveType, Dictionary<int, int>> lookupTable;

        public MinKLookup() {
            this.lookupTable = new Dictionary<RoadVertCurveType, Dictionary<int, int>>(2);

            this.lookupTable.Add(RoadVertCurveType.Crest, new Dictionary<int, int>() {
                { 110, 151 },
                { 100, 105 },
                { 90, 71 },
                { 80, 49 },
                { 70, 31 },
                { 60, 15 },
                { 50, 10 },
                { 40, 10 },
                { 30, 5 }
            });

            this.lookupTable.Add(RoadVertCurveType.Sag, new Dictionary<int, int>() {
                { 110, 62 },
                { 100, 51 },
                { 90, 40 },
                { 80, 32 },
                { 70, 25 },
                { 60, 18 },
                { 50, 12 },
                { 40, 8 },
                { 30, 4 }
            });
        }

        public int LookupValue(DesignType design, int designSpeed, RoadVertCurveType type) {
            // NA returns before the table is read because the table holds only Crest and Sag rows.
            if (type == RoadVertCurveType.NA) {
                return 0;
            }

            var tab = this.lookupTable[type];

            if (!tab.ContainsKey(designSpeed)) {
                // A speed not in the table, such as 120 or 45, gets the row of the next higher
                // tabulated speed. A speed above 110 gets the 110 row, the largest K.
                var key = tab.Keys.Where(k => k >= designSpeed).DefaultIfEmpty(tab.Keys.Max()).Min();
                // For example, Sag at 85 keeps the keys 90 to 110, and their minimum 90 returns
                // 40. Crest at 20 resolves to key 30 and returns 5.
                return tab[key];
            }

            return tab[designSpeed];
        }
    }
}
