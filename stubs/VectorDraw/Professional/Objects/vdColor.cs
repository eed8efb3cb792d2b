// Stand-in for VectorDraw's colour (VectorDraw.Professional.vdObjects.vdColor): an RGB colour with
// transparency, or a colour taken from the layer or block, or an index into the palette. Own code
// written from the callers.
using System;
using System.Drawing;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdObjects
{
    public partial class vdColor : vdPrimary, ICloneable
    {
        /// <summary>Where the colour comes from, or one of the named colours (which are by colour).</summary>
        public enum ColorType { ByColor = 0, ByLayerOff = 0, ByLayer = 1, ByBlock = 2, vdDXFRed = 16, vdDXFGreen = 17, _191191191 = 18, RedA = 19, BlueViolet = 20 }

        private Color color = Color.White;
        private short colorIndex = -1;

        public vdColor() { }
        public vdColor(Color color) { SystemColor = color; }
        public vdColor(ColorType type)
        {
            switch (type)
            {
                case ColorType.vdDXFRed: ColorIndex = 1; break;
                case ColorType.vdDXFGreen: ColorIndex = 3; break;
                case ColorType._191191191: SystemColor = Color.FromArgb(191, 191, 191); break;
                case ColorType.RedA: SystemColor = Color.Red; break;
                case ColorType.BlueViolet: SystemColor = Color.BlueViolet; break;
                default: ColorFlag = type; break;
            }
        }

        public ColorType ColorFlag { get; set; } = ColorType.ByColor;
        public bool ByLayer { get => ColorFlag == ColorType.ByLayer; set => ColorFlag = value ? ColorType.ByLayer : ColorType.ByColor; }
        public bool ByBlock { get => ColorFlag == ColorType.ByBlock; set => ColorFlag = value ? ColorType.ByBlock : ColorType.ByColor; }
        public bool IsBackGround { get; set; }
        public bool IsForGround { get; set; }
        public vdImageDef MaterialImage { get; set; }
        public Matrix MaterialMatrix { get; } = new Matrix();
        public vdPalette Palette { get; set; }

        /// <summary>True while the colour is the palette entry at ColorIndex.</summary>
        public bool ByColorIndex { get; set; }
        public bool IsColorIndexOrTrueColor => ColorFlag == ColorType.ByColor;

        /// <summary>The palette index; setting it makes the colour that palette entry.</summary>
        public short ColorIndex
        {
            get => colorIndex;
            set
            {
                colorIndex = value;
                ColorFlag = ColorType.ByColor;
                ByColorIndex = value >= 0;
                if (value >= 0 && value < 256) color = Color.FromArgb(color.A, vdPalette.IndexColor(value));
            }
        }
        /// <summary>The palette index; for an RGB colour, that of the palette's nearest colour (-1 without a palette).</summary>
        public short OldColorIndex
        {
            get => colorIndex >= 0 || Palette == null ? colorIndex : (short)Palette.MatchColor(color);
            set => ColorIndex = value;
        }

        public Color SystemColor
        {
            get => color;
            set
            {
                color = value;
                colorIndex = -1;
                ByColorIndex = false;
                ColorFlag = ColorType.ByColor;
            }
        }

        public byte Red { get => color.R; set => color = Color.FromArgb(color.A, value, color.G, color.B); }
        public byte Green { get => color.G; set => color = Color.FromArgb(color.A, color.R, value, color.B); }
        public byte Blue { get => color.B; set => color = Color.FromArgb(color.A, color.R, color.G, value); }
        public byte AlphaBlending { get => color.A; set => color = Color.FromArgb(value, color.R, color.G, color.B); }
        public uint TrueColor { get => (uint)(color.ToArgb() & 0xFFFFFF); set => color = Color.FromArgb(color.A, Color.FromArgb((int)(value & 0xFFFFFF))); }

        public object Clone()
        {
            var c = new vdColor();
            c.CopyFrom(this);
            return c;
        }

        public void CopyFrom(vdColor other)
        {
            if (other == null) return;
            color = other.color;
            colorIndex = other.colorIndex;
            ByColorIndex = other.ByColorIndex;
            ColorFlag = other.ColorFlag;
            IsBackGround = other.IsBackGround;
            IsForGround = other.IsForGround;
            MaterialImage = other.MaterialImage;
            Palette = other.Palette;
        }

        protected override void OnDocumentSelected(vdDocument document) => Palette = document?.Palette;

        public Color AsSystemColor() => color;
        public void FromSystemColor(Color c) => SystemColor = c;
        public void FromRGB(byte r, byte g, byte b) => SystemColor = Color.FromArgb(color.A, r, g, b);
        public int ToInt32() => color.ToArgb();
        public void FromInt32(int argb) => SystemColor = Color.FromArgb(argb);
        public double GetMaterialScale() => 1.0;

        /// <summary>Reads what ToString writes.</summary>
        public void FromString(string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            if (value == nameof(ColorType.ByLayer)) ColorFlag = ColorType.ByLayer;
            else if (value == nameof(ColorType.ByBlock)) ColorFlag = ColorType.ByBlock;
            else if (value.StartsWith("Index", StringComparison.Ordinal)) ColorIndex = short.Parse(value.Substring(5));
            else
            {
                var parts = value.Split(',');
                if (parts.Length == 4) SystemColor = Color.FromArgb(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
            }
        }

        public override string ToString()
        {
            if (ColorFlag == ColorType.ByLayer || ColorFlag == ColorType.ByBlock) return ColorFlag.ToString();
            if (ByColorIndex) return "Index" + colorIndex;
            return $"{color.A},{color.R},{color.G},{color.B}";
        }

        /// <summary>Hands the colour to a pen.</summary>
        public void CopyToPenStyle(vdGdiPenStyle pen)
        {
            pen.color = color;
            pen.AlphaBlending = color.A;
        }
    }
}
