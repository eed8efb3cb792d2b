/*
 * Stores a pair of end colors for a value range as eight integer ARGB channel fields, and MaxColor
 * and MinColor rebuild them as Color values on each read. GenerateRange fills the fields through
 * SetColor, so a default instance reads as transparent black at both ends. The private helpers
 * convert colors to HSL with RGBHSL, move each component along a line through the midpoint of the
 * two colors scaled by zmin and zmax, and convert back. GetColorInterpolate blends only the hue.
 */
using System.Drawing;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    /// <summary>
    /// 各结果图形对应的颜色范围
    /// </summary>
    public struct ColorRange
    {


        /// <summary>
        /// Channels are kept as int and need to stay in 0..255, because Color.FromArgb throws
        /// ArgumentException outside that range.
        /// </summary>
        public int argbMaxA;
        public int argbMinA;
        public int argbMaxB;
        public int argbMinB;
        public int argbMaxG;
        public int argbMinG;
        public int argbMaxR;
        public int argbMinR;

        /// <summary>
        /// 正值的颜色渐变
        /// </summary>
        public Color MaxColor => Color.FromArgb(argbMaxA, argbMaxR, argbMaxG, argbMaxB);

        public Color MinColor => Color.FromArgb(argbMinA, argbMinR, argbMinG, argbMinB);
        /// <summary>
        /// 生成颜色范围
        /// </summary>
        public void GenerateRange(double zmax,
            double zmin, Color maxColor, Color minColor)
        {
            SetColor(maxColor, minColor);

        }


        /// <summary>
        /// 处理正数最大值颜色
        /// </summary>
        private Color AdjustTheMaximm(Color maxPositiveColor,
            Color minPositiveColor, double zmax, double zmin)
        {
            // An empty range returns the max color unchanged, without any HSL conversion.
            if (zmax == zmin)
            {
                return maxPositiveColor;
            }

            var maxColorHSL = RGBHSL.RGB_to_HSL(maxPositiveColor);
            var minColorHSL = RGBHSL.RGB_to_HSL(minPositiveColor);
            RGBHSL.HSL adjustedpeakColorHSL = new RGBHSL.HSL()
            {
                H = GetHSLComponentForMax(minColorHSL.H, maxColorHSL.H, zmin, zmax),
                L = GetHSLComponentForMax(minColorHSL.L, maxColorHSL.L, zmin, zmax),
                S = GetHSLComponentForMax(minColorHSL.S, maxColorHSL.S, zmin, zmax),
            };
            Color adjustedmaxPositiveColor = RGBHSL.HSL_to_RGB(adjustedpeakColorHSL);

            return adjustedmaxPositiveColor;
        }

        private double GetHSLComponentForMax(double minH, double maxH,
            double zmin, double zmax)
        {
            // Returns the midpoint plus zmax times half the spread divided by zmin, so zmin =
            // -zmax lands exactly on maxH. Example: minH 0.2, maxH 0.6, zmin -10, zmax 5 give
            // average 0.4, slope 0.02 and result 0.5. A narrower positive side therefore pulls the
            // value back toward the midpoint. A zmin of zero makes the double division yield
            // infinity or NaN rather than throw.
            double averageValue = (minH + maxH) / 2;

            double slopeH = (minH - maxH) / (2 * zmin);
            return zmax * slopeH + averageValue; ;

        }


        private int GetArgbComponentForMax(double zmin, int maxComponent,
            int minComponent, double zmax)
        {
            // Equal components would make the spread zero and the slope infinite, so the component
            // is returned as is.
            if (maxComponent == minComponent)
            {
                return maxComponent;
            }
            // Builds a line through (maxComponent, zmax) with slope -2*zmin over the channel
            // spread, then inverts it at zmax, which gives back maxComponent up to rounding.
            // Example: zmin -10 with components 200 and 100 gives slope 0.2 and b = zmax - 40, so
            // 40 / 0.2 = 200. The int cast truncates.
            double slope = -2 * zmin / (maxComponent - minComponent);
            double b = zmax - slope * maxComponent;
            return (int)((zmax - b) / slope);
        }
        /// <summary>
        /// 处理正数最小值颜色
        /// </summary>
        private Color AdjustTheMinimum(Color maxPositiveColor,
            Color minPositiveColor, double zmax, double zmin)
        {
            var maxColorHSL = RGBHSL.RGB_to_HSL(maxPositiveColor);
            var minColorHSL = RGBHSL.RGB_to_HSL(minPositiveColor);
            RGBHSL.HSL adjustedpeakColorHSL = new RGBHSL.HSL()
            {
                H = GetHSLForMin(minColorHSL.H, maxColorHSL.H, zmax, zmin),
                L = GetHSLForMin(minColorHSL.L, maxColorHSL.L, zmax, zmin),
                S = GetHSLForMin(minColorHSL.S, maxColorHSL.S, zmax, zmin),
            };
            Color adjustedminPositiveColor = RGBHSL.HSL_to_RGB(adjustedpeakColorHSL);
            return adjustedminPositiveColor;
        }

        private double GetHSLForMin(double hslMin, double hslMax,
            double zmax, double zmin)
        {

            double averageValue = (hslMin + hslMax) / 2;
            // Mirrors GetHSLComponentForMax: midpoint plus zmin times half the spread over zmax,
            // so zmin = -zmax returns hslMin. Example: 0.2 and 0.6 with zmax 10 and zmin -5 give
            // 0.4 - 0.1 = 0.3.
            double slope = (hslMax - hslMin) / (2 * zmax);

            return zmin * slope + averageValue;
        }
        /// <summary>
        /// 处理最小值颜色
        /// </summary>
        private int GetArgbComponentForMin(double zmax, int maxComponent,
            int minComponent, double zmin)
        {
            if (maxComponent == minComponent)
            {
                return maxComponent;
            }
            // Uses a line with slope 2*zmax over the spread, evaluated at zmin. Example: zmax 10,
            // zmin -10 and components 200 and 100 give slope 0.2 and b = -30, so (-10 + 30) / 0.2
            // = 100, the min component.
            double slope = 2 * zmax / (maxComponent - minComponent);
            double b = zmax - slope * maxComponent;
            return (int)((zmin - b) / slope);

        }
        private static Color GetColorInterpolate(Color minPositiveColor,
            Color maxPositiveColor, double currentLevel)
        {
            var maxColorHSL = RGBHSL.RGB_to_HSL(maxPositiveColor);
            var minColorHSL = RGBHSL.RGB_to_HSL(minPositiveColor);
            // Only hue is interpolated; saturation and lightness come from the min color.
            // currentLevel 0 gives the min hue, 1 the max hue and 0.5 the midpoint, while values
            // outside 0..1 extrapolate.
            var ColorH = minColorHSL.H + (maxColorHSL.H - minColorHSL.H) * currentLevel;

            minColorHSL.H = ColorH;
            return RGBHSL.HSL_to_RGB(minColorHSL);
        }

        private void SetColor(Color maxPositiveColor, Color minPositiveColor)
        {
            // Copies each channel so the struct holds plain ints, which MaxColor and MinColor
            // rebuild from.
            argbMaxA = maxPositiveColor.A;
            argbMinA = minPositiveColor.A;
            argbMaxB = maxPositiveColor.B;
            argbMinB = minPositiveColor.B;
            argbMaxG = maxPositiveColor.G;
            argbMinG = minPositiveColor.G;
            argbMaxR = maxPositiveColor.R;
            argbMinR = minPositiveColor.R;
        }
    }
}
