// Stand-in for Syncfusion's WPF grid control (Syncfusion.Grid.Wpf: GridControl, GridDataControl,
// their model, styles, cell models and renderers). A plain control: the model keeps its row and
// column counts, widths, styles, covered ranges and selections as the code sets them, the cell
// styles keep their values, and the query/commit events are raised by GetCellInfo/SetCellInfo;
// nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.Windows.Controls.Cells;
using Syncfusion.Windows.Controls.Scroll;

namespace Syncfusion.Windows.ComponentModel
{
    public class SyncfusionRoutedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SyncfusionRoutedEventHandler(object sender, SyncfusionRoutedEventArgs args);
}

namespace Syncfusion.Windows.Controls.Cells
{
    public class CellMarginsInfo
    {
        public CellMarginsInfo(double all) : this(all, all, all, all) { }

        public CellMarginsInfo(double left, double top, double right, double bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }

        public Thickness ToThickness() => new Thickness(Left, Top, Right, Bottom);
    }

    /// <summary>A block of cells shown as one, from (Top, Left) to (Bottom, Right).</summary>
    public class CoveredCellInfo
    {
        public CoveredCellInfo(int top, int left, int bottom, int right)
        {
            Top = top; Left = left; Bottom = bottom; Right = right;
        }

        public int Top { get; }
        public int Left { get; }
        public int Bottom { get; }
        public int Right { get; }
    }

    public class CoveredCellInfoCollection : List<CoveredCellInfo>
    {
    }

    public struct RowColumnIndex
    {
        public RowColumnIndex(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }

        public static bool operator ==(RowColumnIndex a, RowColumnIndex b) => a.RowIndex == b.RowIndex && a.ColumnIndex == b.ColumnIndex;
        public static bool operator !=(RowColumnIndex a, RowColumnIndex b) => !(a == b);
        public override bool Equals(object obj) => obj is RowColumnIndex other && this == other;
        public override int GetHashCode() => RowIndex * 397 ^ ColumnIndex;
    }
}

namespace Syncfusion.Windows.Controls.Scroll
{
    public interface IEditableLineSizeHost
    {
        double this[int index] { get; set; }
    }

    public class ScrollLines
    {
        public int LastBodyVisibleLineIndex { get; set; }
    }

    public class ScrollAxisControl : Control
    {
        public ScrollLines ScrollRows { get; } = new ScrollLines();

        /// <summary>No layout is computed here: every point maps to no cell (-1, -1).</summary>
        public RowColumnIndex PointToCellRowColumnIndex(Point point) => new RowColumnIndex(-1, -1);
    }

}

namespace Syncfusion.Windows.Data
{
}

namespace Syncfusion.Windows.Styles
{
}

namespace Syncfusion.Windows.Controls.Grid.Converter
{
    public class ExcelExportingOptions
    {
        public Syncfusion.XlsIO.ExcelVersion ExcelVersion { get; set; }
    }

    public static class GridExcelExportExtensions
    {
        /// <summary>Writes the cell values of the model into the worksheet, row by row from A1.</summary>
        public static void ExportToExcel(this GridModel model, Syncfusion.XlsIO.IWorksheet worksheet, ExcelExportingOptions options)
        {
            for (int r = 0; r < model.RowCount; r++)
                for (int c = 0; c < model.ColumnCount; c++)
                {
                    var value = model[r, c].CellValue;
                    if (value != null) worksheet[r + 1, c + 1].Value = Convert.ToString(value, CultureInfo.CurrentCulture);
                }
        }
    }
}

namespace Syncfusion.Windows.Controls.Grid
{
    [Flags]
    public enum GridSelectionFlags { None = 0, Cell = 1, Row = 2, Column = 4, Table = 8, Multiple = 16, Shift = 32, Keyboard = 64, AlphaBlend = 128, Any = 255 }

    public enum GridSelectionMode { None, One, MultiSimple, MultiExtended }

    public enum GridWrapCellBehavior { None, WrapRow, NextControlInForm }

    [Flags]
    public enum CopyPaste { None = 0, CutCell = 1, Copy = 2, Paste = 4, TextPaste = 8, ValuePaste = 16, HeaderCopy = 32, HeaderPaste = 64, IncludeFormat = 128 }

    public enum GridCellActivateAction { None, SelectAll, SetCurrent, PositionCaret, DblClickOnCell }

    public enum GridCellEnterKeyPressBehaviors { None, MoveToNextRow, MoveToNextColumn }

    public enum GridDropDownStyle { Editable, Exclusive, AutoComplete }

    public enum GridResizeCellsReason { ByMouse, ResizeToFit }

    public enum GridResizeToFitOptions { None, NoStretch, ResizeCoveredCells, IncludeHeaders }

    public enum GridSelectionReason { Keyboard, Mouse, SetCurrentCell, SelectRange, ClearSelection }

    public enum GridRangeInfoType { Empty, Cells, Rows, Cols, Table }

    public enum GridDataTableCellType { None, TextBox, CheckBox, ColumnHeaderCell, RecordCell, DetailsView }

    /// <summary>A cell range; whole rows, whole columns or the table when its type says so.</summary>
    public class GridRangeInfo
    {
        private GridRangeInfo(GridRangeInfoType type, int top, int left, int bottom, int right)
        {
            RangeType = type; Top = top; Left = left; Bottom = bottom; Right = right;
        }

        public static GridRangeInfo Empty => new GridRangeInfo(GridRangeInfoType.Empty, -1, -1, -1, -1);
        public static GridRangeInfo Cells(int top, int left, int bottom, int right) => new GridRangeInfo(GridRangeInfoType.Cells, top, left, bottom, right);
        public static GridRangeInfo Row(int row) => Rows(row, row);
        public static GridRangeInfo Rows(int top, int bottom) => new GridRangeInfo(GridRangeInfoType.Rows, top, 0, bottom, int.MaxValue);
        public static GridRangeInfo Cols(int left, int right) => new GridRangeInfo(GridRangeInfoType.Cols, 0, left, int.MaxValue, right);
        public static GridRangeInfo Table() => new GridRangeInfo(GridRangeInfoType.Table, 0, 0, int.MaxValue, int.MaxValue);

        public GridRangeInfoType RangeType { get; }
        public int Top { get; }
        public int Left { get; }
        public int Bottom { get; }
        public int Right { get; }
        public bool IsEmpty => RangeType == GridRangeInfoType.Empty;

        /// <summary>Bounds open row or column ranges by the given last row and column.</summary>
        public GridRangeInfo ExpandRange(int minRow, int minCol, int maxRow, int maxCol)
        {
            if (IsEmpty) return this;
            return Cells(Math.Max(Top, minRow), Math.Max(Left, minCol), Math.Min(Bottom, maxRow), Math.Min(Right, maxCol));
        }
    }

    public class GridRangeInfoList : List<GridRangeInfo>
    {
        public GridRangeInfo ActiveRange => Count > 0 ? this[Count - 1] : GridRangeInfo.Empty;
    }

    public class GridSelections : IEnumerable
    {
        private readonly GridRangeInfoList _ranges = new GridRangeInfoList();
        public void Add(GridRangeInfo range) => _ranges.Add(range);
        public void Clear() => _ranges.Clear();
        public GridRangeInfoList Ranges => _ranges;
        public IEnumerator GetEnumerator() => _ranges.GetEnumerator();
    }

    /// <summary>Line sizes by index; lines never set have the default size.</summary>
    public class GridLineSizes : IEditableLineSizeHost
    {
        private readonly Dictionary<int, double> _sizes = new Dictionary<int, double>();
        private readonly HashSet<int> _hidden = new HashSet<int>();

        public double DefaultLineSize { get; set; } = 64;
        public int LineCount { get; set; }

        public double this[int index]
        {
            get => _sizes.TryGetValue(index, out var size) ? size : DefaultLineSize;
            set { _sizes[index] = value; if (index >= LineCount) LineCount = index + 1; }
        }

        public void SetHidden(int from, int to, bool hide)
        {
            for (int i = from; i <= to; i++)
            {
                if (hide) _hidden.Add(i); else _hidden.Remove(i);
            }
        }

        public bool GetHidden(int index) => _hidden.Contains(index);

        internal IEnumerable<GridRangeInfo> HiddenRanges(Func<int, int, GridRangeInfo> range) => _hidden.OrderBy(i => i).Select(i => range(i, i));
    }

    public class GridModelOptions
    {
        public GridSelectionFlags AllowSelection { get; set; }
        public GridSelectionMode ListBoxSelectionMode { get; set; }
        public GridWrapCellBehavior WrapCellBehavior { get; set; }
        public CopyPaste CopyPasteOption { get; set; }
        public bool ShowCurrentCell { get; set; }
        public bool AllowTextSelectionOnReadOnly { get; set; }
        public GridCellActivateAction ActivateCurrentCellBehavior { get; set; }
        public GridCellEnterKeyPressBehaviors EnterKeyBehaviour { get; set; }
    }

    public class GridCellPos
    {
        public GridCellPos(int rowIndex, int columnIndex) { RowIndex = rowIndex; ColumnIndex = columnIndex; }
        public int RowIndex { get; }
        public int ColumnIndex { get; }
    }

    /// <summary>The cell style: what the code sets on a cell is kept and read back.</summary>
    public class GridStyleInfo
    {
        public GridStyleInfo() { }

        public GridStyleInfo(GridStyleInfo source)
        {
            if (source != null) CopyFrom(source);
        }

        private void CopyFrom(GridStyleInfo s)
        {
            _cellValue = s._cellValue; HasCellValue = s.HasCellValue; CellValue2 = s.CellValue2; CellType = s.CellType;
            ReadOnly = s.ReadOnly; Enabled = s.Enabled; IsEditable = s.IsEditable; IsThreeState = s.IsThreeState;
            ItemsSource = s.ItemsSource; DisplayMember = s.DisplayMember; DropDownStyle = s.DropDownStyle;
            CellItemTemplate = s.CellItemTemplate; CellEditTemplate = s.CellEditTemplate; CellItemTemplateKey = s.CellItemTemplateKey;
            HorizontalAlignment = s.HorizontalAlignment; VerticalAlignment = s.VerticalAlignment; Padding = s.Padding;
            TextMargins = s.TextMargins; Background = s.Background; Foreground = s.Foreground; ToolTip = s.ToolTip;
            ShowTooltip = s.ShowTooltip; NumberFormat = s.NumberFormat; AcceptsReturn = s.AcceptsReturn; Text = s.Text;
            CellRowColumnIndex = s.CellRowColumnIndex; Identity = s.Identity;
        }

        private object _cellValue;

        public object CellValue
        {
            get => _cellValue;
            set { _cellValue = value; HasCellValue = true; }
        }

        public bool HasCellValue { get; private set; }
        public object CellValue2 { get; set; }
        public string CellType { get; set; } = "TextBox";
        public string Text { get; set; }
        public bool ReadOnly { get; set; }
        public bool Enabled { get; set; } = true;
        public bool IsEditable { get; set; } = true;
        public bool IsThreeState { get; set; }
        public bool AcceptsReturn { get; set; }
        public IEnumerable ItemsSource { get; set; }
        public string DisplayMember { get; set; }
        public GridDropDownStyle DropDownStyle { get; set; }
        public DataTemplate CellItemTemplate { get; set; }
        public DataTemplate CellEditTemplate { get; set; }
        public string CellItemTemplateKey { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public CellMarginsInfo Padding { get; set; } = new CellMarginsInfo(0);
        public CellMarginsInfo TextMargins { get; set; } = new CellMarginsInfo(0);
        public Brush Background { get; set; }
        public Brush Foreground { get; set; } = Brushes.Black;
        public object ToolTip { get; set; }
        public bool ShowTooltip { get; set; }
        public NumberFormatInfo NumberFormat { get; set; }
        public RowColumnIndex CellRowColumnIndex { get; set; }
        public object Identity { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public GridBorders Borders { get; } = new GridBorders();
    }

    public class GridBorders
    {
        public Pen Left { get; set; }
        public Pen Top { get; set; }
        public Pen Right { get; set; }
        public Pen Bottom { get; set; }
    }

    public class GridDataTableStyleInfoIdentity
    {
        public GridDataTableCellType TableCellType { get; set; }
        public object Record { get; set; }
    }

    public class GridDataStyleInfo : GridStyleInfo
    {
        public GridDataTableStyleInfoIdentity CellIdentity { get; set; } = new GridDataTableStyleInfoIdentity();
    }

    public class ErrorInfoStyle
    {
        public Thickness AdjustErrorInfoMargin(Thickness margin, Size cellSize) => margin;
    }

    public class GridRenderStyleInfo : GridStyleInfo
    {
        public GridControlBase GridControl { get; set; }
        public GridStyleInfo ModelStyle { get; set; }
        public bool HasImageIndex { get; set; }
        public ErrorInfoStyle ErrorInfo { get; } = new ErrorInfoStyle();
        public Thickness AdjustImageWidthAndHeightToMargin(Thickness margin, Size cellSize) => margin;
        public GridRenderStyleInfo Copy() => (GridRenderStyleInfo)MemberwiseClone();
    }

    public class GridQueryCellInfoEventArgs : EventArgs
    {
        public GridQueryCellInfoEventArgs(GridCellPos cell, GridStyleInfo style) { Cell = cell; Style = style; }
        public GridCellPos Cell { get; }
        public GridStyleInfo Style { get; }
        public bool Handled { get; set; }
    }

    public class GridCommitCellInfoEventArgs : EventArgs
    {
        public GridCommitCellInfoEventArgs(GridCellPos cell, GridStyleInfo style) { Cell = cell; Style = style; }
        public GridCellPos Cell { get; }
        public GridStyleInfo Style { get; }
        public bool Handled { get; set; }
    }

    public class GridCutPasteEventArgs : EventArgs
    {
        public GridRangeInfoList RangeList { get; set; } = new GridRangeInfoList();
        public string ClipboardText { get; set; }
        public bool Handled { get; set; }
    }

    public class GridResizingColumnsEventArgs : EventArgs
    {
        public GridResizeCellsReason Reason { get; set; }
        public GridRangeInfo Columns { get; set; }
        public double Width { get; set; }
    }

    public class GridSelectionChangedEventArgs : EventArgs
    {
        public GridSelectionReason Reason { get; set; }
        public GridRangeInfo Range { get; set; }
    }

    public class GridCellClickEventArgs : RoutedEventArgs
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int ClickCount { get; set; }
    }

    public class MouseControllerEventArgs : EventArgs
    {
        public MouseEventArgs SourceEventArgs { get; set; }
    }

    public class GridCellMouseControllerEventArgs : RoutedEventArgs
    {
        public MouseControllerEventArgs MouseControllerEventArgs { get; set; }
    }

    public class GridDataDetailsViewExpandingEventArgs : EventArgs
    {
        public object Record { get; set; }
        public bool Cancel { get; set; }
        public DataTemplate DetailsViewTemplate { get; set; }
    }

    public class CellModelDictionary : Dictionary<string, GridCellModelBase>
    {
    }

    public class GridCellModelCollection : Dictionary<string, GridCellModelBase>
    {
    }

    /// <summary>The grid's data: sizes, styles per cell and per column, covered cells, selections.</summary>
    public class GridModel
    {
        private readonly Dictionary<(int, int), GridStyleInfo> _cells = new Dictionary<(int, int), GridStyleInfo>();
        private int _columnCount;

        public event EventHandler<GridQueryCellInfoEventArgs> QueryCellInfo;
        public event EventHandler<GridCommitCellInfoEventArgs> CommitCellInfo;
        public event EventHandler<GridCutPasteEventArgs> ClipboardPaste;
        public event EventHandler<GridCutPasteEventArgs> ClipboardPasted;
        public event EventHandler<GridCutPasteEventArgs> ClipboardCopy;

        public GridControlBase Grid { get; internal set; }
        public GridModelOptions Options { get; } = new GridModelOptions();
        public int RowCount { get; set; }
        public int ColumnCount
        {
            get => _columnCount;
            set { _columnCount = value; ColumnWidths.LineCount = value; }
        }
        public int HeaderRows { get; set; }
        public int HeaderColumns { get; set; }
        public int FrozenRows { get; set; }
        public int FrozenColumns { get; set; }
        public GridLineSizes ColumnWidths { get; } = new GridLineSizes();
        public GridLineSizes RowHeights { get; } = new GridLineSizes { DefaultLineSize = 22 };
        public CoveredCellInfoCollection CoveredRanges { get; } = new CoveredCellInfoCollection();
        public CoveredCellInfoCollection CoveredCells => CoveredRanges;
        public GridSelections Selections { get; } = new GridSelections();
        public GridCellModelCollection CellModels { get; } = new GridCellModelCollection();
        public IEnumerable<GridRangeInfo> HiddenColRanges => ColumnWidths.HiddenRanges(GridRangeInfo.Cols);
        public IEnumerable<GridRangeInfo> HiddenRowRanges => RowHeights.HiddenRanges(GridRangeInfo.Rows);

        public GridStyleInfo this[int row, int column]
        {
            get
            {
                if (!_cells.TryGetValue((row, column), out var style))
                {
                    style = new GridStyleInfo { CellRowColumnIndex = new RowColumnIndex(row, column) };
                    _cells[(row, column)] = style;
                }
                return style;
            }
        }

        public GridStyleInfoStore ColStyles { get; } = new GridStyleInfoStore();
        public GridCurrencyManager CurrencyManager { get; } = new GridCurrencyManager();

        /// <summary>Fills the style from the stored cell and lets QueryCellInfo handlers change it.</summary>
        public void GetCellInfo(int row, int column, GridStyleInfo style)
        {
            var stored = this[row, column];
            style.CellValue = stored.CellValue;
            style.CellType = stored.CellType;
            style.ReadOnly = stored.ReadOnly;
            QueryCellInfo?.Invoke(this, new GridQueryCellInfoEventArgs(new GridCellPos(row, column), style));
        }

        /// <summary>Raises CommitCellInfo; unless a handler handles it, the value is stored in the cell.</summary>
        public void SetCellInfo(int row, int column, GridStyleInfo style)
        {
            var args = new GridCommitCellInfoEventArgs(new GridCellPos(row, column), style);
            CommitCellInfo?.Invoke(this, args);
            if (!args.Handled) this[row, column].CellValue = style.CellValue;
        }

        /// <summary>
        /// This stub leaves row heights unchanged, whereas Syncfusion's ResizeRowsToFit sets the
        /// heights of the rows in the range to fit their contents.
        /// </summary>
        public void ResizeRowsToFit(GridRangeInfo range, GridResizeToFitOptions options) { }

        internal void RaiseClipboardCopy(GridCutPasteEventArgs e) => ClipboardCopy?.Invoke(this, e);
        internal void RaiseClipboardPaste(GridCutPasteEventArgs e) => ClipboardPaste?.Invoke(this, e);
        internal void RaiseClipboardPasted(GridCutPasteEventArgs e) => ClipboardPasted?.Invoke(this, e);
    }

    /// <summary>The current cell: its position and whether it is being edited.</summary>
    public class GridCurrentCell
    {
        public int RowIndex { get; private set; } = -1;
        public int ColumnIndex { get; private set; } = -1;
        public bool IsEditing { get; private set; }
        public bool HasCurrentCell => RowIndex >= 0 && ColumnIndex >= 0;
        public RowColumnIndex CellRowColumnIndex => new RowColumnIndex(RowIndex, ColumnIndex);
        public IGridCellRenderer Renderer { get; set; }

        public bool MoveTo(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex; ColumnIndex = columnIndex; IsEditing = false;
            return true;
        }

        public bool MoveTo(RowColumnIndex index) => MoveTo(index.RowIndex, index.ColumnIndex);
        public bool MoveRight() => MoveTo(RowIndex, ColumnIndex + 1);
        public bool MoveDown() => MoveTo(RowIndex + 1, ColumnIndex);
        /// <summary>
        /// This stub does not scroll, whereas Syncfusion's ScrollInView scrolls the grid so that
        /// the current cell is visible.
        /// </summary>
        public void ScrollInView() { }
        public bool BeginEdit() => BeginEdit(false);
        public bool BeginEdit(bool focusCellUIElement) { IsEditing = HasCurrentCell; return IsEditing; }
        public bool EndEdit() { IsEditing = false; return true; }
        public bool ConfirmChanges() => true;
    }

    public class GridCurrencyManager
    {
        public GridCurrentCell CurrentCell { get; } = new GridCurrentCell();
    }

    public abstract class GridControlBase : ScrollAxisControl
    {
        protected GridControlBase()
        {
            Model = new GridModel { Grid = this };
        }

        public GridModel Model { get; protected set; }
        public GridCurrentCell CurrentCell => Model.CurrencyManager.CurrentCell;
        public GridLineSizes ColumnWidths => Model.ColumnWidths;
        public GridLineSizes RowHeights => Model.RowHeights;
        public void InvalidateCells() { }
    }

    public class GridControl : GridControlBase
    {
        public event EventHandler<GridResizingColumnsEventArgs> ResizingColumns;
        public event ComponentModel.SyncfusionRoutedEventHandler CurrentCellClosedDropDown;
        public event ComponentModel.SyncfusionRoutedEventHandler CurrentCellChanged;
        public event EventHandler<GridCellClickEventArgs> CellClick;
        public event EventHandler<GridSelectionChangedEventArgs> SelectionChanged;
    }

    public class GridDataTableModel
    {
        public event EventHandler<GridDataDetailsViewExpandingEventArgs> DetailsViewExpanding;
    }

    public class GridDataControlModel : GridModel
    {
        public GridDataTableModel Table { get; } = new GridDataTableModel();
    }

    /// <summary>The data-bound grid: rows come from ItemsSource.</summary>
    public class GridDataControl : GridControlBase, IDisposable
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(GridDataControl));

        public GridDataControl()
        {
            base.Model = new GridDataControlModel { Grid = this };
        }

        public new GridDataControlModel Model => (GridDataControlModel)base.Model;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public event EventHandler<GridCellMouseControllerEventArgs> CellMouseHover;

        public void Dispose() { }
    }

    /// <summary>Styles by index, made on first use.</summary>
    public class GridStyleInfoStore
    {
        private readonly Dictionary<int, GridStyleInfo> _styles = new Dictionary<int, GridStyleInfo>();

        public GridStyleInfo this[int index]
        {
            get
            {
                if (!_styles.TryGetValue(index, out var style)) _styles[index] = style = new GridStyleInfo();
                return style;
            }
        }
    }

    public interface IGridCellRenderer
    {
        GridRenderStyleInfo CurrentStyle { get; }
    }

    public abstract class GridCellModelBase
    {
        public GridModel GridModel { get; internal set; }
        public virtual IGridCellRenderer CreateRenderer() => null;
    }

    public class GridCellModel<TRenderer> : GridCellModelBase where TRenderer : IGridCellRenderer, new()
    {
        public override IGridCellRenderer CreateRenderer() => new TRenderer();
    }

    public class RenderCellArgs
    {
        public Rect CellRect { get; set; }
        public Rect SubtractBorderMargins(Rect rect, Thickness margins) =>
            new Rect(rect.X + margins.Left, rect.Y + margins.Top,
                Math.Max(0, rect.Width - margins.Left - margins.Right), Math.Max(0, rect.Height - margins.Top - margins.Bottom));
    }

    public static class GridTextBoxPaint
    {
        public static void DrawText(DrawingContext dc, Rect rect, string text, GridRenderStyleInfo style) { }
    }

    public abstract class GridCellRendererBase : IGridCellRenderer
    {
        public GridRenderStyleInfo CurrentStyle { get; protected set; }
        public GridControlBase GridControl { get; set; }
        public GridCurrentCell CurrentCell => GridControl?.CurrentCell ?? _ownCell;
        private readonly GridCurrentCell _ownCell = new GridCurrentCell();
        public bool IsFocusable { get; set; }
        public bool AllowRecycle { get; set; }
        protected bool IsInArrange { get; set; }
        protected virtual bool ShouldGridTryToHandlePreviewKeyDown(KeyEventArgs e) => true;
        protected virtual void OnGridPreviewTextInput(TextCompositionEventArgs e) { }
        protected virtual void OnRejectChanges() { }
        protected virtual void OnRender(DrawingContext dc, RenderCellArgs rca, GridRenderStyleInfo style) { }
    }

    public abstract class GridVirtualizingCellRenderer<T> : GridCellRendererBase where T : FrameworkElement, new()
    {
        public T CurrentCellUIElement { get; protected set; }
        public virtual void OnInitializeContent(T uiElement, GridRenderStyleInfo style) { CurrentStyle = style; }
        public virtual void CreateRendererElement(T uiElement, GridRenderStyleInfo style) { CurrentStyle = style; }
        protected virtual string GetControlTextFromEditorCore(T uiElement) => null;
        protected virtual void OnWireUIElement(T uiElement) { }
        protected virtual void OnUnwireUIElement(T uiElement) { }
        protected bool IsCurrentCell(FrameworkElement element) => element != null && ReferenceEquals(element, CurrentCellUIElement);

        /// <summary>Writes the edited value into the current cell's style; false when there is no current cell.</summary>
        protected bool SetControlValue(object value)
        {
            if (CurrentStyle == null) return false;
            CurrentStyle.CellValue = value;
            return true;
        }

        protected void RefreshContent()
        {
            if (CurrentCellUIElement != null && CurrentStyle != null) OnInitializeContent(CurrentCellUIElement, CurrentStyle);
        }
    }

    public class GridCellTextBoxRenderer : GridVirtualizingCellRenderer<TextBox>
    {
    }
}
