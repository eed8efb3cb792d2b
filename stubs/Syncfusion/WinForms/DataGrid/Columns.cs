// Stand-in for the Syncfusion Windows Forms data grid's column types
// (Syncfusion.WinForms.DataGrid): each column keeps its mapping name, header text and settings.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Syncfusion.WinForms.DataGrid.Styles;

namespace Syncfusion.WinForms.DataGrid
{
    public abstract class GridColumn
    {
        string _headerText;

        /// <summary>The table column or property that the column shows.</summary>
        public string MappingName { get; set; }

        /// <summary>The caption; the mapping name until one is set.</summary>
        public string HeaderText
        {
            get => _headerText ?? MappingName;
            set => _headerText = value;
        }

        public bool Visible { get; set; } = true;
        public double Width { get; set; } = double.NaN;
        public bool AllowEditing { get; set; } = true;
        public CellStyleInfo CellStyle { get; } = new CellStyleInfo();
        public CellStyleInfo HeaderStyle { get; } = new CellStyleInfo();
    }

    public class GridTextColumn : GridColumn { }

    public class GridCheckBoxColumn : GridColumn { }

    public class GridNumericColumn : GridColumn
    {
        public NumberFormatInfo NumberFormatInfo { get; set; }
    }

    public class GridComboBoxColumn : GridColumn
    {
        /// <summary>The choices offered in the drop-down.</summary>
        public object DataSource { get; set; }
    }

    public class GridButtonColumn : GridColumn
    {
        public List<CellButton> Buttons { get; set; } = new List<CellButton>();
    }

    public class CellButton
    {
        public string Text { get; set; }
        public Size Size { get; set; }
        public ButtonCellStyleInfo Style { get; set; }
    }
}

namespace Syncfusion.WinForms.DataGrid.Styles
{
    public partial class CellStyleInfo
    {
        public Color BackColor { get; set; }
        public GridFontInfo Font { get; } = new GridFontInfo();
    }

    public class ButtonCellStyleInfo : CellStyleInfo { }

    public partial class GridFontInfo
    {
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
    }

    /// <summary>The grid-wide styles.</summary>
    public partial class DataGridStyle
    {
        public CellStyleInfo HeaderStyle { get; } = new CellStyleInfo();
    }
}
