// Stand-in for Syncfusion Pdf's loaded documents (Syncfusion.Pdf.Parsing.PdfLoadedDocument,
// Syncfusion.Pdf.PdfLoadedPage, Syncfusion.Pdf.Interactive.PdfBookmark), saving a PDF to a stream
// and the Word-to-PDF converter's settings: a PDF read with PDFsharp, its pages and its outline
// entries (bookmarks), saved again by PDFsharp. The converter keeps its settings; it writes no
// bookmarks, as the Word stand-in holds none.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Pdf.IO;

namespace Syncfusion.Pdf
{
    public partial class PdfDocument
    {
        public void Save(Stream stream)
        {
            Document.Save(stream, false);
        }
    }

    public class PdfLoadedPage
    {
        internal PdfLoadedPage(PdfSharp.Pdf.PdfPage page) { Page = page; }

        internal PdfSharp.Pdf.PdfPage Page { get; }
    }
}

namespace Syncfusion.Pdf.Interactive
{
    public class PdfDestination
    {
        public PdfLoadedPage Page { get; internal set; }
    }

    public class PdfBookmark
    {
        public string Title { get; internal set; }
        public PdfDestination Destination { get; } = new PdfDestination();
    }
}

namespace Syncfusion.Pdf.Parsing
{
    using Syncfusion.Pdf.Interactive;

    public class PdfLoadedDocument
    {
        readonly PdfSharp.Pdf.PdfDocument _document;

        /// <summary>Reads the whole PDF from the start of the stream.</summary>
        public PdfLoadedDocument(Stream stream)
        {
            stream.Position = 0;
            _document = PdfReader.Open(stream, PdfDocumentOpenMode.Modify);
            Pages = _document.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(p => new PdfLoadedPage(p)).ToList();
            Bookmarks = _document.Outlines.Select(o => new PdfBookmark
            {
                Title = o.Title,
                Destination = { Page = Pages.FirstOrDefault(p => p.Page == o.DestinationPage) }
            }).ToList();
        }

        public IList<PdfLoadedPage> Pages { get; }

        public IList<PdfBookmark> Bookmarks { get; }

        public void Save(string fileName)
        {
            _document.Save(fileName);
        }
    }
}

namespace Syncfusion.DocToPDFConverter
{
    public enum ExportBookmarkType { None, Headings, Bookmarks }

    public partial class DocToPDFConverterSettings
    {
        public ExportBookmarkType ExportBookmarks { get; set; }
    }

    public partial class DocToPDFConverter
    {
        public DocToPDFConverterSettings Settings { get; } = new DocToPDFConverterSettings();
    }
}
