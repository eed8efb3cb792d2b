/*
 * Builds a fixed two-way table of factors over 12 slope lengths and 21 slope steepness values and
 * reads it by bilinear interpolation. The constructor allocates the three arrays and fills them
 * through LoadDefault, and nothing else writes them, so every instance holds the same table.
 * Interpolate clamps both inputs into the table's range and finds the bracketing knots on each
 * axis with GetUpperLowerLimit. It then takes the four surrounding cells and blends them in
 * GetInterpolatedPoint by the fractional position along each axis.
 */
using System;
using System.Linq;

namespace DALSARIO.PondCAD.Data.Parameters.ESCP
{
    public class LSFactors
    {
        /// <summary>
        /// Knots for the length axis, ascending from 2 to 300; an index here is the second index of
        /// Value.
        /// </summary>
        private double[] SlopeLength { get; }
        /// <summary>
        /// Knots for the steepness axis, ascending from 0.1 to 100; an index here is the first
        /// index of Value.
        /// </summary>
        private double[] SlopeSteepness { get; }
        /// <summary>
        /// Table indexed [steepness index, length index], 21 by 12, matching the two knot arrays;
        /// the get-only properties fix the arrays at construction, while their contents are filled
        /// by LoadDefault.
        /// </summary>
        private double[,] Value { get; }

        public LSFactors()
        {
            SlopeLength = new double[12];
            SlopeSteepness = new double[21];
            Value = new double[21, 12];
            // Must follow the allocations above, since LoadDefault writes into the existing arrays
            // by index.
            LoadDefault();
        }

        /// <summary>
        /// Inputs outside the knot range are pinned to the nearest edge, so the result never
        /// extrapolates: length 1000 is read as 300 and steepness 0.05 as 0.1.
        /// </summary>
        public double Interpolate(double length, double steepness)
        {
            // Without this return, the clamping below would turn (0, 0) into (2, 0.1) and return
            // the corner cell 0.043. Only the exact pair is caught: length 0 with steepness 5 is
            // clamped to length 2 and interpolated normally.
            if (length == 0 && steepness == 0) return 0;

            // Clamping into [min, max] of each axis also guarantees that GetUpperLowerLimit finds
            // a bracketing segment inside its loop.
            double x = Math.Min(SlopeLength.Max(), Math.Max(length, SlopeLength.Min()));
            double y = Math.Min(SlopeSteepness.Max(), Math.Max(steepness, SlopeSteepness.Min()));

            // Item1 is the lower knot index and Item2 the upper; xIdx indexes SlopeLength (Value's
            // second index) and yIdx indexes SlopeSteepness (Value's first index).
            Tuple<int, int> xIdx = GetUpperLowerLimit(SlopeLength, x);
            Tuple<int, int> yIdx = GetUpperLowerLimit(SlopeSteepness, y);

            // In D_r_c the first digit picks the lower (0) or upper (1) steepness row, and the
            // second digit picks the lower or upper length column.
            double D_0_0 = Value[yIdx.Item1, xIdx.Item1];
            double D_1_0 = Value[yIdx.Item2, xIdx.Item1];
            double D_0_1 = Value[yIdx.Item1, xIdx.Item2];
            double D_1_1 = Value[yIdx.Item2, xIdx.Item2];

            // Fraction along the length axis, 0 at the lower knot and 1 at the upper; length 7.5
            // between knots 5 and 10 gives (7.5 - 5) / 5 = 0.5.
            double percentRow = (x - SlopeLength[xIdx.Item1]) / (SlopeLength[xIdx.Item2] - SlopeLength[xIdx.Item1]);
            // Fraction along the steepness axis; steepness 0.3 between knots 0.1 and 0.5 gives 0.2
            // / 0.4 = 0.5.
            double percentCol = (y - SlopeSteepness[yIdx.Item1]) / (SlopeSteepness[yIdx.Item2] - SlopeSteepness[yIdx.Item1]);

            // The steepness fraction is passed as rowVal and the length fraction as colVal, which
            // matches the corner layout: rows run along steepness and columns along length.
            // Swapping them would pair each fraction with the wrong pair of corners.
            return GetInterpolatedPoint(percentCol, percentRow, D_0_0, D_0_1, D_1_0, D_1_1);
        }

        /// <summary>
        /// Computes the blend as A + B·r + C·c + D·r·c with r and c in [0, 1]. It returns upperLeft
        /// at r = c = 0, lowerLeft at r = 1, c = 0, upperRight at r = 0, c = 1 and lowerRight at r
        /// = c = 1, so each corner is reproduced exactly.
        /// </summary>
        private static double GetInterpolatedPoint(double rowVal, double colVal, double upperLeft, double upperRight,
            double lowerLeft, double lowerRight)
        {
            double A = upperLeft;
            double B = lowerLeft - A;
            double C = upperRight - A;
            // D is the cross term lowerRight - lowerLeft - upperRight + upperLeft. For length 7.5
            // and steepness 0.3 the corners give A = 0.052, B = 0.015, C = 0.007 and D = 0.002, so
            // the result is 0.052 + 0.0075 + 0.0035 + 0.0005 = 0.0635.
            double D = lowerRight - (A + C + B);

            return A + (B * rowVal) + (C * colVal) + (D * rowVal * colVal);
        }

        /// <summary>
        /// Returns (i, i + 1) for the first segment of the ascending array that contains value,
        /// ends included. A value on an inner knot lands in the lower segment as its upper end: 5
        /// in SlopeLength gives (0, 1) with fraction 1, and the maximum 300 gives (10, 11).
        /// </summary>
        private static Tuple<int, int> GetUpperLowerLimit(double[] source, double value)
        {
            // Below the first knot the first segment is used; because Interpolate clamps its
            // inputs first, calls from Interpolate never reach this branch.
            if (value < source[0])
            {
                return new Tuple<int, int>(0, 1);
            }
            for (int i = 0; i < source.Length - 1; i++)
            {
                if (value >= source[i] && value <= source[i+1])
                {
                    return new Tuple<int, int>(i, i + 1);
                }
            }
            return new Tuple<int, int>(source.Length - 1, source.Length);
        }

        /// <summary>
        /// Both knot arrays must stay strictly ascending, because GetUpperLowerLimit scans them in
        /// order and Interpolate divides by the gap between neighbouring knots.
        /// </summary>
        private void LoadDefault()
        {
            SlopeLength[0] = 2;
            SlopeLength[1] = 5;
            SlopeLength[2] = 10;
            SlopeLength[3] = 15;
            SlopeLength[4] = 25;
            SlopeLength[5] = 50;
            SlopeLength[6] = 75;
            SlopeLength[7] = 100;
            SlopeLength[8] = 150;
            SlopeLength[9] = 200;
            SlopeLength[10] = 250;
            SlopeLength[11] = 300;

            SlopeSteepness[0] = 0.1;
            SlopeSteepness[1] = 0.5;
            SlopeSteepness[2] = 1;
            SlopeSteepness[3] = 2;
            SlopeSteepness[4] = 3;
            SlopeSteepness[5] = 4;
            SlopeSteepness[6] = 5;
            SlopeSteepness[7] = 6;
            SlopeSteepness[8] = 8;
            SlopeSteepness[9] = 10;
            SlopeSteepness[10] = 15;
            SlopeSteepness[11] = 20;
            SlopeSteepness[12] = 25;
            SlopeSteepness[13] = 30;
            SlopeSteepness[14] = 40;
            SlopeSteepness[15] = 50;
            SlopeSteepness[16] = 60;
            SlopeSteepness[17] = 70;
            SlopeSteepness[18] = 80;
            SlopeSteepness[19] = 90;
            SlopeSteepness[20] = 100;

            // Each block below is one steepness row (first index 0 to 20) holding 12 values, one
            // per length knot in SlopeLength order.
            Value[0, 0] = 0.043;
            Value[0, 1] = 0.052;
            Value[0, 2] = 0.059;
            Value[0, 3] = 0.064;
            Value[0, 4] = 0.071;
            Value[0, 5] = 0.082;
            Value[0, 6] = 0.089;
            Value[0, 7] = 0.094;
            Value[0, 8] = 0.102;
            Value[0, 9] = 0.108;
            Value[0, 10] = 0.113;
            Value[0, 11] = 0.117;

            Value[1, 0] = 0.055;
            Value[1, 1] = 0.067;
            Value[1, 2] = 0.076;
            Value[1, 3] = 0.083;
            Value[1, 4] = 0.092;
            Value[1, 5] = 0.106;
            Value[1, 6] = 0.114;
            Value[1, 7] = 0.121;
            Value[1, 8] = 0.131;
            Value[1, 9] = 0.139;
            Value[1, 10] = 0.146;
            Value[1, 11] = 0.151;

            Value[2, 0] = 0.057;
            Value[2, 1] = 0.075;
            Value[2, 2] = 0.093;
            Value[2, 3] = 0.105;
            Value[2, 4] = 0.122;
            Value[2, 5] = 0.15;
            Value[2, 6] = 0.17;
            Value[2, 7] = 0.185;
            Value[2, 8] = 0.209;
            Value[2, 9] = 0.228;
            Value[2, 10] = 0.243;
            Value[2, 11] = 0.257;

            Value[3, 0] = 0.089;
            Value[3, 1] = 0.117;
            Value[3, 2] = 0.144;
            Value[3, 3] = 0.163;
            Value[3, 4] = 0.19;
            Value[3, 5] = 0.234;
            Value[3, 6] = 0.264;
            Value[3, 7] = 0.288;
            Value[3, 8] = 0.325;
            Value[3, 9] = 0.354;
            Value[3, 10] = 0.379;
            Value[3, 11] = 0.4;

            Value[4, 0] = 0.127;
            Value[4, 1] = 0.167;
            Value[4, 2] = 0.206;
            Value[4, 3] = 0.233;
            Value[4, 4] = 0.271;
            Value[4, 5] = 0.334;
            Value[4, 6] = 0.377;
            Value[4, 7] = 0.411;
            Value[4, 8] = 0.464;
            Value[4, 9] = 0.506;
            Value[4, 10] = 0.541;
            Value[4, 11] = 0.572;

            Value[5, 0] = 0.135;
            Value[5, 1] = 0.195;
            Value[5, 2] = 0.257;
            Value[5, 3] = 0.302;
            Value[5, 4] = 0.371;
            Value[5, 5] = 0.489;
            Value[5, 6] = 0.575;
            Value[5, 7] = 0.646;
            Value[5, 8] = 0.759;
            Value[5, 9] = 0.852;
            Value[5, 10] = 0.932;
            Value[5, 11] = 1.002;

            Value[6, 0] = 0.138;
            Value[6, 1] = 0.218;
            Value[6, 2] = 0.308;
            Value[6, 3] = 0.377;
            Value[6, 4] = 0.487;
            Value[6, 5] = 0.688;
            Value[6, 6] = 0.843;
            Value[6, 7] = 0.973;
            Value[6, 8] = 1.192;
            Value[6, 9] = 1.376;
            Value[6, 10] = 1.539;
            Value[6, 11] = 1.686;

            Value[7, 0] = 0.173;
            Value[7, 1] = 0.273;
            Value[7, 2] = 0.387;
            Value[7, 3] = 0.474;
            Value[7, 4] = 0.612;
            Value[7, 5] = 0.865;
            Value[7, 6] = 1.059;
            Value[7, 7] = 1.223;
            Value[7, 8] = 1.498;
            Value[7, 9] = 1.73;
            Value[7, 10] = 1.934;
            Value[7, 11] = 2.119;

            Value[8, 0] = 0.255;
            Value[8, 1] = 0.404;
            Value[8, 2] = 0.571;
            Value[8, 3] = 0.699;
            Value[8, 4] = 0.903;
            Value[8, 5] = 1.277;
            Value[8, 6] = 1.564;
            Value[8, 7] = 1.806;
            Value[8, 8] = 2.212;
            Value[8, 9] = 2.554;
            Value[8, 10] = 2.855;
            Value[8, 11] = 3.128;

            Value[9, 0] = 0.353;
            Value[9, 1] = 0.559;
            Value[9, 2] = 0.79;
            Value[9, 3] = 0.968;
            Value[9, 4] = 1.25;
            Value[9, 5] = 1.767;
            Value[9, 6] = 2.165;
            Value[9, 7] = 2.499;
            Value[9, 8] = 3.061;
            Value[9, 9] = 3.535;
            Value[9, 10] = 3.952;
            Value[9, 11] = 4.329;

            Value[10, 0] = 0.525;
            Value[10, 1] = 0.909;
            Value[10, 2] = 1.378;
            Value[10, 3] = 1.757;
            Value[10, 4] = 2.388;
            Value[10, 5] = 3.619;
            Value[10, 6] = 4.616;
            Value[10, 7] = 5.486;
            Value[10, 8] = 6.997;
            Value[10, 9] = 8.315;
            Value[10, 10] = 9.506;
            Value[10, 11] = 10.605;

            Value[11, 0] = 0.848;
            Value[11, 1] = 1.47;
            Value[11, 2] = 2.228;
            Value[11, 3] = 2.841;
            Value[11, 4] = 3.86;
            Value[11, 5] = 5.851;
            Value[11, 6] = 7.463;
            Value[11, 7] = 8.869;
            Value[11, 8] = 11.311;
            Value[11, 9] = 13.442;
            Value[11, 10] = 15.368;
            Value[11, 11] = 17.145;

            Value[12, 0] = 1.249;
            Value[12, 1] = 2.164;
            Value[12, 2] = 3.279;
            Value[12, 3] = 4.183;
            Value[12, 4] = 5.683;
            Value[12, 5] = 8.613;
            Value[12, 6] = 10.986;
            Value[12, 7] = 13.055;
            Value[12, 8] = 16.651;
            Value[12, 9] = 19.788;
            Value[12, 10] = 22.623;
            Value[12, 11] = 25.239;

            Value[13, 0] = 1.726;
            Value[13, 1] = 2.991;
            Value[13, 2] = 4.533;
            Value[13, 3] = 5.782;
            Value[13, 4] = 7.855;
            Value[13, 5] = 11.906;
            Value[13, 6] = 15.185;
            Value[13, 7] = 18.046;
            Value[13, 8] = 23.017;
            Value[13, 9] = 27.353;
            Value[13, 10] = 31.272;
            Value[13, 11] = 34.887;

            Value[14, 0] = 2.911;
            Value[14, 1] = 5.045;
            Value[14, 2] = 7.646;
            Value[14, 3] = 9.752;
            Value[14, 4] = 13.25;
            Value[14, 5] = 20.083;
            Value[14, 6] = 25.614;
            Value[14, 7] = 30.44;
            Value[14, 8] = 38.824;
            Value[14, 9] = 46.139;
            Value[14, 10] = 52.749;
            Value[14, 11] = 58.846;

            Value[15, 0] = 4.404;
            Value[15, 1] = 7.631;
            Value[15, 2] = 11.567;
            Value[15, 3] = 14.753;
            Value[15, 4] = 20.044;
            Value[15, 5] = 30.382;
            Value[15, 6] = 38.749;
            Value[15, 7] = 46.05;
            Value[15, 8] = 58.733;
            Value[15, 9] = 69.798;
            Value[15, 10] = 79.798;
            Value[15, 11] = 89.023;

            Value[16, 0] = 6.204;
            Value[16, 1] = 10.751;
            Value[16, 2] = 16.296;
            Value[16, 3] = 20.784;
            Value[16, 4] = 28.239;
            Value[16, 5] = 42.802;
            Value[16, 6] = 54.59;
            Value[16, 7] = 64.875;
            Value[16, 8] = 82.744;
            Value[16, 9] = 98.333;
            Value[16, 10] = 112.42;
            Value[16, 11] = 125.416;

            Value[17, 0] = 8.312;
            Value[17, 1] = 14.404;
            Value[17, 2] = 21.833;
            Value[17, 3] = 27.846;
            Value[17, 4] = 37.833;
            Value[17, 5] = 57.344;
            Value[17, 6] = 73.138;
            Value[17, 7] = 86.917;
            Value[17, 8] = 110.856;
            Value[17, 9] = 131.741;
            Value[17, 10] = 150.615;
            Value[17, 11] = 168.026;

            Value[18, 0] = 10.728;
            Value[18, 1] = 18.59;
            Value[18, 2] = 28.177;
            Value[18, 3] = 35.938;
            Value[18, 4] = 48.827;
            Value[18, 5] = 74.008;
            Value[18, 6] = 94.391;
            Value[18, 7] = 112.174;
            Value[18, 8] = 143.07;
            Value[18, 9] = 170.025;
            Value[18, 10] = 194.383;
            Value[18, 11] = 216.854;

            Value[19, 0] = 13.451;
            Value[19, 1] = 23.309;
            Value[19, 2] = 35.329;
            Value[19, 3] = 45.06;
            Value[19, 4] = 61.221;
            Value[19, 5] = 92.793;
            Value[19, 6] = 118.35;
            Value[19, 7] = 140.648;
            Value[19, 8] = 179.386;
            Value[19, 9] = 213.182;
            Value[19, 10] = 243.723;
            Value[19, 11] = 271.898;

            Value[20, 0] = 16.482;
            Value[20, 1] = 28.56;
            Value[20, 2] = 43.289;
            Value[20, 3] = 55.212;
            Value[20, 4] = 75.014;
            Value[20, 5] = 113.7;
            Value[20, 6] = 145.016;
            Value[20, 7] = 172.337;
            Value[20, 8] = 219.803;
            Value[20, 9] = 261.214;
            Value[20, 10] = 298.637;
            Value[20, 11] = 333.159;
        }
    }
}
