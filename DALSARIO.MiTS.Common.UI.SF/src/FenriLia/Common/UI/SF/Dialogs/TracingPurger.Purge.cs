using System.IO;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.Utilities.FileOp;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs;

public partial class TracingPurger
{
    /// <summary>
    /// When the dialog asks for a purge, the tracing file is opened, stripped of unused blocks,
    /// layers and styles, and saved as a temporary file that replaces the one to load; the
    /// temporary file lives until the dialog closes. If any step fails, the original file stays.
    /// </summary>
    public void OnPurgeRequested(object sender, RequestPurgedFileEventArgs e)
    {
        if (!e.DoPurge || e.File == null) return;

        Try(() =>
        {
            var doc = new vdDocument();
            if (!doc.Open(e.File)) return false;
            doc.Purge();
            var purged = new TmpFile(Path.GetExtension(e.File));
            if (!doc.SaveAs(purged.Path))
            {
                purged.Dispose();
                return false;
            }
            _purgedFile?.Dispose();
            _purgedFile = purged;
            e.File = purged.Path;
            return true;
        });
    }
}
