// Stand-in for the Syncfusion Windows Forms data grid (Syncfusion.WinForms.DataGrid.SfDataGrid): a
// plain control that keeps its columns, settings and data source. Records are read from the data
// source (a DataTable gives its DataRowViews) and columns are generated from it; nothing is drawn
// and no cell event is raised by the grid itself.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Data;
using Syncfusion.WinForms.DataGrid.Enums;
using Syncfusion.WinForms.DataGrid.Events;
using Syncfusion.WinForms.DataGrid.Styles;

namespace Syncfusion.WinForms.DataGrid
{
    public partial class SfDataGrid : Control, ISupportInitialize
    {
        object _dataSource;

        public SfDataGrid()
        {
            TableControl = new TableControl(this);
        }

        public Columns Columns { get; } = new Columns();

        public bool AutoGenerateColumns { get; set; } = true;

        /// <summary>
        /// Setting a source rebuilds the view and, with AutoGenerateColumns, adds a column for each
        /// table column or public property that has none yet.
        /// </summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                _dataSource = value;
                View = value == null ? null : new CollectionViewAdv(value);
                SelectedIndex = -1;
                if (AutoGenerateColumns && value != null)
                {
                    GenerateColumns(value);
                }
            }
        }

        public CollectionViewAdv View { get; private set; }

        public TableControl TableControl { get; }

        public AutoSizeColumnsMode AutoSizeColumnsMode { get; set; }
        public bool AllowFiltering { get; set; } = true;
        public bool AllowSorting { get; set; } = true;
        public bool AllowGrouping { get; set; } = true;
        public int RowHeight { get; set; } = 24;
        public int HeaderRowHeight { get; set; } = 24;
        public SelectionUnit SelectionUnit { get; set; }
        public DataGridStyle Style { get; } = new DataGridStyle();
        public ContextMenuStrip RecordContextMenu { get; set; }

        /// <summary>Record index of the selected row, -1 when nothing is selected.</summary>
        public int SelectedIndex { get; set; } = -1;

        /// <summary>The header row and one row per record.</summary>
        public int RowCount => TableControl.HeaderRowCount + (View?.Records.Count ?? 0);

        /// <summary>
        /// Selects the row of the given record (a record entry or its data) and makes the column
        /// the current cell's column.
        /// </summary>
        public void SelectCell(object rowData, GridColumn column)
        {
            var data = rowData is RecordEntry entry ? entry.Data : rowData;
            SelectedIndex = View == null ? -1 : View.Records.ToList().FindIndex(r => Equals(r.Data, data));
            CurrentCell.Column = column;
        }

        public event CellClickEventHandler CellClick;
        public event CellClickEventHandler CellDoubleClick;
        public event CellCheckBoxClickEventHandler CellCheckBoxClick;
        public event CellButtonClickEventHandler CellButtonClick;
        public event QueryCellStyleEventHandler QueryCellStyle;
        public event DrawCellEventHandler DrawCell;
        public event CurrentCellBeginEditEventHandler CurrentCellBeginEdit;
        public event CurrentCellValidatingEventHandler CurrentCellValidating;
        public event CurrentCellEndEditEventHandler CurrentCellEndEdit;
        public event SelectionChangingEventHandler SelectionChanging;
        public event ContextMenuOpeningEventHandler ContextMenuOpening;

        public void BeginInit() { }
        public void EndInit() { }

        void GenerateColumns(object source)
        {
            if (source is DataTable table)
            {
                foreach (DataColumn column in table.Columns)
                {
                    AddGenerated(column.ColumnName, column.DataType);
                }
                return;
            }
            var first = (source as IEnumerable)?.Cast<object>().FirstOrDefault();
            if (first != null)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(first))
                {
                    AddGenerated(property.Name, property.PropertyType);
                }
            }
        }

        void AddGenerated(string name, Type type)
        {
            if (Columns[name] != null)
                return;
            GridColumn column;
            if (type == typeof(bool))
                column = new GridCheckBoxColumn();
            else if (type.IsPrimitive || type == typeof(decimal))
                column = new GridNumericColumn();
            else
                column = new GridTextColumn();
            column.MappingName = name;
            Columns.Add(column);
        }
    }

    /// <summary>The grid's columns, found by position or by mapping name (null when none).</summary>
    public class Columns : Collection<GridColumn>
    {
        public GridColumn this[string mappingName] => this.FirstOrDefault(c => c.MappingName == mappingName);
    }

    /// <summary>
    /// The grid's drawing surface in the library; here it only converts between record indexes and
    /// row indexes, the header row being row 0.
    /// </summary>
    public partial class TableControl : Control
    {
        internal TableControl(SfDataGrid grid)
        {
            Grid = grid;
        }

        internal SfDataGrid Grid { get; }

        internal int HeaderRowCount => 1 + Grid.StackedHeaderRows.Count;

        public int ResolveToRowIndex(int recordIndex) => recordIndex < 0 ? -1 : recordIndex + HeaderRowCount;
    }

    public static class DataGridIndexResolver
    {
        /// <summary>The record shown in a row, -1 for a header row.</summary>
        public static int ResolveToRecordIndex(TableControl tableControl, int rowIndex) =>
            rowIndex < tableControl.HeaderRowCount ? -1 : rowIndex - tableControl.HeaderRowCount;
    }

    /// <summary>A row of the grid as cell events report it.</summary>
    public class DataRowBase
    {
        public DataRowBase(int index, RowType rowType)
        {
            Index = index;
            RowType = rowType;
        }

        public int Index { get; }
        public RowType RowType { get; }
    }

    /// <summary>A column of the grid as cell events report it.</summary>
    public class DataColumnBase
    {
        public DataColumnBase(GridColumn gridColumn)
        {
            GridColumn = gridColumn;
        }

        public GridColumn GridColumn { get; }
    }
}

namespace Syncfusion.WinForms.DataGrid.Interactivity
{
    public static class SelectionHelper
    {
        /// <summary>The data of the record shown in a row, null for a header row or past the end.</summary>
        public static object GetRecordAtRowIndex(SfDataGrid dataGrid, int rowIndex)
        {
            int index = DataGridIndexResolver.ResolveToRecordIndex(dataGrid.TableControl, rowIndex);
            var records = dataGrid.View?.Records;
            return records != null && index >= 0 && index < records.Count ? records[index].Data : null;
        }
    }
}

namespace Syncfusion.WinForms.DataGrid.Enums
{
    public enum AutoSizeColumnsMode { None, AllCells, Fill, AllCellsWithLastColumnFill }

    public enum SelectionUnit { Row, Cell }

    public enum RowType { HeaderRow, DefaultRow }
}
