using System;
using System.Linq;

namespace DALSARIO.Geometry.Interpolation
{
    /// <summary>
    /// Value is indexed [row, col]. RowHeader and ColHeader must be ascending, because the interval
    /// search scans from the first element upward.
    /// </summary>
    public class BilinearInterpolation
    {
        /// <summary>
        /// Rows of Value
        /// </summary>
        public double[] RowHeader { get; }

        /// <summary>
        /// Cols of Value
        /// </summary>
        public double[] ColHeader { get; }

        /// <summary>
        /// Value of z(x,y), which correlated by RowHeader x and ColHeader y.
        /// </summary>
        public double[,] Value { get; }

        public BilinearInterpolation(double[] rowHeader, double[] colHeader, double[,] value)
        {
            this.RowHeader = rowHeader;
            this.ColHeader = colHeader;
            this.Value = value;
        }

        /// <summary>
        /// Interpolate with row, x and col, y => z
        /// </summary>
        /// <param name="colValue"></param>
        /// <param name="rowValue"></param>
        /// <returns></returns>
        public double Interpolate(double colValue, double rowValue)
        {

            // Inputs outside the grid are clamped to the edge, not extrapolated. With ColHeader
            // {0, 10, 20}, an input of 25 becomes 20. Note the argument order: column first, then
            // row.
            double colVal = Math.Min(ColHeader.Max(), Math.Max(colValue, ColHeader.Min()));//  Limit bound
            double rowVal = Math.Min(RowHeader.Max(), Math.Max(rowValue, RowHeader.Min()));

            //1. Find index i and j for data(i,j), for non-grid data, use linear interpolation
            //2. Interpolate 
            /*
             * CD
             * AB
             */
            var colsUpperLower = GetUpperLowerLimit(ColHeader, colVal);
            var rowsUpperLower = GetUpperLowerLimit(RowHeader, rowVal);

            double vA = Value[rowsUpperLower.Item1, colsUpperLower.Item1];
            double vB = Value[rowsUpperLower.Item2, colsUpperLower.Item1];
            double vC = Value[rowsUpperLower.Item1, colsUpperLower.Item2];
            double vD = Value[rowsUpperLower.Item2, colsUpperLower.Item2];

            // Ratios lie between 0 and 1 within the cell. Two equal adjacent header values give
            // 0/0, which is NaN.
            double xRatio = (colVal - ColHeader[colsUpperLower.Item1]) / (ColHeader[colsUpperLower.Item2] - ColHeader[colsUpperLower.Item1]);
            double yRatio = (rowVal - RowHeader[rowsUpperLower.Item1]) / (RowHeader[rowsUpperLower.Item2] - RowHeader[rowsUpperLower.Item1]);
            // Example: both headers are {0, 10} and Value is [[0, 10], [20, 30]]. At col 5, row 5
            // both ratios are 0.5, and the result is 0 + 20·0.5 + 10·0.5 + 0 = 15.
            double z = GetInterpolatedPoint(yRatio, xRatio, vA,vC, vB, vD);

            return z;
        }

        //Internal calculation for every 
        private static double GetInterpolatedPoint(double rowVal, double colVal, double upperLeft, double upperRight, double lowerLeft, double lowerRight)
        {
            /*
             * Formulas from wikipedia
             * [ 1  0  0  0] [a]   [       z(0,0)(=upperLeft)]  0,0
             * [-1  0  1  0] [b]   [       z(0,1)            ]  0,1
             * [-1  1  0  0] [c] = [       z(1,0)            ]  1,0
             * [ 1 -1 -1  1] [d]   [       z(1,1)(=lowerRight]  1,1
             */
            double a = upperLeft;
            double b = lowerLeft - a;
            double c = upperRight - a;
            double d = lowerRight - (a + c + b);
            // At the corners this returns the corner values exactly: (0,0) gives a, (1,0) gives
            // lowerLeft, (0,1) gives upperRight.
            return a + b * rowVal + c * colVal + d * rowVal * colVal;

        }

        /// <summary>
        /// Returns the first interval containing the value. A value equal to an interior header
        /// takes the lower interval: with {0, 10, 20}, 10 gives (0, 1).
        /// </summary>
        private static Tuple<int, int> GetUpperLowerLimit(double[] source, double value)
        {
            if (value < source[0])
                return new Tuple<int, int>(0, 1);
            for (int i = 0; i < source.Length - 1; i++)
            {
                if (value >= source[i] && value <= source[i + 1])
                    return new Tuple<int, int>(i, i + 1);
            }
            return new Tuple<int, int>(source.Length - 1, source.Length);
        }

    }
}
