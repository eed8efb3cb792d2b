/*
 * Exports a graph tab's view model by showing a chart export dialog bound to it on the UI thread,
 * so it can serve as one part of a batch export.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Tabs;
using System.Windows.Threading;
using DALSARIO.MiTS.Common.VM.Exporting;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class SfChartBatchExporter : IBatchExporter
    {
        private readonly GraphTabExportable _exportable;
        private readonly Dispatcher _dispatcher;
        private ExportFormats _formats;

        public SfChartBatchExporter(GraphTabExportable exportable, Dispatcher dispatcher)
        {
            _exportable = exportable;
            _dispatcher = dispatcher;
        }

        private void Export(DALSARIO.MiTS.Common.VM.Charts.IGraphVM vm, string file)
        {
            // Invoke runs on the dispatcher's thread and waits, so Export returns only after the
            // modal dialog closes.
            _dispatcher.Invoke(() =>
            {
                var dialog = new SfChartExportingDialog
                {
                    DataContext = vm,
                    FileName = file,
                };
                dialog.ShowDialog();
            });
        }

        /// <summary>
        /// 이미지 파일로 내보내기
        /// </summary>
        /// <param name="file"></param>
        public void Export(string file)
        {
            // The view model is read at each call, not captured when the exporter is built.
            Export(_exportable.ViewModel, file);
        }

        public void Initialize(ExportFormats formats)
        {
            _formats = formats;
        }
    }
}
