using System;
using System.IO;
using System.Linq;
using DALSARIO.OutputBase.Export;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Syncfusion.DocIO.DLS;
using Xunit;

namespace DALSARIO.OutputBase.Tests
{
    /// <summary>Word reports saved as Word files and converted to PDF.</summary>
    public class WordExportTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own directory, and
        /// Dispose removes it.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ob-doc-" + Guid.NewGuid())).FullName;

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>A report as the report generators hand it over: a Word document with paragraphs.</summary>
        private WordDocument Report(params string[] paragraphs)
        {
            // Every call writes this same file before opening it, so a report must be saved or
            // used before the next call.
            var path = Path.Combine(dir, "source.docx");
            using (var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                doc.AddMainDocumentPart().Document = new Document(new Body(paragraphs.Select(p => new Paragraph(new Run(new Text(p))))));
            }
            var report = new WordDocument();
            report.Open(path);
            return report;
        }

        private static string[] Paragraphs(string path)
        {
            using (var doc = WordprocessingDocument.Open(path, false))
                return doc.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(p => p.InnerText).ToArray();
        }

        [Fact]
        public void ReportIsWrittenAsAWordFile()
        {
            // The name's own dot is kept and ".doc" is added after it.
            using (var exporter = new WordExporter(Report("Drainage report", "Pipe P1: 300 mm"), true))
                exporter.Export(dir, "Project 1.2");

            // The default extension is added to the name, so its own dot stays.
            Assert.Equal(new[] { "Drainage report", "Pipe P1: 300 mm" }, Paragraphs(Path.Combine(dir, "Project 1.2.doc")));
        }

        [Fact]
        public void SyncfusionExporterWritesTheReportAsAWordFile()
        {
            using (var exporter = new SyncfusionWordExporter(Report("Sewer report")))
                exporter.Export(dir, "Sewer");

            // This exporter also adds ".doc" to the given name.
            Assert.Equal(new[] { "Sewer report" }, Paragraphs(Path.Combine(dir, "Sewer.doc")));
        }

        [Fact]
        public void ChoosingPdfInTheSaveDialogWritesAPdf()
        {
            var target = Path.Combine(dir, "Report.pdf");
            var exporter = new WordExporter(Report("Earthworks report", "Cut 120 m3"), false) { DefaultDirectory = dir };
            // Filter index 2 picks PDF in the save dialog.
            Dialogs.SaveAs(exporter.Export, target, 2);

            using (var pdf = PdfSharp.Pdf.IO.PdfReader.Open(target, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                Assert.Equal(1, pdf.PageCount);
        }

        [Fact]
        public void SyncfusionExporterConvertsTheFileAtTheTemporaryPathToPdf()
        {
            var temp = Path.Combine(dir, "temp.docx");
            Report(Enumerable.Range(1, 120).Select(i => "Line " + i).ToArray()).Save(temp);
            var target = Path.Combine(dir, "Long.pdf");
            // The exporter converts the file at tempPath, not the one-line report it was built
            // with.
            var exporter = new SyncfusionWordExporter(Report("Short")) { tempPath = temp, DefaultDirectory = dir };
            Dialogs.SaveAs(exporter.Export, target, 3);

            // The 120 lines of the temporary file run over several pages; the one-line report would not.
            using (var pdf = PdfSharp.Pdf.IO.PdfReader.Open(target, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                Assert.True(pdf.PageCount > 1);
        }
    }
}
