// Stand-in for the Syncfusion Windows Forms PDF viewer control
// (Syncfusion.Windows.Forms.PdfViewer.PdfViewerControl): a plain control that reads the PDF it is
// given into LoadedDocument and raises DocumentLoaded; nothing is drawn. Printing goes through a
// plain .NET PrintDocument that prints blank pages.
using System;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Windows.Forms.PdfViewer
{
    public class PdfViewerControl : Control
    {
        public PdfLoadedDocument LoadedDocument { get; private set; }

        public PrintDocument PrintDocument { get; } = new PrintDocument();

        public event EventHandler DocumentLoaded;

        public void Load(Stream stream)
        {
            LoadedDocument = new PdfLoadedDocument(stream);
            DocumentLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
