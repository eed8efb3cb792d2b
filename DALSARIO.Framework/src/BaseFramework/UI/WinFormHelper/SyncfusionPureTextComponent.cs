/*
 * Turns a generated Word document into a PDF shown in a viewer control, and can then export, print
 * or batch-save it. DoWorkAsync calls the GenerateContent delegate and converts its result on a
 * worker thread. It keeps the Word document in a field and loads the PDF bytes into the viewer.
 * Export then saves PDF output from the viewer's loaded document and .doc or .docx output from the
 * kept Word document. For that reason DoWorkAsync must finish before exporting. An optional
 * progress bar is driven across the UI and worker threads.
 */
using System;
using System.Windows.Forms;
using DALSARIO.OutputBase;
using DALSARIO.Presenter;
using Syncfusion.Windows.Forms.PdfViewer;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocToPDFConverter;
using System.IO;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Interactive;
using System.Threading.Tasks;
using DALSARIO.Utilities.Controls;
using DALSARIO.BaseFramework.Project;
using DALSARIO.BaseFramework.PondCAD.Engine;

namespace DALSARIO.BaseFramework.UI.WinFormHelper
{
    public class SyncfusionPureTextComponent : IPdfControlTextComponent<WordDocument>
    {
        /// <summary>
        /// Null until the first CreatePDFOnMemory call has generated content; Export checks it
        /// before saving Word formats.
        /// </summary>
        private WordDocument _wordDoc;
        public PdfViewerControl PdfViewer { get; }
        public ProgressBarAdv ProgressBar { get; }
        public string Title { get; }

        public SyncfusionPureTextComponent(PdfViewerControl pdfViewer, string title, ProgressBarAdv progressBar = null)
        {
            Title = title;
            PdfViewer = pdfViewer;
            // Hides the progress bar once the viewer finishes loading.
            PdfViewer.DocumentLoaded += PdfViewer_DocumentLoaded;
            ProgressBar = progressBar;
        }

        /// <summary>
        /// For each bookmark, scans every page and compares it with the bookmark's destination
        /// page, recording the 1-based index; a bookmark pointing at the third page records 3. This
        /// needs a document already loaded in the viewer.
        /// </summary>
        public BookmarkData CollectBookmark()
        {
            var result = new BookmarkData();
            // Explore Bookmark of the PDF Document
            foreach (PdfBookmark bookmark in PdfViewer.LoadedDocument.Bookmarks)
            {
                for (int i = 0; i < PdfViewer.LoadedDocument.Pages.Count; i++)
                {
                    PdfLoadedPage page = PdfViewer.LoadedDocument.Pages[i] as PdfLoadedPage;
                    if (bookmark.Destination.Page == page)
                    {
                        result.SetPage(bookmark.Title, i + 1);
                    }
                }
            }
            result.TotalPages = PdfViewer.LoadedDocument.Pages.Count;
            return result;
        }

        private void PdfViewer_DocumentLoaded(object sender, EventArgs args)
        {
            if(ProgressBar != null)
                ProgressBar.Visible = false;
        }

        /// <summary>
        /// Must be set before DoWorkAsync runs, because CreatePDFOnMemory calls it without a null
        /// check.
        /// </summary>
        public Func<WordDocument> GenerateContent { get; set; }

        public void Clear() { }

        /// <summary>
        /// Runs on a thread-pool thread, so progress-bar changes are marshalled to the UI thread
        /// through Invoke.
        /// </summary>
        private MemoryStream CreatePDFOnMemory(DocToPDFConverter converter)
        {
            ProgressBar?.Invoke((MethodInvoker)(() => { ProgressBar.Visible = true; }));
            _wordDoc = GenerateContent();

            ProgressBar?.Invoke((MethodInvoker)(() => { ProgressBar.Value = 40; }));

            // Carries the Word bookmarks into the PDF, which CollectBookmark later reads.
            converter.Settings.ExportBookmarks = ExportBookmarkType.Bookmarks;
            PdfDocument pdfDocument;
            pdfDocument = converter.ConvertToPDF(_wordDoc);

            ProgressBar?.Invoke((MethodInvoker)(() => { ProgressBar.Value = 90; }));

            MemoryStream outputStream = new MemoryStream();
            pdfDocument.Save(outputStream);
            return outputStream;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions. After the
        /// await it resumes on the caller's context, so loading the viewer happens back on the UI
        /// thread when started from it.
        /// </summary>
        public async void DoWorkAsync()
        {
            ProgressBar?.Invoker(() =>
            {
                ProgressBar.Value = 0;
            });

            // Step 1 : Instantiate DocToPDFConverter 
            using (DocToPDFConverter converter = new DocToPDFConverter())
            {
                // Step 2 : Invoke ConvertToPDF method by passing the WordDocument object
                // Step 3 : Save the converted PDFDocument (pdfDocument) wherever required

                var outputStream = await Task.Run(() => CreatePDFOnMemory(converter));

                // Step 6 : Load the PDF to PdfViewerControl
                PdfViewer.Load(outputStream);
                PdfViewer.Visible = true;

                ProgressBar?.Invoker(() =>
                {
                    ProgressBar.Value = 100;
                });

            }
        }

        public bool Export()
        {
            // Uses the shared dialog with Word 2010 enabled, so .docx, .doc and .pdf can be
            // chosen.
            string filePath = ModalDialogProvider.Instance.ExportDocumentDialog(true);
            if (filePath != null)
            {
                this.Export(filePath);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Chooses the output by lower-cased extension: .pdf saves the viewer's loaded document,
        /// .doc saves the Word binary format, and any other extension is saved as .docx. An
        /// IOException, such as the target file being open elsewhere, is reported in a message box
        /// rather than thrown.
        /// </summary>
        public void Export(string filePath)
        {
            try
            {
                string ext = Path.GetExtension(filePath).ToLower();
                if (ext == ".pdf")
                {
                    PdfViewer.LoadedDocument.Save(filePath);
                }
                else
                {
                    if (_wordDoc == null)
                    {
                        MessageBox.Show("The report is not yet finished generating, so nothing to export");
                        return;
                    }

                    if (ext == ".doc")
                    {
                        _wordDoc.Save(filePath, FormatType.Doc);
                    }
                    else
                    {
                        _wordDoc.Save(filePath, FormatType.Docx);
                    }
                }

            }
            catch (IOException)
            {
                MessageBox.Show("Unable to export file, please check whether you are opening the same file at the destination or not");
            }
        }

        /// <summary>
        /// Same flow as Export() but with a caller-supplied starting folder and file name.
        /// </summary>
        public bool ExportWithDialog(string initialDir, string initialFileName)
        {
            string filePath = ExportDocumentDialog(initialDir, initialFileName);
            if (filePath != null)
            {
                this.Export(filePath);
                return true;
            }
            else
                return false;
        }

        private string ExportDocumentDialog(string initialDir, string initialFileName)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = initialDir;
                saveFileDialog.FileName = initialFileName;
                saveFileDialog.Filter = "Word 2010 Document|*.docx|Word Document (1997-2003)|*.doc|Adobe PDF|*.pdf";

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return saveFileDialog.FileName;
                }
            }
            return null;
        }

        public void Print()
        {
            // Prints the PDF shown in the viewer, not the Word document.
            PdfViewer.PrintDocument.Print();
        }

        public void PrintPreview()
        {

        }

        /// <summary>
        /// Writes Title.doc into dir through Export, so the Word binary format is always used; the
        /// exportFormats argument is not read here.
        /// </summary>
        public void BatchExport(string dir, DALSARIO.BaseFramework.PondCAD.Engine.ExportFormats exportFormats)
        {
            string filePath = Path.Combine(dir, Title + ".doc");
            this.Export(filePath);
        }
    }
}
