/*
 * Implements IExport with settable default properties only. Dispose and both Export overloads
 * return at once without writing anything.
 */
using Syncfusion.DocIO.DLS;
using Syncfusion.DocToPDFConverter;
using Syncfusion.Pdf;
using Syncfusion.Windows.Forms;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.Export
{
    public class SyncfusionPdfViewerExporter : IExport
    {
        public string DefaultDirectory { get; set; }
        public string DefaultExt { get; set; }
        public string DefaultFileName { get; set; }
        public string FilterExt { get; set; }

        public void Dispose()
        {
        }

        public void Export()
        {
        }

        public void Export(string dir, string fileName)
        {
        }
    }
}
