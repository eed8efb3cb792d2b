// Stand-in for the Syncfusion Windows Forms PDF viewer (Syncfusion.Windows.Forms.PdfViewer): a
// plain control with no document shown, so no search finds anything.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.PdfViewer
{
    public class PdfDocumentView : Control
    {
        public bool SearchText(string text) => false;
        public bool SearchNextText(string text) => false;
        public bool SearchPreviousText(string text) => false;
    }
}
