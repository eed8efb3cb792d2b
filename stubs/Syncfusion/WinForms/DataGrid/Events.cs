// Stand-in for the Syncfusion Windows Forms data grid's events (Syncfusion.WinForms.DataGrid.Events):
// the arguments keep what they are given and what handlers set.
using System;
using System.ComponentModel;
using Syncfusion.WinForms.DataGrid.Styles;

namespace Syncfusion.WinForms.DataGrid.Events
{
    public delegate void CellClickEventHandler(object sender, CellClickEventArgs e);
    public delegate void CellCheckBoxClickEventHandler(object sender, CellCheckBoxClickEventArgs e);
    public delegate void CellButtonClickEventHandler(object sender, CellButtonClickEventArgs e);
    public delegate void QueryCellStyleEventHandler(object sender, QueryCellStyleEventArgs e);
    public delegate void DrawCellEventHandler(object sender, DrawCellEventArgs e);
    public delegate void CurrentCellBeginEditEventHandler(object sender, CurrentCellBeginEditEventArgs e);
    public delegate void CurrentCellValidatingEventHandler(object sender, CurrentCellValidatingEventArgs e);
    public delegate void CurrentCellEndEditEventHandler(object sender, CurrentCellEndEditEventArgs e);
    public delegate void SelectionChangingEventHandler(object sender, SelectionChangingEventArgs e);
    public delegate void ContextMenuOpeningEventHandler(object sender, ContextMenuOpeningEventArgs e);

    public class CellClickEventArgs : EventArgs
    {
        public CellClickEventArgs(DataRowBase dataRow, DataColumnBase dataColumn)
        {
            DataRow = dataRow;
            DataColumn = dataColumn;
        }

        public DataRowBase DataRow { get; }
        public DataColumnBase DataColumn { get; }
    }

    public partial class CellCheckBoxClickEventArgs : EventArgs { }

    public class CellButtonClickEventArgs : EventArgs
    {
        public CellButtonClickEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }

        public int RowIndex { get; }
    }

    public class QueryCellStyleEventArgs : EventArgs
    {
        public QueryCellStyleEventArgs(DataRowBase dataRow, GridColumn column, CellStyleInfo style)
        {
            DataRow = dataRow;
            Column = column;
            Style = style;
        }

        public DataRowBase DataRow { get; }
        public int RowIndex => DataRow.Index;
        public GridColumn Column { get; }
        public CellStyleInfo Style { get; }
    }

    public class DrawCellEventArgs : EventArgs
    {
        public DrawCellEventArgs(DataRowBase dataRow, GridColumn column, string displayText)
        {
            DataRow = dataRow;
            Column = column;
            DisplayText = displayText;
        }

        public DataRowBase DataRow { get; }
        public int RowIndex => DataRow.Index;
        public GridColumn Column { get; }
        public string DisplayText { get; set; }
    }

    public class CurrentCellBeginEditEventArgs : CancelEventArgs { }

    public class CurrentCellValidatingEventArgs : EventArgs
    {
        public CurrentCellValidatingEventArgs(GridColumn column, object newValue)
        {
            Column = column;
            NewValue = newValue;
        }

        public GridColumn Column { get; }
        public object NewValue { get; }
        public bool IsValid { get; set; } = true;
        public string ErrorMessage { get; set; }
    }

    public class CurrentCellEndEditEventArgs : EventArgs { }

    public class SelectionChangingEventArgs : CancelEventArgs { }

    public class ContextMenuOpeningEventArgs : CancelEventArgs
    {
        public ContextMenuOpeningEventArgs(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; }
        public int ColumnIndex { get; }
    }
}
