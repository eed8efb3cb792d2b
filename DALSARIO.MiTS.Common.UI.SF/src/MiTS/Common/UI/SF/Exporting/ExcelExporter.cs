/*
 * Saves a workbook from a caller-supplied function to a file, and the filter picked in the save
 * dialog sets the Excel version that gets written.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Exporting;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.Utils;
using Syncfusion.XlsIO;
using System;
using System.IO;
using System.Linq;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class ExcelExporter : ExporterBase
    {
        private readonly Func<IWorkbook> _workbookGetter;

        public ExcelExporter(Func<IWorkbook> workbookGetter)
        {
            _workbookGetter = workbookGetter;

            // The filter gives each ExcelFormats value a description and a wildcard extension,
            // with every piece joined by "|".
            var formats = EnumUtils.GetValues<ExcelFormats>();

            SaveDialogOptions = new FileDialogOptions
            {
                Filter = string.Join("|", formats.Select(f => $"{f.GetString()}|*.{f.GetExtension()}"))
            };
        }

        public override FileDialogOptions SaveDialogOptions { get; }

        public override void Initialize(ExportFormats formats) =>
            SaveDialogOptions.InitFilterIndex(formats.ExcelFormat);

        protected override void ExportingFunc(string file)
        {
            var wb = _workbookGetter.Invoke();
            // The filter index is cast straight to ExcelVersion, so the ExcelFormats order must
            // line up with ExcelVersion numbering.
            var format = (ExcelVersion)SaveDialogOptions.FilterIndex;

            using (var outputStream = File.Create(file))
            {
                // Version is set before SaveAs so the output uses the chosen format.
                wb.Version = format;
                wb.SaveAs(outputStream);
            }
        }
    }
}
