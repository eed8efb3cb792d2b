/*
 * Reads and writes cell values by column name, either through a Syncfusion SfDataGrid's view or
 * directly on a DataTable whose rows are identified by their "Tag" column. The grid lookups turn a
 * row index, or a record index resolved to a row index, into the underlying record and read the
 * column through the view's property access provider. When no record or row is found, DBNull.Value
 * is returned instead of null.
 */
using System.Data;
using System.Windows.Forms;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Interactivity;

namespace DALSARIO.OutputBase
{
    public static class CellValueExtension
    {
        public static object GetCellValue(this SfDataGrid dataGrid, int rowIndex, string colName)
        {
            // A row index with no record behind it yields null here, and the method then returns
            // DBNull.Value.
            var rowRecord = SelectionHelper.GetRecordAtRowIndex(dataGrid, rowIndex);
            if(rowRecord != null)
            {
                return dataGrid.View.GetPropertyAccessProvider().GetValue(rowRecord, colName);
            }
            return System.DBNull.Value;
        }

        public static object GetCellValue_Record(this SfDataGrid dataGrid, int recordIndex, string colName)
        {
            // recordIndex counts data records, which can differ from grid row indexes, so it is
            // mapped to a row index before the same lookup GetCellValue does.
            int rowIndex = dataGrid.TableControl.ResolveToRowIndex(recordIndex);
            var rowRecord = SelectionHelper.GetRecordAtRowIndex(dataGrid, rowIndex);
            if (rowRecord != null)
            {
                return dataGrid.View.GetPropertyAccessProvider().GetValue(rowRecord, colName);
            }
            return System.DBNull.Value;
        }

        public static void SelectCell(this SfDataGrid dataGrid, int rowInd, string colName)
        {
            // Unlike GetCellValue, rowInd indexes View.Records directly, so it is a record index
            // rather than a grid row index.
            var record = dataGrid.View.Records[rowInd];
            var col = dataGrid.Columns[colName];
            dataGrid.SelectCell(record, col);
        }

        public static object GetCellValue(this SfDataGrid dataGrid, DataRowView rowData, string colName)
        {
            if (rowData != null)
            {
                return dataGrid.View.GetPropertyAccessProvider().GetValue(rowData, colName);
            }
            return System.DBNull.Value;
        }

        public static void SetCellValue<T>(this DataTable dt, string col, string tag, T newValue)
        {
            foreach (DataRow row in dt.Rows)
            {
                // Every row whose Tag matches is updated, not just the first.
                if (row["Tag"].ToString() == tag)
                {
                    row[col] = newValue;
                }
            }
        }

        public static object GetCellValue(this DataTable dt, string col, string tag)
        {
            foreach (DataRow row in dt.Rows)
            {
                if (row["Tag"].ToString() == tag)
                {
                    // Only the first row with a matching Tag is read, even when several rows
                    // match.
                    return row[col];
                }
            }
            return System.DBNull.Value;
        }
    }
}
