// Stand-in for the Syncfusion Windows Forms data grid's current cell, editing and column-resizing
// switches, covered (merged) cell ranges and the event that reports exceptions raised inside the
// grid (Syncfusion.WinForms.DataGrid): the grid keeps the switches it is given; selecting a cell
// makes its column the current cell's column; the covered-range and exception events are there to
// be handled, and since nothing is drawn the grid itself never raises them.
using System;
using Syncfusion.WinForms.DataGrid.Events;

namespace Syncfusion.WinForms.DataGrid
{
    public partial class SfDataGrid
    {
        public bool AllowEditing { get; set; } = true;
        public bool AllowResizingColumns { get; set; }

        /// <summary>The cell last selected with SelectCell.</summary>
        public CurrentCellManager CurrentCell { get; } = new CurrentCellManager();

        public event QueryCoveredRangeEventHandler QueryCoveredRange;
        public event ExternalExceptionThrownEventHandler ExternalExceptionThrown;
    }

    public class CurrentCellManager
    {
        /// <summary>The column of the current cell, null until a cell is selected.</summary>
        public GridColumn Column { get; internal set; }
    }

    /// <summary>A block of cells shown as one, given by its first and last columns and rows.</summary>
    public class CoveredCellInfo
    {
        public CoveredCellInfo(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Right { get; }
        public int Top { get; }
        public int Bottom { get; }
    }
}

namespace Syncfusion.WinForms.DataGrid.Events
{
    public delegate void QueryCoveredRangeEventHandler(object sender, QueryCoveredRangeEventArgs e);
    public delegate void ExternalExceptionThrownEventHandler(object sender, ExternalExceptionThrownEventArgs e);

    public class QueryCoveredRangeEventArgs : EventArgs
    {
        public QueryCoveredRangeEventArgs(int rowIndex, GridColumn gridColumn)
        {
            RowIndex = rowIndex;
            GridColumn = gridColumn;
        }

        public int RowIndex { get; }
        public GridColumn GridColumn { get; }
        public CoveredCellInfo Range { get; set; }
        public bool Handled { get; set; }
    }

    public class ExternalExceptionThrownEventArgs : EventArgs
    {
        public ExternalExceptionThrownEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }
}
