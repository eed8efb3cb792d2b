/*
 * Saves a WordDocument as .doc, or as PDF through Syncfusion's DocToPDFConverter. It works either
 * through a save dialog or silently into a folder. Dispose disposes the document only when the
 * constructor was told to own it.
 */
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocToPDFConverter;
using Syncfusion.Pdf;
using System.IO;
using System.Windows.Forms;
using IDisposable = System.IDisposable;

namespace DALSARIO.OutputBase.Export
{
    public class WordExporter : IExport
    {
        private readonly bool _disposeReport;

        public WordExporter(WordDocument eWordReport, bool disposeReport)
        {
            EwordReport = eWordReport;
            FilterExt = "Word Document (*.doc)|*.doc|Adobe PDF Files (*.pdf)|*.pdf";
            DefaultExt = ".doc";
            _disposeReport = disposeReport;
        }

        public string FilterExt { get; set; }

        public string DefaultExt { get; set; }

        public string DefaultDirectory { get; set; }

        public string DefaultFileName { get; set; }

        public WordDocument EwordReport { get; set; }

        /// <summary>
        /// Leaves EwordReport null, so it must be assigned before either Export overload is called.
        /// </summary>
        public WordExporter()
        {
            DefaultExt = ".doc";
        }

        public void Export()
        {
            SaveFileDialog saveFileDialog2 = new SaveFileDialog { InitialDirectory = DefaultDirectory, FileName = DefaultFileName };
            saveFileDialog2.Filter = FilterExt;

            if (saveFileDialog2.ShowDialog() == DialogResult.OK)
            {
                // The first filter entry saves as FormatType.Doc. Any other index converts the
                // in-memory document to PDF and saves that.
                if (saveFileDialog2.FilterIndex == 1)
                {
                    EwordReport.Save(saveFileDialog2.FileName, FormatType.Doc);
                }
                else
                {
                    PdfDocument pdfDocument = new DocToPDFConverter().ConvertToPDF(EwordReport);
                    pdfDocument.Save(saveFileDialog2.FileName);
                }
            }
        }

        public void Export(string dir,string fileName)
        {
            // Appends and then enforces DefaultExt, so "P 0" becomes "P 0.doc". Unlike the dialog
            // path, no format type is passed to Save.
            var name = System.IO.Path.Combine(dir, fileName+DefaultExt);
            name = System.IO.Path.ChangeExtension(name, DefaultExt);
            EwordReport.Save(name);
        }

        public void Dispose()
        {
            if (_disposeReport) EwordReport.Dispose();
        }
    }
}
