using System;
using System.Drawing;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    /// <summary>
    /// Conversion between RGB colours and hue/saturation/lightness, each component from 0 to 1, and
    /// colour blends along the hue.
    /// </summary>
    public static class RGBHSL
    {
        public class HSL
        {
            public double H { get; set; }
            public double S { get; set; }
            public double L { get; set; }
        }

        public static HSL RGB_to_HSL(Color color)
        {
            // Channels scaled to 0..1, e.g. 255 gives 1.
            double r = color.R / 255d, g = color.G / 255d, b = color.B / 255d;
            double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
            var hsl = new HSL { L = (max + min) / 2 };
            double delta = max - min;
            // Grey: hue and saturation stay 0.
            if (delta == 0)
            {
                return hsl;
            }

            // For pure red (1, 0, 0): L = 0.5, not above 0.5, so S = 1 / (1 + 0) = 1.
            hsl.S = hsl.L > 0.5 ? delta / (2 - max - min) : delta / (max + min);
            // Hue in sixths; the +6 keeps the red sector non-negative. For magenta (1, 0, 1): (0 -
            // 1) / 1 + 6 = 5, so H = 5/6.
            double h = max == r ? (g - b) / delta + (g < b ? 6 : 0)
                     : max == g ? (b - r) / delta + 2
                     : (r - g) / delta + 4;
            hsl.H = h / 6;
            return hsl;
        }

        /// <summary>The colour is opaque; a hue outside 0..1 wraps round.</summary>
        public static Color HSL_to_RGB(HSL hsl)
        {
            // Wraps the hue: 1.25 gives 0.25 and -0.25 gives 0.75.
            double h = hsl.H - Math.Floor(hsl.H);
            double s = Clamp(hsl.S), l = Clamp(hsl.L);
            if (s == 0)
            {
                int grey = ToByte(l);
                return Color.FromArgb(grey, grey, grey);
            }

            double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
            double p = 2 * l - q;
            return Color.FromArgb(ToByte(Hue(p, q, h + 1d / 3)), ToByte(Hue(p, q, h)), ToByte(Hue(p, q, h - 1d / 3)));
        }

        /// <summary>
        /// Blends the hue from the first colour (fraction 0) to the second (fraction 1), keeping
        /// the first colour's saturation and lightness.
        /// </summary>
        public static Color GetColorInterpolate(Color minColor, Color maxColor, double fraction)
        {
            var min = RGB_to_HSL(minColor);
            var max = RGB_to_HSL(maxColor);
            // Straight blend of the numbers, not the shorter way round the wheel: red (0) to
            // magenta (5/6) passes through yellow, green and blue. A fraction outside 0..1
            // extrapolates, and HSL_to_RGB wraps the result.
            min.H += (max.H - min.H) * fraction;
            return HSL_to_RGB(min);
        }

        private static double Hue(double p, double q, double t)
        {
            // A single shift is enough: HSL_to_RGB passes t between -1/3 and 4/3.
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1d / 6) return p + (q - p) * 6 * t;
            if (t < 1d / 2) return q;
            if (t < 2d / 3) return p + (q - p) * (2d / 3 - t) * 6;
            return p;
        }

        private static double Clamp(double v) => Math.Max(0, Math.Min(1, v));

        /// <summary>
        /// Math.Round rounds halves to even, so 0.5 gives 127.5 and then 128.
        /// </summary>
        private static int ToByte(double v) => (int)Math.Round(Clamp(v) * 255);
    }
}
