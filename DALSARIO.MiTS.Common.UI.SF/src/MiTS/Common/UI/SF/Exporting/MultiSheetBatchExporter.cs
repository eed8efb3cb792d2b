/*
 * Merges several spreadsheet exporters into one workbook. Each child writes to a temporary file
 * with the target's extension; that file is reopened and its sheets are copied into a master
 * workbook, which is finally saved to the target. Initialize stores the formats and forwards them
 * to every child, and Export reads the stored Excel format, so Initialize is expected to run
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.Utilities.FileOp;
using Syncfusion.XlsIO;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class MultiSheetBatchExporter: IBatchExporter
    {
        private readonly IEnumerable<IBatchExporter> _exporters;
        private readonly ExportFormats _exportFormats;

        private ExportFormats _formats;

        public MultiSheetBatchExporter(ExportFormats exportFormats, params IBatchExporter[] exporters)
        {
            _exportFormats = exportFormats;
            _exporters = exporters;
        }

        public void Export(string file)
        {
            var excelEngine = new ExcelEngine();
            var excelApplication = excelEngine.Excel;
            excelApplication.DefaultVersion = ExcelVersion.Excel2016;

            // Create(1) starts the master with one blank sheet. AddCopy appends after it, so
            // removing index 0 once all copies are made leaves only the copied sheets, in their
            // original order.
            var masterWorkBook = excelApplication.Workbooks.Create(1);

            foreach (var exporter in _exporters)
            {
                // The inner using ends first, so the stream is closed before the temporary file is
                // disposed.
                using (var tmp = new TmpFile(Path.GetExtension(file)))
                {
                    exporter.Export(tmp.Path);
                    using (FileStream stream = new FileStream(tmp.Path, FileMode.Open, FileAccess.Read))
                    {
                        var workbook = excelApplication.Workbooks.Open(stream);
                        masterWorkBook.Worksheets.AddCopy(workbook.Worksheets);
                    }
                }
            }

            masterWorkBook.Worksheets.Remove(0);

            using (Stream stream = File.Create(file))
            {
                // The saved format comes from the formats given to Initialize and overrides the
                // Excel2016 default set above.
                masterWorkBook.Version = (ExcelVersion)_formats.ExcelFormat;
                masterWorkBook.SaveAs(stream);
            }
        }

        public void Initialize(ExportFormats formats)
        {
            _formats = formats;
            foreach (var exporter in _exporters)
            {
                exporter.Initialize(formats);
            }
        }
    }
}
