// Stand-in for Syncfusion Pdf pages and graphics (PdfPage, PdfGraphics, PdfBitmap): a page added
// to the document is a PDFsharp page, and images are drawn on it with PDFsharp.
using System.IO;
using PdfSharp.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf
{
    public partial class PdfDocument
    {
        public PdfPageCollection Pages => new PdfPageCollection(this);
    }

    public class PdfPageCollection
    {
        private readonly PdfDocument _document;
        internal PdfPageCollection(PdfDocument document) { _document = document; }

        public int Count => _document.Document.PageCount;

        public PdfPage Add() => new PdfPage(_document.Document.AddPage());
    }

    public class PdfPage
    {
        internal PdfPage(PdfSharp.Pdf.PdfPage page) { Graphics = new PdfGraphics(page); }

        public PdfGraphics Graphics { get; }
    }
}

namespace Syncfusion.Pdf.Graphics
{
    public class PdfBitmap
    {
        public PdfBitmap(Stream stream)
        {
            var copy = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(copy);
            copy.Position = 0;
            Image = XImage.FromStream(copy);
        }

        internal XImage Image { get; }
    }

    public class PdfGraphics
    {
        private readonly PdfSharp.Pdf.PdfPage _page;
        internal PdfGraphics(PdfSharp.Pdf.PdfPage page) { _page = page; }

        public void DrawImage(PdfBitmap image, float x, float y, float width, float height)
        {
            using (var graphics = XGraphics.FromPdfPage(_page))
                graphics.DrawImage(image.Image, x, y, width, height);
        }
    }
}
