// Stand-in for Syncfusion's WPF data grid (Syncfusion.SfGrid.WPF: SfDataGrid, its columns, renderers,
// column sizer and Excel export). A plain control that keeps its columns, comparers and settings;
// the Excel export writes the header texts and the records of the view into an XlsIO worksheet
// (XlsIO/XlsIO.cs), offering each cell to the exporting handlers first. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid.Cells;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.XlsIO;

namespace Syncfusion.Data
{
    public partial class CollectionViewAdv
    {
        /// <summary>Index of the current record, -1 when none.</summary>
        public int CurrentPosition { get; private set; } = -1;

        public bool Contains(object item) => Records.Any(r => Equals(r.Data, item));

        public bool MoveCurrentTo(object item)
        {
            CurrentPosition = Records.Select(r => r.Data).ToList().IndexOf(item);
            return CurrentPosition >= 0;
        }
    }

    public class SortComparer
    {
        public string PropertyName { get; set; }
        public IComparer<object> Comparer { get; set; }
    }

    public class SortComparers : ObservableCollection<SortComparer>
    {
    }
}

namespace Syncfusion.UI.Xaml.ScrollAxis
{
    public struct RowColumnIndex
    {
        public RowColumnIndex(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
    }
}

namespace Syncfusion.UI.Xaml.Grid
{
    public partial class GridColumn : DependencyObject
    {
        public string MappingName { get; set; }
        public string HeaderText { get; set; }
        public double Width { get; set; } = double.NaN;
        /// <summary>
        /// With no width set, this stub reports MinimumWidth, where Syncfusion reports the width
        /// found by layout.
        /// </summary>
        public double ActualWidth => double.IsNaN(Width) ? MinimumWidth : Width;
        public double MinimumWidth { get; set; }
        public bool IsHidden { get; set; }
        public virtual string CellType => "TextBox";
        public DataTemplateSelector CellTemplateSelector { get; set; }
    }

    public class GridTextColumn : GridColumn
    {
    }

    public class GridNumericColumn : GridColumn
    {
        public int NumberDecimalDigits { get; set; } = 2;
        public override string CellType => "Numeric";
    }

    public class Columns : ObservableCollection<GridColumn>
    {
    }

    public class GroupColumnDescription
    {
        public string ColumnName { get; set; }
    }

    public class AutoGeneratingColumnArgs : EventArgs
    {
        public AutoGeneratingColumnArgs(GridColumn column) { Column = column; }
        public GridColumn Column { get; set; }
        public bool Cancel { get; set; }
    }

    public class QueryRowHeightEventArgs : EventArgs
    {
        public QueryRowHeightEventArgs(int rowIndex, double height) { RowIndex = rowIndex; Height = height; }
        public int RowIndex { get; }
        public double Height { get; set; }
        public bool Handled { get; set; }
    }

    public enum GridQueryBounds { Width, Height }

    public class GridRowSizingOptions
    {
        public List<string> ExcludeColumns { get; set; } = new List<string>();
    }

    /// <summary>Sizes columns and rows; with nothing laid out, no automatic row height is known.</summary>
    public class GridColumnSizer
    {
        public GridColumnSizer(SfDataGrid dataGrid) { DataGrid = dataGrid; }

        public SfDataGrid DataGrid { get; }

        public void Refresh() { }

        public bool GetAutoRowHeight(int rowIndex, GridRowSizingOptions options, out double height) =>
            GetAutoRowHeight(rowIndex, options, out height, false);

        public bool GetAutoRowHeight(int rowIndex, GridRowSizingOptions options, out double height, bool includeHeader)
        {
            // This stub measures no cells and always returns false with RowHeight, where
            // Syncfusion computes the height from the cell contents and returns true when it did.
            height = DataGrid?.RowHeight ?? 0;
            return false;
        }

        protected virtual Size GetCellSize(Size rect, GridColumn column, object data, GridQueryBounds bounds) => rect;
    }

    public class GridSelectionController
    {
        public GridSelectionController(SfDataGrid dataGrid) { DataGrid = dataGrid; }
        public SfDataGrid DataGrid { get; }
    }

    public class GridHeaderCellControl : ContentControl
    {
    }

    /// <summary>The row of cells of a data row.</summary>
    public class VirtualizingCellsControl : Control
    {
    }

    public class GridCellRendererCollection : Dictionary<string, object>
    {
    }

    public partial class SfDataGrid : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(SfDataGrid),
                new PropertyMetadata(null, (d, e) => ((SfDataGrid)d).OnItemsSourceChanged(e)));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(SfDataGrid));

        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register(nameof(Columns), typeof(Columns), typeof(SfDataGrid));

        public SfDataGrid()
        {
            Columns = new Columns();
            GridColumnSizer = new GridColumnSizer(this);
        }

        public event EventHandler<AutoGeneratingColumnArgs> AutoGeneratingColumn;
        public event EventHandler<QueryRowHeightEventArgs> QueryRowHeight;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public Columns Columns
        {
            get => (Columns)GetValue(ColumnsProperty);
            set => SetValue(ColumnsProperty, value);
        }

        public int SelectedIndex { get; set; } = -1;
        public CollectionViewAdv View { get; private set; }
        public double RowHeight { get; set; } = 24;
        public int FrozenColumnCount { get; set; }
        public Style CellStyle { get; set; }
        public DataTemplateSelector CellTemplateSelector { get; set; }
        public GridColumnSizer GridColumnSizer { get; set; }
        public GridSelectionController SelectionController { get; set; }
        public GridCellRendererCollection CellRenderers { get; } = new GridCellRendererCollection();
        public ObservableCollection<GroupColumnDescription> GroupColumnDescriptions { get; } = new ObservableCollection<GroupColumnDescription>();
        public SortComparers SortComparers { get; } = new SortComparers();

        /// <summary>
        /// This stub scrolls nothing, unlike Syncfusion, which brings the cell into view.
        /// </summary>
        public void ScrollInView(RowColumnIndex index) { }

        /// <summary>No printer is driven by the stand-in.</summary>
        public void Print() { }
    }
}

namespace Syncfusion.UI.Xaml.Grid.Helpers
{
    public class LineSizes
    {
        public double TotalExtent { get; set; }
    }

    public class ScrollLines
    {
        public double ViewSize { get; set; }
    }

    public class VisualContainer
    {
        public LineSizes RowHeights { get; } = new LineSizes();
        public ScrollLines ScrollRows { get; } = new ScrollLines();
    }

    public static class GridHelper
    {
        /// <summary>
        /// This stub gives a new container on every call, with zero extents, instead of the grid's
        /// laid-out one.
        /// </summary>
        public static VisualContainer GetVisualContainer(this SfDataGrid grid) => new VisualContainer();
    }
}

namespace Syncfusion.UI.Xaml.Grid.Cells
{
    public class DataColumnBase
    {
        public GridColumn GridColumn { get; set; }
    }

    public class GridCellComboBoxRenderer
    {
        protected virtual void OnEditElementLoaded(object sender, RoutedEventArgs e) { }
    }

    public class GridCellNumericRenderer
    {
        public virtual void OnInitializeDisplayElement(DataColumnBase dataColumn, TextBlock uiElement, object dataContext) { }
        public virtual void OnUpdateDisplayBinding(DataColumnBase dataColumn, TextBlock uiElement, object dataContext) { }
    }
}

namespace Syncfusion.UI.Xaml.Grid.Converter
{
    public enum ExportCellType { HeaderCell, RecordCell }

    public class ExcelCellStyle
    {
        public Brush BackGroundBrush { get; set; }
    }

    public class GridExcelExportingEventArgs : EventArgs
    {
        public GridExcelExportingEventArgs(ExportCellType cellType, IRange range) { CellType = cellType; Range = range; }
        public ExportCellType CellType { get; }
        public IRange Range { get; }
        public ExcelCellStyle CellStyle { get; } = new ExcelCellStyle();
        public bool Handled { get; set; }
    }

    public class GridCellExcelExportingEventArgs : EventArgs
    {
        public GridCellExcelExportingEventArgs(ExportCellType cellType, IRange range, string columnName, object cellValue, object nodeEntry)
        {
            CellType = cellType; Range = range; ColumnName = columnName; CellValue = cellValue; NodeEntry = nodeEntry;
        }

        public ExportCellType CellType { get; }
        public IRange Range { get; }
        public string ColumnName { get; }
        public object CellValue { get; }
        public object NodeEntry { get; }
        public bool Handled { get; set; }
    }

    public delegate void GridExcelExportingEventHandler(object sender, GridExcelExportingEventArgs e);

    public delegate void GridCellExcelExportingEventHandler(object sender, GridCellExcelExportingEventArgs e);

    public class ExcelExportingOptions
    {
        public GridExcelExportingEventHandler ExportingEventHandler { get; set; }
        public GridCellExcelExportingEventHandler CellsExportingEventHandler { get; set; }
        public ExcelVersion ExcelVersion { get; set; }
        public List<string> ExcludeColumns { get; set; } = new List<string>();
    }

    public static class GridExcelExportExtension
    {
        /// <summary>
        /// Writes the visible columns' header texts into row 1 of the only sheet of a new workbook
        /// and the view's records below, offering every cell to the handlers of the options.
        /// </summary>
        public static ExcelEngine ExportToExcel(this SfDataGrid grid, CollectionViewAdv view, ExcelExportingOptions options)
        {
            var engine = new ExcelEngine();
            var sheet = ((WorkbookCollection)engine.Excel).Create(1).Worksheets[0];
            var columns = grid.Columns.Where(c => !c.IsHidden && !options.ExcludeColumns.Contains(c.MappingName)).ToList();
            var records = view?.Records.Select(r => r.Data).ToList() ?? new List<object>();
            var access = view?.GetPropertyAccessProvider() ?? new PropertyAccessProvider();

            for (int c = 0; c < columns.Count; c++)
            {
                var header = sheet[1, c + 1];
                var headerArgs = new GridExcelExportingEventArgs(ExportCellType.HeaderCell, header);
                // Handled on the header arguments is ignored in this stub.
                options.ExportingEventHandler?.Invoke(grid, headerArgs);
                ExportCell(grid, options, header, ExportCellType.HeaderCell, columns[c], columns[c].HeaderText ?? columns[c].MappingName, null);

                for (int r = 0; r < records.Count; r++)
                {
                    var value = access.GetValue(records[r], columns[c].MappingName);
                    ExportCell(grid, options, sheet[r + 2, c + 1], ExportCellType.RecordCell, columns[c], value, records[r]);
                }
            }
            return engine;
        }

        private static void ExportCell(SfDataGrid grid, ExcelExportingOptions options, IRange range, ExportCellType cellType, GridColumn column, object value, object record)
        {
            ((Range)range).SetValue(value);
            var args = new GridCellExcelExportingEventArgs(cellType, range, column.MappingName, value, record);
            options.CellsExportingEventHandler?.Invoke(grid, args);
        }
    }
}
