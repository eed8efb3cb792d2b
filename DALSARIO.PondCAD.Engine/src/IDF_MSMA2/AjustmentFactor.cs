/*
 * Holds a factor table and lookup helpers tied to storm durations from 5 to 30 minutes. The
 * Obsolete attribute has its error flag set, so any reference to this class fails to build.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.IDF_MSMA2 {
    [Obsolete("This is only for MSMA 1 NOT MSMA 2!!, WTF",true)]
    public class AjustmentFactor {
        private static readonly double[,] table = {
                                                         {2.08,    1.85,     1.62,     1.4,      1.39},
                                                         {1.28,    1.13,     0.99,     0.86,     1.03},
                                                         {0.8,     0.72,     0.62,     0.54,     0.74},
                                                         {0.47,    0.42,     0.36,     0.32,     0.48},
                                                         {0,     0,        0,        0,        0}
                                                     };
        private static readonly double[] wcValues = { 100, 120, 150, 180 };
        private static readonly double[] durationList = { 5, 10, 15, 20, 30 };

        #region Prop

        public double StormDuration { get; set; }

        public int Location { get; set; }
        #endregion

        private LocationSide whichLocation(int i) {
            return FC4UrbanCentre.Instance.List[i].Side;
        }

        /// <summary>
        /// Finds the durationList entries that bracket StormDuration: 12 gives i1 = 1 and i2 = 2
        /// (10 and 15); exactly 10 gives both 1; 3 gives i1 = -1 and i2 = 0; anything above 30, or
        /// NaN, gives both -1.
        /// </summary>
        private void findNearestDuration(out int i1, out int i2) {
            for (int dmin = 0; dmin < durationList.Length; dmin++) {
                if (StormDuration <= durationList[dmin]) {
                    i2 = i1 = dmin;
                    if (StormDuration != durationList[dmin])
                        i1 = dmin - 1;
                    return;
                }
            }

            i1 = i2 = -1;
        }

        public AjustmentFactor() {

        }
    }
}
