/*
 * Copies a Syncfusion GridControl into a new one-sheet workbook and returns that workbook to the
 * caller, who saves it or merges it.
 */
using System.IO;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Controls.Grid.Converter;
using Syncfusion.XlsIO;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class GridControlExporter
    {
        private readonly GridControl _control;
        private readonly string _header;

        public GridControlExporter(GridControl control, string header)
        {
            _control = control;
            _header = header;
        }

        public IWorkbook Export()
        {
            var excelExportingOptions = new ExcelExportingOptions();
            var excelEngine = new ExcelEngine();
            var excelApplication = excelEngine.Excel;
            excelApplication.DefaultVersion = ExcelVersion.Xlsx;
            IWorkbook workbook = excelApplication.Workbooks.Create(1);
            // Guarantees the returned workbook has exactly one sheet, so the grid's content is all
            // it holds.
            while (workbook.Worksheets.Count > 1)
                workbook.Worksheets.Remove(1);

            IWorksheet worksheet = workbook.ActiveSheet;
            // A null header keeps the default sheet name.
            if (_header != null)
                worksheet.Name = _header;

            _control.Model.ExportToExcel(worksheet,excelExportingOptions);

            return workbook;
        }
    }
}
