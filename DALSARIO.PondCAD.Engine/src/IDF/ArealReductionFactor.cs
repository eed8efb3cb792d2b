/*
 * Returns a reduction factor from a grid whose rows are catchment areas from 0 to 200 and whose
 * columns are durations from 0.5 to 24. The duration is snapped to the nearest tabulated column,
 * while the area is interpolated linearly between the rows on either side of it. Areas of 10 or
 * less return 1 without any lookup.
 */
using System;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.IDF
{
    /// <summary>
    /// Class that calculates ARF of a pond
    /// </summary>
   public class ArealReductionFactor
    {
        private static readonly double[,] table = new[,]{
                                 {1,	1,1,1,1},
                                 {1,	1,1,1,1},
                                 {0.82,	0.88 ,0.94,0.96,0.97},
                                 {0.73,	0.82 ,0.91,0.94,0.96},
                                 {0.67,	0.78 ,0.89,0.92,0.95},
                                 {0.63	,0.75 ,0.87,0.90,0.93}};
        private static readonly double[] areaList = new[] {0.0, 10.0, 50.0, 100.0, 150.0, 200.0};
        private static readonly double[] durationList = new[] {0.5, 1.0, 3.0, 6.0, 24.0};
        /// <summary>
        /// Catchment Area
        /// </summary>
        public double CatchmentArea { get; set; }
        /// <summary>
        /// Storm duration
        /// </summary>
        public double StormDuration { get; set; }
        /// <summary>
        ///  Finds the tabulated areas around the input
        /// </summary>
        /// <param name="input"></param>
        /// <param name="n1"></param>
        /// <param name="n2"></param>
        private void findNearestArea(double input,out double n1, out double n2) {
            // An exact tabulated area needs no interpolation; n2 = NaN signals this to Calculate.
            int index = getAreaIndex(input);
            if (index != -1) {
                n1 = areaList[index];
                n2 = Double.NaN;
                return;
            }
            for (int i = 0; i < areaList.Length-1; i++) {
                double v = areaList[i];
                    if (input > v && input <areaList[i+1]) {
                    n1 = v;
                        n2 = areaList[i + 1];
                        return;
                }
            }
            // Areas above 200 fall through to the last two rows, so the line through 150 and 200
            // is extended. For example, 250 in column 0 gives 0.67 + 2*(0.63-0.67) = 0.59.
            n1 = areaList[areaList.Length - 2];
            n2 = areaList[areaList.Length - 1];
        }
       
        /// <summary>
        /// Gets Index of item matching input. if no item matches, -1 is returned
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private int getAreaIndex(double input)
        {
            return Array.IndexOf(areaList, input);
        }
        private int findNearestDuration(double duration)
        {
            var difference = durationList.Select(item => Math.Abs(item - duration));
            var minDifference = difference.Min();
            var m = difference.Where(c => c == minDifference);
            // Ties go to the lower duration. A value of 2 is 1 away from both 1.0 and 3.0, and
            // IndexOf returns the first of these, index 1.
            return difference.ToList().IndexOf(m.First());
        }
        public double Calculate() {
            if (CatchmentArea <= 10) {
                return 1;
            }
                // StormDuration is divided by 60 before it is compared with durationList.
                double d = (StormDuration/60d);
                var index = findNearestDuration(d);
                double
                    d1,d2;
                findNearestArea(CatchmentArea,out d1,out d2);
                if (Double.IsNaN(d2))
                {
                    int i1 = getAreaIndex(d1);
                    return table[i1, index];
                }
                else {
                    int i1 = getAreaIndex(d1);
                    int i2 = getAreaIndex(d2);
                    double  v1 = table[i1, index];
                    double v2 = table[i2, index];
                    // For an area of 75 and a duration of 180: column 2, rows 50 and 100, giving
                    // 0.94 + (25/50)*(0.91-0.94) = 0.925.
                    return v1 + ((CatchmentArea - d1)/(d2 - d1))*(v2 - v1);
                }
        }


    }
}
