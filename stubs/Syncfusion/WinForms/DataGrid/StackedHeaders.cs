// Stand-in for the Syncfusion Windows Forms data grid's stacked headers, row heights and selection
// mode (Syncfusion.WinForms.DataGrid): the grid keeps its stacked header rows, which sit above the
// column header row and so move the record rows down; row heights keep what is set. Nothing is
// drawn.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Syncfusion.WinForms.DataGrid.Enums;

namespace Syncfusion.WinForms.DataGrid
{
    public partial class SfDataGrid
    {
        public Collection<StackedHeaderRow> StackedHeaderRows { get; } = new Collection<StackedHeaderRow>();

        public GridSelectionMode SelectionMode { get; set; }
    }

    public class StackedHeaderRow
    {
        public Collection<StackedColumn> StackedColumns { get; } = new Collection<StackedColumn>();
    }

    /// <summary>A header over the columns whose mapping names ChildColumns lists, comma-separated.</summary>
    public class StackedColumn
    {
        public string ChildColumns { get; set; }
        public string HeaderText { get; set; }
    }

    public partial class TableControl
    {
        public RowHeightCollection RowHeights { get; } = new RowHeightCollection();
    }

    /// <summary>Row heights by row index; a row that was never set has the default height 0 here.</summary>
    public class RowHeightCollection
    {
        readonly Dictionary<int, int> _heights = new Dictionary<int, int>();

        public int this[int rowIndex]
        {
            get => _heights.TryGetValue(rowIndex, out var height) ? height : 0;
            set => _heights[rowIndex] = value;
        }
    }
}

namespace Syncfusion.WinForms.DataGrid.Styles
{
    public partial class DataGridStyle
    {
        public CellStyleInfo StackedHeaderStyle { get; } = new CellStyleInfo();
    }
}

namespace Syncfusion.WinForms.DataGrid.Events
{
    public partial class CellCheckBoxClickEventArgs
    {
        public CellCheckBoxClickEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }

        public int RowIndex { get; }
    }
}

namespace Syncfusion.WinForms.DataGrid.Enums
{
    public enum GridSelectionMode { None }
}
