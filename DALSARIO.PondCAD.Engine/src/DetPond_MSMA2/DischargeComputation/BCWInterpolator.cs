/*
 * Looks up a broad-crested weir coefficient from a fixed grid. Columns are indexed by weir base
 * width and rows by effective head. An exact hit on both axes returns the table value; any other
 * input gets a bilinear blend of the four surrounding cells. GetValue brackets each input in its
 * sorted axis array and clamps brackets that fall off either end. It then interpolates across
 * width within each bracketing row, and finally across head between the two rows. The three static
 * arrays are only read, and they must stay aligned: one row of bcwCoeff per head entry and one
 * column per width entry.
 */
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    public static class BCWInterpolator
    {
        /// <summary>
        /// 2021-10-23 Check with rationale in  GetValue_SCW
        /// 2024-02-21: Correction with source code from  BCWDischargeRelationshipOutletSetting.cs GetValue
        /// </summary>
        /// <param name="baseWeirWidth"></param>
        /// <param name="effectiveHead"></param>
        /// <returns></returns>
        public static double GetValue(double baseWeirWidth, double effectiveHead)
        {
            // The defaults assume the width lies above every table entry. weirIndex2 starts one
            // past the last column and is pulled back into range by the clamp further down.
            var weirIndex1 = weirBaseWidth.Length - 1; var weirIndex2 = weirBaseWidth.Length;
            for (int i = 0; i < weirBaseWidth.Length; i++)
            {
                // This is exact equality on doubles. Only a width written identically to a table
                // entry, such as 0.5, lands on a single column; 0.25 brackets between 0.20 and
                // 0.30.
                if (weirBaseWidth[i] == baseWeirWidth)
                {
                    weirIndex1 = weirIndex2 = i;
                    break;
                }
                // The first larger entry gives the upper bracket. For a width below 0.15 that
                // entry is index 0, so weirIndex1 becomes -1 and is clamped later.
                if (weirBaseWidth[i] > baseWeirWidth)
                {
                    weirIndex1 = i - 1;
                    weirIndex2 = i;
                    break;
                }
            }
            // don't modify the last column == which is 4.0 weir width first column, due to  head = 0.1 in last..
            var headIndex1 = head.Length - 1; var headIndex2 = head.Length;
            // The head search mirrors the width search, with the same exact-hit and bracketing
            // rules against the head axis.
            for (int i = 0; i < head.Length; i++)
            {
                if (head[i] == effectiveHead)
                {
                    headIndex1 = headIndex2 = i;
                    break;
                }
                if (head[i] > effectiveHead)
                {
                    headIndex1 = i - 1;
                    headIndex2 = i;
                    break;
                }
            }

            // The direct read needs both axes to be exact. When only one is exact, the general
            // path still runs, and that axis's zero span yields a zero fraction.
            if (weirIndex1 == weirIndex2 && headIndex1 == headIndex2)
            {
                // very good (if there's equal), just read it..
                return bcwCoeff[headIndex1][weirIndex1];
            }
            {
                // Below 0.15 the first two columns are used. The width fraction then comes out
                // above 1, so the coefficient is extrapolated along that column pair rather than
                // held at the edge value.
                if (weirIndex1 < 0) { weirIndex1 = 0; weirIndex2 = 1; }
                // Below a head of 0.1 both rows collapse onto the first row. deltaHead is then
                // zero, and the result is that row interpolated across width, with no
                // extrapolation in head.
                if (headIndex1 < 0) { headIndex1 = 0; headIndex2 = 0; }
                // Widths above 4.0 and heads above 1.6 use the last two entries of their axis.
                // This gives a negative fraction and linear extrapolation past the final column or
                // row.
                if (weirIndex2 > weirBaseWidth.Length - 1) { weirIndex1 = weirBaseWidth.Length - 2; weirIndex2 = weirBaseWidth.Length - 1; }
                if (headIndex2 > head.Length - 1) { headIndex1 = head.Length - 2; headIndex2 = head.Length - 1; }

                //  bottom left, bottom right
                var bottomLeft = bcwCoeff[headIndex1][weirIndex1];
                // Rows come from the head bracket and columns from the width bracket, so bcwCoeff
                // is always indexed [head][width].
                var bottomRight = bcwCoeff[headIndex1][weirIndex2];
                //  top left, top right
                var topLeft = bcwCoeff[headIndex2][weirIndex1];
                var topRight = bcwCoeff[headIndex2][weirIndex2];
                //  do interpolation
                var deltaWeirWidth = (weirBaseWidth[weirIndex2] - weirBaseWidth[weirIndex1]);
                // The fraction is measured back from the upper entry: 1 at the lower entry and 0
                // at the upper one. The span is zero only after an exact width hit, and the
                // fraction is then forced to 0 instead of dividing by zero.
                var detWeirWidth = deltaWeirWidth == 0.0 ? 0.0 :
                                    (weirBaseWidth[weirIndex2] - baseWeirWidth) / deltaWeirWidth;
                //  bottom    |    top
                var bottomCoeff = bottomRight - ((bottomRight - bottomLeft) * detWeirWidth);
                // Example: width 0.25 sits between 0.20 and 0.30, so the fraction is (0.30 - 0.25)
                // / 0.10 = 0.5. On the 0.10 head row this gives bottomCoeff = 1.50 - (1.50 - 1.56)
                // * 0.5 = 1.53.
                var topCoeff = topRight - ((topRight - topLeft) * detWeirWidth);
                //  
                var deltaHead = (head[headIndex2] - head[headIndex1]);
                // The same blend runs in head. With an exact head of 0.1 the span is zero, so the
                // 0.10 row value, 1.53 in the example above, is returned unchanged.
                var detWaterLevel = deltaHead == 0.0 ? 0.0 : (head[headIndex2] - effectiveHead) / deltaHead;
                return topCoeff - ((topCoeff - bottomCoeff) * detWaterLevel);
            }
        }

        private static double[] weirBaseWidth = { 0.15, 0.20, 0.30, 0.40, 0.50, 0.60, 0.70, 0.80, 0.90, 1.00, 1.25, 1.50, 2.00, 3.00, 4.00 };
        private static double[] head = { 0.1, 0.15, 0.20, 0.30, 0.40, 0.50, 0.60, 0.70, 0.80, 0.90, 1.00, 1.10, 1.20, 1.30, 1.40, 1.50, 1.60 };
        
        /// <summary>
        /// The trailing labels are the axis values: each row matches one entry of head, in order,
        /// and each column matches one entry of weirBaseWidth.
        /// </summary>
        private static double[][] bcwCoeff = new double[][] {
                   //  0.15,    0.20,   0.30,   0.40,   0.50,   0.60,   0.70,   0.80,   0.90,   1.00,   1.25,   1.50,   2.00,   3.00,   4.00
                    new double[]{ 1.59,   1.56,   1.50,   1.47,   1.45,   1.43,   1.42,   1.41,   1.40,   1.39,   1.37,   1.35,   1.36,   1.40,   1.45 }, //  0.10
                    new double[]{ 1.65,   1.60,   1.51,   1.48,   1.45,   1.44,   1.44,   1.44,   1.45,   1.45,   1.44,   1.43,   1.44,   1.45,   1.45 }, //  0.15
                    new double[]{ 1.73,   1.66,   1.54,   1.49,   1.46,   1.44,   1.44,   1.45,   1.46,   1.48,   1.48,   1.49,   1.49,   1.49,   1.45 }, //  0.20
                    new double[]{ 1.83,   1.77,   1.64,   1.56,   1.50,   1.47,   1.46,   1.46,   1.46,   1.47,   1.47,   1.48,   1.48,   1.48,   1.45 }, //  0.30
                    new double[]{ 1.83,   1.80,   1.74,   1.65,   1.57,   1.52,   1.49,   1.47,   1.46,   1.46,   1.47,   1.47,   1.47,   1.48,   1.45 }, //  0.40
                    new double[]{ 1.83,   1.82,   1.81,   1.74,   1.67,   1.60,   1.55,   1.51,   1.48,   1.48,   1.47,   1.46,   1.46,   1.46,   1.45 }, //  0.50
                    new double[]{ 1.83,   1.83,   1.82,   1.73,   1.65,   1.58,   1.54,   1.46,   1.31,   1.34,   1.48,   1.46,   1.46,   1.46,   1.45 }, //  0.60
                    new double[]{ 1.83,   1.83,   1.83,   1.78,   1.72,   1.65,   1.60,   1.53,   1.44,   1.45,   1.49,   1.47,   1.47,   1.46,   1.45 }, //  0.70
                    new double[]{ 1.83,   1.83,   1.83,   1.82,   1.79,   1.72,   1.66,   1.60,   1.57,   1.55,   1.50,   1.47,   1.47,   1.46,   1.45 }, //  0.80
                    new double[]{ 1.83,   1.83,   1.83,   1.83,   1.81,   1.76,   1.71,   1.66,   1.61,   1.58,   1.50,   1.47,   1.47,   1.46,   1.45 }, //  0.90
                    new double[]{ 1.83,   1.83,   1.83,   1.83,   1.82,   1.81,   1.76,   1.70,   1.64,   1.60,   1.51,   1.48,   1.47,   1.46,   1.45 }, //  1.00
                    new double[]{ 1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.80,   1.75,   1.66,   1.62,   1.52,   1.49,   1.47,   1.46,   1.45 }, //  1.10
                    new double[]{ 1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.79,   1.70,   1.65,   1.53,   1.49,   1.48,   1.46,   1.45 }, //  1.20
                    new double[]{ 1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.82,   1.77,   1.71,   1.56,   1.51,   1.49,   1.46,   1.45 }, //  1.30
                    new double[]{ 1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.77,   1.60,   1.52,   1.50,   1.46,   1.45 }, //  1.40
                    new double[]{ 1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.79,   1.66,   1.55,   1.51,   1.46,   1.45 }, //  1.50
                    new double[]{ 1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.83,   1.81,   1.74,   1.58,   1.53,   1.46,   1.45 }, //  1.60
            };
    }
}
