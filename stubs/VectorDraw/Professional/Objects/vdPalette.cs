// Stand-in for VectorDraw's colour palette (VectorDraw.Professional.vdObjects.vdPalette): the 256
// indexed colours of the CAD colour index, worked out from the index. Own code written from the
// callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdObjects
{
    public class vdPalette : vdPrimary
    {
        private readonly List<vdColor> colors = new List<vdColor>();

        public vdPalette() { SetDefault(); }

        public Color Background { get; set; } = Color.Black;
        public Color Forground { get; set; } = Color.White;
        public int Count => colors.Count;
        public vdColor this[int index] => colors[index];

        /// <summary>The 256 colours of the colour index.</summary>
        public void SetDefault()
        {
            colors.Clear();
            for (int i = 0; i < 256; i++) colors.Add(new vdColor(IndexColor(i)));
        }

        public void RemoveAll() => colors.Clear();
        public void AddSystemColorItem(Color color) => colors.Add(new vdColor(color));

        /// <summary>Sets the background and makes the foreground the colour that shows on it.</summary>
        public void SetBkColorFixForground(Color color)
        {
            Background = color;
            Forground = color.GetBrightness() > 0.5f ? Color.Black : Color.White;
        }

        public vdGdiPenStyles AsSystemPalette()
        {
            var res = new vdGdiPenStyles();
            foreach (var c in colors) res.Add(new vdGdiPenStyle(c.SystemColor, c.AlphaBlending));
            return res;
        }

        /// <summary>The index of the colour nearest (in RGB) to the given one.</summary>
        internal int MatchColor(Color color)
            => Enumerable.Range(0, colors.Count).OrderBy(i => Distance(colors[i].SystemColor, color)).FirstOrDefault();

        private static int Distance(Color a, Color b) => (a.R - b.R) * (a.R - b.R) + (a.G - b.G) * (a.G - b.G) + (a.B - b.B) * (a.B - b.B);

        /// <summary>
        /// The colour of a CAD colour index: 1-9 are the standard colours, 10-249 run through 24
        /// hues in groups of ten (full and pale, at five brightness steps), 250-255 are greys.
        /// </summary>
        internal static Color IndexColor(int index)
        {
            Color[] standard = { Color.Black, Color.FromArgb(255, 0, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(0, 255, 0), Color.FromArgb(0, 255, 255),
                                 Color.FromArgb(0, 0, 255), Color.FromArgb(255, 0, 255), Color.FromArgb(255, 255, 255), Color.FromArgb(128, 128, 128), Color.FromArgb(192, 192, 192) };
            if (index < 10) return standard[Math.Max(0, index)];
            if (index >= 250) { int g = 51 + (index - 250) * 204 / 5; return Color.FromArgb(g, g, g); }
            double hue = (index / 10 - 1) * 15.0;
            double[] brightness = { 1.0, 0.65, 0.5, 0.3, 0.15 };
            double v = brightness[(index % 10) / 2];
            double s = index % 2 == 0 ? 1.0 : 0.5;
            double c = v * s, x = c * (1 - Math.Abs(hue / 60 % 2 - 1)), m = v - c;
            double r, gr, b;
            if (hue < 60) { r = c; gr = x; b = 0; }
            else if (hue < 120) { r = x; gr = c; b = 0; }
            else if (hue < 180) { r = 0; gr = c; b = x; }
            else if (hue < 240) { r = 0; gr = x; b = c; }
            else if (hue < 300) { r = x; gr = 0; b = c; }
            else { r = c; gr = 0; b = x; }
            return Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((gr + m) * 255), (int)Math.Round((b + m) * 255));
        }
    }
}
