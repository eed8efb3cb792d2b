// Stand-ins for VectorDraw's render styles (VectorDraw.Render: vdGdiPenStyle, vdGdiPenStyles,
// grTextStyle, grTextStyleExtra): a pen keeps its colour and width; a text style gives font
// metrics taken from the style's height (no font files are read). Own code written from the callers.
using System.Drawing;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Render
{
    public class vdGdiPenStyle
    {
        public enum GradientType { }

        public vdGdiPenStyle() { }
        public vdGdiPenStyle(Color color, byte alpha) { this.color = color; AlphaBlending = alpha; }
        /// <summary>A pen like the render's current one.</summary>
        public vdGdiPenStyle(vdRender render) { if (render != null) CopyFrom(render.PenStyle); }

        public Color color { get; set; } = Color.Black;
        public byte AlphaBlending { get; set; } = 255;
        public double PenWidth { get; set; }

        public void CopyFrom(vdGdiPenStyle other)
        {
            color = other.color;
            AlphaBlending = other.AlphaBlending;
            PenWidth = other.PenWidth;
        }

        /// <summary>Sets the width from a line weight (hundredths of a millimetre).</summary>
        public void SetLwWidth(double lineWeight, vdRender render) => PenWidth = lineWeight / 100.0;
    }

    public class vdGdiPenStyles : vdArray<vdGdiPenStyle> { }

    /// <summary>The font metrics of a text style, in units of the style's text height.</summary>
    public partial class grTextStyle
    {
        public enum VdConstCodePage { }

        private readonly vdTextstyle style;

        internal grTextStyle(vdTextstyle style) { this.style = style; }

        private double Size => style.Height > 0 ? style.Height : 1.0;
        /// <summary>Height of capitals above the base line.</summary>
        public double Ascent => Size;
        /// <summary>Depth of descenders below the base line.</summary>
        public double Descent => Size * 0.25;
        public double TopLeftOffsetY => 0.0;

        /// <summary>The box of a text on its base line: one text height per character across.</summary>
        public Box GetBaseTextBox(string text, grTextStyleExtra extra)
            => new Box(new gPoint(0, 0), new gPoint((text ?? string.Empty).Length * Size * style.WidthFactor, Ascent));
    }

    /// <summary>Text settings that a figure adds to its style.</summary>
    public class grTextStyleExtra
    {
        [System.Flags]
        public enum TextLineFlags { TL_UNDERLINE = 1 }

        public double ObliquingAngle { get; set; }
        public bool Bold { get; set; }
        public TextLineFlags TextLine { get; set; }
    }
}
