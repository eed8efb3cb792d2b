using DALSARIO.MiTS.Common.VM.TextualReport;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocToPDFConverter;
using Syncfusion.Pdf;
using System.IO;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /*
     * This class acts as  a propmary exporter facility for textual reports
     * Right now it takes a DocVM, and creates a file in the given export format, and returns it as a stream
     * this can then be used by the application data exporter (through the ContentProperties.SetExporter method)
     * to allow the user to export the textual reports to a chosen file locatiom
     */
    public class TextualReportContainer
    {
        /// <summary>
        /// Generated document and PDF are built once and cached; each Get call saves a fresh copy
        /// into a new stream.
        /// </summary>
        private readonly DocumentVM _vm;
        private WordDocument _document;
        private PdfDocument _pdf;

        public TextualReportContainer(DocumentVM vm)
        {
            _vm = vm;
        }

        /// <summary>
        /// The returned stream is positioned at its end after Save.
        /// </summary>
        public Stream GetPDFStream()
        {
            MemoryStream stream = new MemoryStream();
            var Pdf = GetPDF();
            Pdf.Save(stream);
            return stream;
        }

        public Stream GetFile(Syncfusion.DocIO.FormatType format)
        {
            var stream = new MemoryStream();
            var doc = GetDocument();
            doc.Save(stream, format);
            return stream;
        }

        // Create the document from templater.
        public WordDocument GetDocument()
        {
            if (_document == null)
            {
                var gen = new TextualReportGenerator(_vm);
                _document = gen.Generate();
            }

            return _document;
        }

        // Render to PDF.
        public PdfDocument GetPDF()
        {
            if (_pdf == null)
            {
                var doc = GetDocument();

                using (var renderer = new DocToPDFConverter())
                {
                    renderer.Settings.EnableFastRendering = true;
                    _pdf = renderer.ConvertToPDF(doc);
                }
            }

            return _pdf;
        }
    }
}
