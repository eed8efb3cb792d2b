/*
 * Looks up a coefficient from a fixed two-dimensional table indexed by weir base width and
 * effective head, and interpolates between the surrounding grid points. GetValue first finds the
 * bracketing column pair on the width axis and the bracketing row pair on the head axis. It then
 * moves those indices back inside the table at the edges and blends four table values, first
 * across width and then across head. The class holds no mutable state, and GetValue only reads the
 * arrays.
 */
using DALSARIO.Geometry;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public static class BCWInterpolator
    {        
        /// <summary>
        /// Column axis of bcwCoeff, in ascending order; the search in GetValue depends on that
        /// order.
        /// </summary>
        private static double[] weirBaseWidth = new double[] { 0.15, 0.20, 0.30, 0.40, 0.50, 0.60, 0.70, 0.80, 0.90, 1.00, 1.25, 1.50, 2.00, 3.00, 4.00 };
        /// <summary>
        /// Row axis of bcwCoeff, in ascending order, with one entry per row.
        /// </summary>
        private static double[] head = new double[] { 0.10, 0.15, 0.20, 0.30, 0.40, 0.50, 0.60, 0.70, 0.80, 0.90, 1.00, 1.10, 1.20, 1.30, 1.40, 1.50, 1.60 };
        /// <summary>
        /// 17 rows (one per head value) by 15 columns (one per base width), indexed as
        /// bcwCoeff[headIndex][widthIndex].
        /// </summary>
        private static double[][] bcwCoeff = new double[][]
        {
            new double[] { 1.59, 1.56, 1.50, 1.47, 1.45, 1.43, 1.42, 1.41, 1.40, 1.39, 1.37, 1.35, 1.36, 1.40, 1.45 },
            new double[] { 1.65, 1.60, 1.51, 1.48, 1.45, 1.44, 1.44, 1.44, 1.45, 1.45, 1.44, 1.43, 1.44, 1.45, 1.45 },
            new double[] { 1.73, 1.66, 1.54, 1.49, 1.46, 1.44, 1.44, 1.45, 1.46, 1.48, 1.48, 1.49, 1.49, 1.49, 1.45 },
            new double[] { 1.83, 1.77, 1.64, 1.56, 1.50, 1.47, 1.46, 1.46, 1.46, 1.47, 1.47, 1.48, 1.48, 1.48, 1.45 },
            new double[] { 1.83, 1.80, 1.74, 1.65, 1.57, 1.52, 1.49, 1.47, 1.46, 1.46, 1.47, 1.47, 1.47, 1.48, 1.45 },
            new double[] { 1.83, 1.82, 1.81, 1.74, 1.67, 1.60, 1.55, 1.51, 1.48, 1.48, 1.47, 1.46, 1.46, 1.46, 1.45 },
            new double[] { 1.83, 1.83, 1.82, 1.73, 1.65, 1.58, 1.54, 1.46, 1.31, 1.34, 1.48, 1.46, 1.46, 1.46, 1.45 },
            new double[] { 1.83, 1.83, 1.83, 1.78, 1.72, 1.65, 1.6, 1.53, 1.44, 1.45, 1.49, 1.47, 1.47, 1.46, 1.45 },
            new double[] { 1.83, 1.83, 1.83, 1.82, 1.79, 1.72, 1.66, 1.6, 1.57, 1.55, 1.50, 1.47, 1.47, 1.46, 1.45 },
            new double[] { 1.83, 1.83, 1.83, 1.83, 1.81, 1.76, 1.71, 1.66, 1.61, 1.58, 1.50, 1.47, 1.47, 1.46, 1.45 },
            new double[] { 1.83, 1.83, 1.83, 1.83, 1.82, 1.81, 1.76, 1.70, 1.64, 1.60, 1.51, 1.48, 1.47, 1.46, 1.45 },
            new double[] { 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.80, 1.75, 1.66, 1.62, 1.52, 1.49, 1.47, 1.46, 1.45 },
            new double[] { 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.79, 1.70, 1.65, 1.53, 1.49, 1.48, 1.46, 1.45 },
            new double[] { 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.82, 1.77, 1.71, 1.56, 1.51, 1.49, 1.46, 1.45 },
            new double[] { 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.77, 1.6, 1.52, 1.50, 1.46, 1.45 },
            new double[] { 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.79, 1.66, 1.55, 1.51, 1.46, 1.45 },
            new double[] { 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.83, 1.81, 1.74, 1.58, 1.53, 1.46, 1.45 }
        };

        /// <summary>
        /// Example: width 0.25 with head 0.10 brackets columns 1 and 2 and hits row 0 exactly. Then
        /// k = (0.30 - 0.25) / 0.10 = 0.5, so z1 = 1.50 - (1.50 - 1.56) * 0.5 = 1.53, and because
        /// there is only one row the result is 1.53.
        /// </summary>
        public static double GetValue(double baseWeirWidth, double effectiveHead)
        {
            // These defaults point past the last column and are kept when the width exceeds every
            // entry; the edge handling below moves them back into range.
            int x1 = weirBaseWidth.Length - 1, x2 = weirBaseWidth.Length;
            for (int i = 0; i < weirBaseWidth.Length; i++)
            {
                if (weirBaseWidth[i] == baseWeirWidth)
                {
                    x1 = x2 = i;
                    break;
                }

                // The first entry above the input means the pair straddles it. When that is entry
                // 0, x1 becomes -1, which marks a width below the table.
                if (weirBaseWidth[i] > baseWeirWidth)
                {
                    x1 = i - 1;
                    x2 = i;
                    break;
                }
            }

            int y1 = head.Length - 1, y2 = head.Length;
            for (int i = 0; i < head.Length; i++)
            {
                if (head[i] == effectiveHead)
                {
                    y1 = y2 = i;
                    break;
                }

                if (head[i] > effectiveHead)
                {
                    y1 = i - 1;
                    y2 = i;
                    break;
                }
            }

            // An exact hit on both axes returns the table entry with no arithmetic.
            if (x1 == x2 && y1 == y2)
            {
                return bcwCoeff[y1][x1];
            }

            // For a width below the table, the first two columns are used, so the formula below
            // extrapolates linearly.
            if (x1 < 0)
            {
                x1 = 0;
                x2 = 1;
            }
            // A head below the table is not extrapolated: both rows collapse to row 0, so that
            // row's values are used as they are.
            if (y1 < 0)
            {
                y1 = y2 = 0;
            }
            // For a width above the table, e.g. 5.0, columns 13 and 14 (3.00 and 4.00) give k = (4
            // - 5) / 1 = -1, which extends the last segment.
            if (x2 > weirBaseWidth.Length - 1)
            {
                x1 = weirBaseWidth.Length - 2;
                x2 = weirBaseWidth.Length - 1;
            }
            // A head above the table extrapolates from the last two rows in the same way.
            if (y2 > head.Length - 1)
            {
                y1 = head.Length - 2;
                y2 = head.Length - 1;
            }

            var z11 = bcwCoeff[y1][x1];
            var z12 = bcwCoeff[y1][x2];
            var z21 = bcwCoeff[y2][x1];
            var z22 = bcwCoeff[y2][x2];
            double k;
            var difference = weirBaseWidth[x2] - weirBaseWidth[x1];
            // k is the fraction of the way from x2 back toward x1. A zero span (exact width match)
            // gives k = 0, so z1 takes column x2, which is then the same column as x1.
            k = difference == 0 ? 0 : (weirBaseWidth[x2] - baseWeirWidth) / difference;
            var z1 = z12 - (z12 - z11) * k;
            var z2 = z22 - (z22 - z21) * k;
            difference = head[y2] - head[y1];
            k = difference == 0 ? 0 : (head[y2] - effectiveHead) / difference;
            // The second pass blends the two width-interpolated values across head, with k
            // measured the same way.
            var z = z2 - (z2 - z1) * k;
            return z;
        }        
    }
}
