/*
 * Performs each 3D export by showing a modal ThreeDExporterDialog on the given dispatcher's
 * thread, bound to the exportable's view model, logger and the target path. Dispatcher.Invoke
 * blocks the caller until the dialog closes, so Export returns only after the dialog has finished
 * its export.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Exporting;
using DALSARIO.MiTS.Common.VM.Tabs;
using System.Windows.Threading;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class ThreeDBatchExporter : IBatchExporter
    {
        private readonly IThreeDExportable _exportable;
        private readonly Dispatcher _dispatcher;
        private ExportFormats _formats;

        public ThreeDBatchExporter(IThreeDExportable exportable, Dispatcher dispatcher)
        {
            _exportable = exportable;
            _dispatcher = dispatcher;
        }

        public void Export(string file)
        {
            _dispatcher.Invoke(() => {
                ThreeDExporterDialog dlg = new ThreeDExporterDialog
                {
                    DataContext = _exportable.VM,
                    FileName = file,
                    Logger = _exportable.Logger
                };
                dlg.ShowDialog();

            });
        }

        public void Initialize(ExportFormats formats)
        {
            _formats = formats;
        }
    }
}
