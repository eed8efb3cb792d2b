// Stand-in for the Syncfusion Windows Forms data grid's table summary rows
// (Syncfusion.WinForms.DataGrid.GridTableSummaryRow, GridSummaryColumn), a cell style's horizontal
// alignment and a font's size: they keep what the code sets; nothing is drawn.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Syncfusion.WinForms.DataGrid
{
    public class GridSummaryColumn
    {
        public string Name { get; set; }
        public string Format { get; set; }
        public string MappingName { get; set; }
    }

    public class GridTableSummaryRow
    {
        public string Title { get; set; }
        public List<GridSummaryColumn> SummaryColumns { get; } = new List<GridSummaryColumn>();
    }

    public partial class SfDataGrid
    {
        public List<GridTableSummaryRow> TableSummaryRows { get; } = new List<GridTableSummaryRow>();
    }
}

namespace Syncfusion.WinForms.DataGrid.Styles
{
    public partial class CellStyleInfo
    {
        public HorizontalAlignment HorizontalAlignment { get; set; }
    }

    public partial class GridFontInfo
    {
        public float Size { get; set; }
    }
}
