// Stand-ins for smaller VectorDraw document objects (VectorDraw.Professional.vdObjects: vdFilterObject,
// vdXProperty, vdPrint, MARGINS, PrinterScale, vdFileProperties, the proxy-figure markers, and the
// property-grid attributes and converters): they keep what the code sets; nothing is printed.
// Own code written from the callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdObjects
{
    /// <summary>What to pick: names of entity types, layers and so on (an empty list takes all).</summary>
    public class vdFilterObject : vdPrimary
    {
        public StringArray Blocks { get; } = new StringArray();
        public StringArray DimStyles { get; } = new StringArray();
        public StringArray Labels { get; } = new StringArray();
        public StringArray Layers { get; } = new StringArray();
        public StringArray LayOuts { get; } = new StringArray();
        public StringArray PenColors { get; } = new StringArray();
        public StringArray PenStyles { get; } = new StringArray();
        public StringArray TextStyles { get; } = new StringArray();
        public StringArray Types { get; } = new StringArray();
        public new StringArray XProperties { get; } = new StringArray();
        public bool NestedObjects { get; set; }
        public short Visible { get; set; }
    }

    /// <summary>A named value that code attaches to a document object.</summary>
    public class vdXProperty : vdPrimary, vdPrimaries.INamedItem
    {
        public string Name { get; set; }
        public object PropValue { get; set; }
    }

    /// <summary>A figure that the document keeps as a proxy of custom code.</summary>
    public interface IvdProxyFigure { }

    /// <summary>A proxy figure that writes its own fields.</summary>
    public interface IvdProxySerializer { }

    public class MARGINS
    {
        public MARGINS(int top, int left, int bottom, int right) { Top = top; Left = left; Bottom = bottom; Right = right; }
        public int Top { get; set; }
        public int Left { get; set; }
        public int Bottom { get; set; }
        public int Right { get; set; }
    }

    /// <summary>Paper units to drawing units, as a fraction.</summary>
    public class PrinterScale
    {
        public double Numerator { get; set; } = 1.0;
        public double Denumerator { get; set; } = 1.0;
    }

    /// <summary>The print settings of a layout; there is no printer: printing does nothing.</summary>
    public class vdPrint : vdPrimary
    {
        public short Copies { get; set; } = 1;
        public string DocumentName { get; set; }
        public bool LandScape { get; set; }
        public MARGINS margins { get; set; } = new MARGINS(0, 0, 0, 0);
        public int MaxBitmapSize { get; set; }
        public bool OutInBlackWhite { get; set; }
        public Rectangle paperSize { get; set; }
        public DoubleArray Penwidth { get; set; } = new DoubleArray();
        public Size PrintableAreaMM => paperSize.Size;
        public bool PrintAsAPIWhenPossible { get; set; }
        public int Resolution { get; set; }
        public string PrinterName { get; set; } = "SYSTEM";
        public PrinterScale PrintScale { get; set; } = new PrinterScale();
        public Box PrintWindow { get; set; } = new Box();
        private vdLayout layout;

        /// <summary>No papers are known without a printer.</summary>
        public StringArray GetPapers() => new StringArray();
        public string GetPaper() => string.Empty;
        public void SelectPaper(string paper) { }
        public void SetLayout(vdLayout layout) => this.layout = layout;
        public void CenterDrawingToPaper() { }
        public void PrintScaleToFit() { }
        public void PrintExtents() => PrintWindow = layout?.Entities.GetBoundingBox(true, false) ?? new Box();
        public void PrintOut() { }
        public void PrintOutPage() { }
        public void PrinterDialog() { }
        public bool DialogPreview() => false;
        public DialogResult PrinterSetup() => DialogResult.Cancel;
        public void RenderToGraphics(Graphics graphics) { }
        public Bitmap DrawToBitmap(float dpiY, Rectangle rect, bool partial) => new Bitmap(Math.Max(1, rect.Width), Math.Max(1, rect.Height));
        public Box VdprintableRectDU() => new Box(new gPoint(), new gPoint(paperSize.Width, paperSize.Height));
        public Box WhitePaperDU() => VdprintableRectDU();
    }

    /// <summary>The summary fields stored with a drawing file.</summary>
    public class vdFileProperties : vdPrimary
    {
    }

    /// <summary>Shows a property under a category that the property grid translates.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class GlobalizedCategoryAttribute : CategoryAttribute
    {
        public GlobalizedCategoryAttribute(string category) : base(category) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class GlobalizedDisplayNameAttribute : DisplayNameAttribute
    {
        public GlobalizedDisplayNameAttribute(string displayName) : base(displayName) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class GlobalizedDescriptionAttribute : DescriptionAttribute
    {
        public GlobalizedDescriptionAttribute(string description) : base(description) { }
    }

    /// <summary>Shows an angle (radians) in degrees in the property grid.</summary>
    public class DoubleAngularConverter : DoubleConverter { }
    /// <summary>Shows a length in the property grid.</summary>
    public class DoubleLinearConverter : DoubleConverter { }
    public class DoubleLinearConverterDecimalDefault : DoubleLinearConverter { }
    /// <summary>Shows a text style by name, without expanding it, in the property grid.</summary>
    public class TextstyleTypeConverterNoExpand : TypeConverter { }
}
