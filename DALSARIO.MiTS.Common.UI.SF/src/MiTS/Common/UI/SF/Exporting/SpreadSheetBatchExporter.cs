/*
 * Builds a workbook from each sheet writer of an ISpreadSheetReportWriter and saves it with
 * ExcelExporter. Every writer gets its own sheet, opened and closed around its Write call, so
 * sheets appear in the writers' order. The workbook is exported while the SyncfusionSpreadSheet is
 * still in scope, because the exporter reads report.Workbook through a delegate.
 */
using System.Windows.Controls.Primitives;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.UI.SF.SpreadSheet;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Tabs;
using Syncfusion.XlsIO;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class SpreadSheetBatchExporter : IBatchExporter
    {
        private readonly ISpreadSheetReportWriter _writer;
        private readonly ILoggerElement _loggerElement;
        private ExportFormats _formats;

        public SpreadSheetBatchExporter(ISpreadSheetReportWriter writer, ILoggerElement loggerElement)
        {
            _writer = writer;
            _loggerElement = loggerElement;
        }

        public void Export(string file)
        {
            using SyncfusionSpreadSheet report = new SyncfusionSpreadSheet();
            report.BeginDocument();
            foreach (var w in _writer.SheetWriters)
            {
                report.BeginSheet(w.SheetName);
                w.Write(report);
                report.EndSheet();
            }
            report.EndDocument();

            // A null logger element leaves LoggerProps null.
            ExcelExporter exporter = new ExcelExporter(() => report.Workbook) { LoggerProps = _loggerElement?.LoggerProps };
            exporter.Initialize(_formats);

            // use this method to save the excel file as a file
            exporter.Export(file);
        }

        public void Initialize(ExportFormats formats)
        {
            _formats = formats;
        }
    }
}
