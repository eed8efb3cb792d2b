// Stand-in for Syncfusion Pdf (Syncfusion.Pdf.PdfDocument) and the Word-to-PDF converter
// (Syncfusion.DocToPDFConverter): the converter lays each paragraph of the Word document out as
// wrapped lines of text on A4 pages with PDFsharp, and the PDF document is saved by PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using Syncfusion.DocIO.DLS;

namespace Syncfusion.Pdf
{
    public partial class PdfDocument
    {
        internal PdfSharp.Pdf.PdfDocument Document { get; } = new PdfSharp.Pdf.PdfDocument();

        public void Save(string fileName)
        {
            Document.Save(fileName);
        }
    }
}

namespace Syncfusion.DocToPDFConverter
{
    public partial class DocToPDFConverter : IDisposable
    {
        const double Margin = 56.7; // 2 cm in points
        const double FontSize = 11;

        public Syncfusion.Pdf.PdfDocument ConvertToPDF(WordDocument wordDocument)
        {
            FontFiles.Install();
            var pdf = new Syncfusion.Pdf.PdfDocument();
            var font = new XFont(FontFiles.Family, FontSize);
            PdfPage page = null;
            XGraphics graphics = null;
            double y = 0;
            foreach (var line in wordDocument.ParagraphTexts().SelectMany(text => Wrap(text, font)))
            {
                if (page == null || y + font.Height > page.Height.Point - Margin)
                {
                    graphics?.Dispose();
                    page = pdf.Document.AddPage();
                    page.Size = PdfSharp.PageSize.A4;
                    graphics = XGraphics.FromPdfPage(page);
                    y = Margin;
                }
                graphics.DrawString(line, font, XBrushes.Black, new XPoint(Margin, y + font.Height));
                y += font.Height * 1.2;
            }
            graphics?.Dispose();
            if (pdf.Document.PageCount == 0)
            {
                pdf.Document.AddPage().Size = PdfSharp.PageSize.A4;
            }
            return pdf;
        }

        /// <summary>Breaks a paragraph into lines that fit the A4 text width; an empty paragraph
        /// gives one empty line.</summary>
        static IEnumerable<string> Wrap(string text, XFont font)
        {
            double width = PdfSharp.PageSizeConverter.ToSize(PdfSharp.PageSize.A4).Width - 2 * Margin;
            var measure = XGraphics.CreateMeasureContext(new XSize(width, width), XGraphicsUnit.Point, XPageDirection.Downwards);
            string line = string.Empty;
            foreach (var word in text.Split(' '))
            {
                string candidate = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && measure.MeasureString(candidate, font).Width > width)
                {
                    yield return line;
                    candidate = word;
                }
                line = candidate;
            }
            yield return line;
        }

        public void Dispose() { }
    }

    /// <summary>
    /// Gives PDFsharp a TrueType font from the machine's font folders (Windows' Fonts folder or
    /// /usr/share/fonts): Arial where it is installed, else DejaVu Sans, else the first one found.
    /// </summary>
    internal sealed class FontFiles : IFontResolver
    {
        internal const string Family = "Report";
        static readonly object Gate = new object();
        string _file;

        internal static void Install()
        {
            lock (Gate)
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new FontFiles();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) => new FontResolverInfo(Family);

        public byte[] GetFont(string faceName)
        {
            if (_file == null)
            {
                var folders = new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts" };
                var files = folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f))
                    .SelectMany(f => Directory.EnumerateFiles(f, "*.ttf", SearchOption.AllDirectories)).ToList();
                _file = files.FirstOrDefault(f => Path.GetFileName(f).Equals("arial.ttf", StringComparison.OrdinalIgnoreCase))
                    ?? files.FirstOrDefault(f => Path.GetFileName(f) == "DejaVuSans.ttf")
                    ?? files.FirstOrDefault()
                    ?? throw new FileNotFoundException("No TrueType font was found to write the PDF with.");
            }
            return File.ReadAllBytes(_file);
        }
    }
}
