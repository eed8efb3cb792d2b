// Stand-in for the Syncfusion data grid's Excel export (Syncfusion.WinForms.DataGridConverter): the
// grid's header row and records are written into an XlsIO worksheet (see XlsIO/XlsIO.cs), one cell
// at a time, and each cell is first offered to the CellExporting handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Data;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGridConverter.Events;
using Syncfusion.XlsIO;

namespace Syncfusion.WinForms.DataGridConverter
{
    public enum ExportCellType { HeaderCell, RecordCell }

    public class ExcelExportingOptions
    {
        /// <summary>Mapping names of the columns that are not written.</summary>
        public List<string> ExcludeColumns { get; } = new List<string>();

        public event DataGridCellExcelExportingEventHandler CellExporting;

        /// <summary>Offers the cell to the handlers; true when one of them has written it.</summary>
        internal bool OnCellExporting(DataGridCellExcelExportingEventArgs e)
        {
            CellExporting?.Invoke(this, e);
            return e.Handled;
        }
    }

    public static class GridExcelExportExtension
    {
        /// <summary>Writes the grid into the only sheet of a new workbook of a new engine.</summary>
        public static ExcelEngine ExportToExcel(this SfDataGrid grid, CollectionViewAdv view, ExcelExportingOptions options)
        {
            var engine = new ExcelEngine();
            var workbook = ((WorkbookCollection)engine.Excel).Create(1);
            grid.ExportToExcel(view, options, workbook.Worksheets[0]);
            return engine;
        }

        /// <summary>
        /// Writes the header texts into row 1 and each record into the rows below, column by
        /// column, leaving out the excluded columns.
        /// </summary>
        public static void ExportToExcel(this SfDataGrid grid, CollectionViewAdv view, ExcelExportingOptions options, IWorksheet worksheet)
        {
            var sheet = (Worksheet)worksheet;
            var columns = grid.Columns.Where(c => !options.ExcludeColumns.Contains(c.MappingName)).ToList();
            var records = view?.Records.Select(r => r.Data).ToList() ?? new List<object>();
            var access = view?.GetPropertyAccessProvider();

            for (int c = 0; c < columns.Count; c++)
            {
                ExportCell(grid, options, sheet[1, c + 1], columns[c], ExportCellType.HeaderCell, null, columns[c].HeaderText);
                for (int r = 0; r < records.Count; r++)
                {
                    var value = access.GetValue(records[r], columns[c].MappingName);
                    ExportCell(grid, options, sheet[r + 2, c + 1], columns[c], ExportCellType.RecordCell, records[r], value);
                }
            }
        }

        static void ExportCell(SfDataGrid grid, ExcelExportingOptions options, Range range, GridColumn column, ExportCellType cellType, object record, object value)
        {
            var args = new DataGridCellExcelExportingEventArgs(range, cellType, column.MappingName, value, record, grid);
            if (!options.OnCellExporting(args))
            {
                range.SetValue(value);
            }
        }
    }
}

namespace Syncfusion.WinForms.DataGridConverter.Events
{
    public delegate void DataGridCellExcelExportingEventHandler(object sender, DataGridCellExcelExportingEventArgs e);

    public class DataGridCellExcelExportingEventArgs : EventArgs
    {
        public DataGridCellExcelExportingEventArgs(IRange range, ExportCellType cellType, string columnName, object cellValue, object nodeEntry, object originalSender)
        {
            Range = range;
            CellType = cellType;
            ColumnName = columnName;
            CellValue = cellValue;
            NodeEntry = nodeEntry;
            OriginalSender = originalSender;
        }

        /// <summary>The worksheet cell being written.</summary>
        public IRange Range { get; }
        public ExportCellType CellType { get; }
        public string ColumnName { get; }
        public object CellValue { get; }
        /// <summary>The record's data (a DataRowView for a DataTable), null for a header cell.</summary>
        public object NodeEntry { get; }
        /// <summary>The grid being exported.</summary>
        public object OriginalSender { get; }
        /// <summary>Set by a handler that has written the cell itself.</summary>
        public bool Handled { get; set; }
    }
}
