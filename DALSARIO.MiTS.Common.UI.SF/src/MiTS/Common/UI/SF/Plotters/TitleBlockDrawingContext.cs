using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Plotter;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Plotters
{
    /// <summary>
    /// What the paper layouts of a drawing are built from: the title block inserted into the
    /// document, the paper, and the margin and padding (in millimetres).
    /// </summary>
    public class TitleBlockDrawingContext
    {
        private const double MillimetresPerInch = 25.4;

        public TitleBlockDrawingContext(vdDocument document, vdBlock titleBlock, PaperType paperType, PlotDimSettings margin, PlotDimSettings padding)
        {
            Document = document;
            TitleBlock = titleBlock;
            PaperType = paperType;
            Margin = margin;
            Padding = padding;
        }

        public vdDocument Document { get; }
        public vdBlock TitleBlock { get; }
        public PaperType PaperType { get; }
        public PlotDimSettings Margin { get; }
        public PlotDimSettings Padding { get; }

        /// <summary>The margin in hundredths of an inch, as the printer takes it; 25.4 mm gives 100.</summary>
        public PlotDimSettings Margin_In_Hundred_Inches => new PlotDimSettings
        {
            Left = ToHundredthsOfInch(Margin.Left),
            Top = ToHundredthsOfInch(Margin.Top),
            Right = ToHundredthsOfInch(Margin.Right),
            Bottom = ToHundredthsOfInch(Margin.Bottom)
        };

        private static uint ToHundredthsOfInch(uint millimetres) => (uint)System.Math.Round(millimetres * 100 / MillimetresPerInch);
    }
}
