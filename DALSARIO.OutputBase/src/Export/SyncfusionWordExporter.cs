/*
 * Saves a Syncfusion WordDocument in the format chosen by the save dialog's filter entry. The
 * first entry writes Word 2013 format, the second Word 97, and the third converts to PDF. The PDF
 * branch does not use wordReport; it reopens the file at tempPath, so tempPath must hold a saved
 * copy of the report. The folder overload needs no tempPath and always saves wordReport as Word
 * 97.
 */
using System.IO;
using System.Windows.Forms;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocToPDFConverter;
using Syncfusion.Pdf;


namespace DALSARIO.OutputBase.Export
{
    public class SyncfusionWordExporter : IExport
    {
        public SyncfusionWordExporter(WordDocument WordReport)
        {
            wordReport = WordReport;
            FilterExt = @"Word 2010 Document|*.docx|Word Document (1997-2003)|*.doc|Adobe PDF|*.pdf";
            DefaultExt = ".doc";
        }

        public string FilterExt { get; set; }

        public string DefaultExt { get; set; }

        public string DefaultDirectory { get; set; }

        public string DefaultFileName { get; set; }

        public WordDocument wordReport { get; set; }

        /// <summary>
        /// Leaves wordReport null, so it must be assigned before either Export overload is called.
        /// </summary>
        public SyncfusionWordExporter()
        {
            DefaultExt = ".doc";
        }

        public string tempPath { get; set; }
        public void Export()
        {
            // A null or empty path shows a message and aborts.
            if (!string.IsNullOrEmpty(tempPath))
            {
                SaveFileDialog saveFileDialog2 = new SaveFileDialog { InitialDirectory = DefaultDirectory, FileName = DefaultFileName };
                saveFileDialog2.Filter = FilterExt;

                if (saveFileDialog2.ShowDialog() == DialogResult.OK)
                {
                    if (saveFileDialog2.FilterIndex == 1)
                    {
                        wordReport.Save(saveFileDialog2.FileName, FormatType.Word2013);
                    }
                    else if (saveFileDialog2.FilterIndex == 2)
                    {
                        wordReport.Save(saveFileDialog2.FileName, FormatType.Word97);
                    }
                    else
                    {
                        // Any FilterIndex other than 1 or 2 ends up here. The document converted
                        // is the one loaded from tempPath, not wordReport.
                        using (DocToPDFConverter converter = new DocToPDFConverter())
                        {
                            var temp = new Syncfusion.DocIO.DLS.WordDocument();
                            temp.Open(tempPath);
                            PdfDocument pdfDocument = converter.ConvertToPDF(temp);
                            pdfDocument.Save(saveFileDialog2.FileName);
                        }

                    }
                }
            }
            else
            {
                MessageBox.Show("Temporary report path didn't set!");
            }
        }

        /// <summary>
        /// Writes the Word 97 binary format whatever DefaultExt holds. With the default ".doc", "P
        /// 0" is saved as "P 0.doc".
        /// </summary>
        public void Export(string dir, string fileName)
        {
            var name = System.IO.Path.Combine(dir, fileName + DefaultExt);
            name = System.IO.Path.ChangeExtension(name, DefaultExt);
            wordReport.Save(name, FormatType.Word97);
        }

        /// <summary>
        /// The report is not disposed here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
