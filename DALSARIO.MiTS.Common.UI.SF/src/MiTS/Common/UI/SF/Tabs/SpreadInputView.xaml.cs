/*
 * Hosts a Syncfusion grid that shows and edits a table supplied by an ISpreadInputController, and
 * translates between grid and controller coordinates. Grid column 0 holds row numbers, so
 * controller column = grid column − 1, and the first HeaderRows grid rows are headers, so
 * controller row = grid row − HeaderRows. Assigning Controller clears the grid, subscribes to the
 * controller's events and calls Init, which sizes and lays out the grid. Cell content is pulled on
 * demand in Model_QueryCellInfo and written back in Model_CommitCellInfo; during a paste with a
 * batch updater, commits are gathered into _pastingCells and handed over when the paste ends. Row
 * selection is kept in step both ways between grid selections and Controller.SelectedRows, with
 * the _updating flag stopping each direction from echoing the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.Windows.Controls.Grid;

using DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput;
using DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using Syncfusion.Windows.Controls.Cells;
using Syncfusion.UI.Xaml.Grid;
using System.Collections.ObjectModel;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /// <summary>
    /// Interaction logic for SpreadInputView.xaml
    /// </summary>
    public partial class SpreadInputView : UserControl
    {
        /// <summary>
        /// Registered with RegisterAttached but read and written through the instance property
        /// Controller; each change runs OnControllerChanged, which rewires events and rebuilds the
        /// grid.
        /// </summary>
        public static readonly DependencyProperty ControllerProperty =
            DependencyProperty.RegisterAttached("Controller", typeof(ISpreadInputController), typeof(SpreadInputView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnControllerChanged));

        /// <summary>
        /// The view takes ownership of controllers assigned to it: replacing or clearing the
        /// property unsubscribes and disposes the previous controller. When the new value is null,
        /// only Clear runs, leaving an empty grid with no rows or columns.
        /// </summary>
        private static void OnControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var spreadInput = d as SpreadInputView;
            if (spreadInput is null) return;
            if (e.OldValue is ISpreadInputController oldController)
            {
               
                oldController.RefreshRequested -= spreadInput.OnRefreshRequested;
                oldController.PropertyChanged -= spreadInput.OnControllerChanged;
                oldController.Dispose();
            }

            // Clear detaches OnSelectionChanged before emptying the grid, so the reset does not
            // push an empty selection into the newly assigned controller, which is already the
            // property value at this point.
            spreadInput.Clear();

            if (e.NewValue is ISpreadInputController newController)
            {
                newController.RefreshRequested += spreadInput.OnRefreshRequested;
                newController.PropertyChanged += spreadInput.OnControllerChanged;

                spreadInput.Init();

                if (newController.SaveColWidthState)
                {
                    // Saved widths are loaded after Init because Init sets every column width from
                    // Controller.GetColumnWidth, which would otherwise overwrite them.
                    SpreadInputLoadUnload.LoadState(spreadInput);
                }
            }
        }

      public ISpreadInputController Controller
        {
          get => (ISpreadInputController)GetValue(ControllerProperty);
          set => SetValue(ControllerProperty, value);
        }

                                /// <summary>
                                /// Set on Ctrl+X key down and cleared on any key up; while it is
                                /// true, Model_CommitCellInfo ignores commits, so cells emptied by
                                /// a cut are not written back to the controller.
                                /// </summary>
                                private bool _isCutOccuring;

        /// <summary>
        /// Raised while the view itself writes selection in either direction; OnControllerChanged
        /// and OnSelectionChanged do nothing while it is set, which breaks the loop between grid
        /// selection events and the controller's SelectedRows notifications.
        /// </summary>
        private bool _updating;

        /// <summary>
        /// Forwards its value to the ScrollViewer part of the XAML. The callback runs only when the
        /// value changes, so the default Auto is never pushed to the ScrollViewer by this property.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty = DependencyProperty.Register(
            "HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(SpreadInputView),
            new PropertyMetadata(ScrollBarVisibility.Auto, HorizontalScrollBarChanged));

        private static void HorizontalScrollBarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var spreadInput = d as SpreadInputView;
            if (spreadInput is null) return;
            if (e.NewValue is ScrollBarVisibility val)
            {
                spreadInput.ScrollViewer.HorizontalScrollBarVisibility = val;
            }
        }

        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get => (ScrollBarVisibility) GetValue(HorizontalScrollBarVisibilityProperty);
            set => SetValue(HorizontalScrollBarVisibilityProperty, value);
        }

        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty = DependencyProperty.Register(
            "VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(SpreadInputView),
            new PropertyMetadata(ScrollBarVisibility.Auto, VerticalScrollBarChanged));

        private static void VerticalScrollBarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var spreadInput = d as SpreadInputView;
            if (spreadInput is null) return;
            if (e.NewValue is ScrollBarVisibility val)
            {
                spreadInput.ScrollViewer.VerticalScrollBarVisibility = val;
            }
        }

        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get => (ScrollBarVisibility) GetValue(VerticalScrollBarVisibilityProperty);
            set => SetValue(VerticalScrollBarVisibilityProperty, value);
        }

        /// <summary>
        /// Same forwarding pattern as the scroll bar properties, applied to the ScrollViewer's
        /// CanContentScroll.
        /// </summary>
        public static readonly DependencyProperty CanContentScrollProperty = DependencyProperty.Register(
            "CanContentScroll", typeof(bool), typeof(SpreadInputView),
            new PropertyMetadata(true, CanContentScrollChanged));

        private static void CanContentScrollChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var spreadInput = d as SpreadInputView;
            if (spreadInput is null) return;
            if (e.NewValue is bool val)
            {
                spreadInput.ScrollViewer.CanContentScroll = val;
            }
        }

        public bool CanContentScroll
        {
            get => (bool) GetValue(CanContentScrollProperty);
            set => SetValue(CanContentScrollProperty, value);
        }

        /// <summary>
        /// True between ClipboardPaste and ClipboardPasted, and only when the controller has a
        /// batch updater.
        /// </summary>
        private bool _startPasting = false;
        /// <summary>
        /// Cells gathered during a paste, keyed first by controller column and then by controller
        /// row, with each value stored as text. Example: pasting "5" into grid row 3, column 2 with
        /// HeaderRows 1 stores _pastingCells[1][2] = "5"; a second commit to the same cell replaces
        /// the string.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> _pastingCells = new Dictionary<int, Dictionary<int, string>>();

        /// <summary>
        /// Grid and model handlers are attached once here for the view's lifetime; only
        /// SelectionChanged is attached and detached per controller, in Init, Clear and
        /// OnRefreshRequested.
        /// </summary>
        public SpreadInputView()
        {
            InitializeComponent();
            grid.Model.QueryCellInfo += Model_QueryCellInfo;    
            grid.Model.CommitCellInfo += Model_CommitCellInfo;
            grid.ResizingColumns += Grid_ResizingColumns;
            grid.CurrentCellClosedDropDown += OnCellClosedDropDown;
            grid.CurrentCellChanged += OnCellChanged;
            grid.CellClick += OnCellClick;
            grid.PreviewKeyDown += OnKeyDown;
            grid.KeyUp += OnKeyUpEvent;
            grid.ContextMenuOpening += OnOpenContextMenu;

            grid.Model.Options.AllowSelection = GridSelectionFlags.Row |
                                                GridSelectionFlags.Multiple |
                                                GridSelectionFlags.Shift |
                                                GridSelectionFlags.Keyboard
                                                ;
            grid.Model.Options.ListBoxSelectionMode = Syncfusion.Windows.Controls.Grid.GridSelectionMode.None;
            grid.Model.Options.WrapCellBehavior = GridWrapCellBehavior.WrapRow;
            // This paste set is the one ModelStartPasting restores when the clipboard holds HTML
            // text after an XML spreadsheet paste has narrowed it.
            grid.Model.Options.CopyPasteOption = CopyPaste.HeaderPaste | CopyPaste.TextPaste| CopyPaste.HeaderCopy
                | CopyPaste.Copy | CopyPaste.ValuePaste;
            
            grid.Model.ClipboardPaste += ModelStartPasting;
            grid.Model.ClipboardPasted += ModelEndPasting;
            grid.Model.ClipboardCopy += Model_ClipboardCopy;
            
            grid.Model.Options.ShowCurrentCell = true;
            
            // this option make cell not possible to select text and not to be edited
            // so, it does not show cursor and pasting is not possible
            grid.Model.Options.AllowTextSelectionOnReadOnly = false;

            grid.Model.Options.ActivateCurrentCellBehavior = GridCellActivateAction.PositionCaret;
            
        }

        /// <summary>
        /// Replaces the grid's own copy only when at least one column is hidden; otherwise it
        /// returns at once and the default copy runs.
        /// </summary>
        internal void Model_ClipboardCopy(object sender, GridCutPasteEventArgs e)
        {
          if (grid.Model.HiddenColRanges.Count() == 0) return;

          GridRangeInfo activeRange = e.RangeList.ActiveRange;
          if(!activeRange.IsEmpty)
          {
            // Turns a row, column or table selection into explicit cell bounds starting at row 1
            // and column 1, so the row-number column 0 is left out of the copied text.
            activeRange = activeRange.ExpandRange(1, 1, grid.Model.RowCount, grid.Model.ColumnCount);
            // Builds tab-separated text, one line per copied row with each line ending in
            // Environment.NewLine. Example: visible cells "A" and "B" with a hidden column between
            // them give "A\tB" plus a newline.
            var result = "";
            GridModel model = grid.Model;
            for (int row = activeRange.Top; row <= activeRange.Bottom; row++)
            {
              if (!grid.Model.HiddenRowRanges.Any((GridRangeInfo r) => r.Left >= row && r.Right <= row))
              {
                // Puts tabs only between cells that are actually written, so a hidden column
                // leaves no empty field in the line.
                bool isFirstColumn = true;
                for (int col = activeRange.Left; col <= activeRange.Right; col++)
                {
                  if (!grid.Model.HiddenColRanges.Any((GridRangeInfo r) => r.Left <= col && r.Right >= col))
                  {
                    if (!isFirstColumn) result += "\t"; else isFirstColumn = false;
                    var cellInfo = new GridStyleInfo(model[row, col]);
                    result += cellInfo.Text;
                  }
                }
                result += Environment.NewLine;
              }
            }

            // Values are required to be saved in both Clipboard & the clipboardtext in the Syncfusion eventargs.
            // In Syncfusion if we save to Clipboard then the Ctrl+V/Paste is not possible. Hence for the bug to
            // get fixed to paste we need to save the values in the clipboardtext of Syncfusion's eventargs. Else
            // the Ctrl+V/Paste will not be possible. Hence below code is added so that both work fine.
            System.Windows.Clipboard.SetDataObject(result);
            e.ClipboardText = result;
            e.Handled = true;
          }
        }
        /// <summary>
        /// Ends the current edit as soon as a drop-down closes, so the chosen value is committed
        /// through Model_CommitCellInfo straight away. OnKeyDown and OnCellClick also call it with
        /// null arguments, which works because neither argument is read.
        /// </summary>
        private void OnCellClosedDropDown(object sender, Syncfusion.Windows.ComponentModel.SyncfusionRoutedEventArgs args)
        {
            if (grid.CurrentCell.IsEditing)
            {
                grid.CurrentCell.EndEdit();
            }
        }

        /// <summary>
        /// Saves widths only for resizes done with the mouse, and only when the controller asks for
        /// width state to be kept.
        /// </summary>
        private void Grid_ResizingColumns(object sender, GridResizingColumnsEventArgs args)
        {
            if (args.Reason == GridResizeCellsReason.ByMouse)
            {
                if (Controller.SaveColWidthState)
                {
                    SpreadInputLoadUnload.SaveState(this, args);
                }
            }
        }

        /// <summary>
        /// Suppresses the context menu when there is no controller, no batch updater, or the
        /// updater refuses batch updates for the current cell. Indices are clamped to 0, so a
        /// current cell in a header row or in the row-number column is checked as controller row or
        /// column 0.
        /// </summary>
        private void OnOpenContextMenu(object sender, ContextMenuEventArgs e)
        {
            int rowIndex = Math.Max(grid.CurrentCell.RowIndex - (Controller?.HeaderRows ?? 0), 0);
            int columnIndex = Math.Max(grid.CurrentCell.ColumnIndex - 1, 0);

            if ((Controller?.BatchUpdater == null) ||
                (!Controller.BatchUpdater.CanBatchUpdate(rowIndex, columnIndex)))
            {
                e.Handled = true;
            }
            else
            {
                // The entries at positions 2 and 3 are enabled from CanApplyAbove and
                // CanApplyBelow, so the menu's item order in the XAML must keep those entries at
                // these positions.
                var menu = ((FrameworkElement)sender).ContextMenu;
                ((MenuItem)menu.Items[2]).IsEnabled = Controller.BatchUpdater.CanApplyAbove(rowIndex, columnIndex);
                ((MenuItem)menu.Items[3]).IsEnabled = Controller.BatchUpdater.CanApplyBelow(rowIndex, columnIndex);
            }
        }

        /// <summary>
        /// Converts the current cell to controller coordinates without clamping, hands it to the
        /// batch updater, then ends any edit in progress on that cell. The above and below handlers
        /// follow the same steps.
        /// </summary>
        private void OnApplyAllClick(object sender, EventArgs e)
        {
            Controller.BatchUpdater.ApplyAll(
                grid.CurrentCell.RowIndex - Controller.HeaderRows,
                grid.CurrentCell.ColumnIndex - 1);
            grid.CurrentCell.EndEdit();
        }

        private void OnApplyAboveClick(object sender, EventArgs e)
        {
            Controller.BatchUpdater.ApplyAbove(
                grid.CurrentCell.RowIndex - Controller.HeaderRows,
                grid.CurrentCell.ColumnIndex - 1);
            grid.CurrentCell.EndEdit();
        }

        private void OnApplyBelowClick(object sender, EventArgs e)
        {
            Controller.BatchUpdater.ApplyBelow(
                grid.CurrentCell.RowIndex - Controller.HeaderRows,
                grid.CurrentCell.ColumnIndex - 1);
            grid.CurrentCell.EndEdit();
        }

        /// <summary>
        /// Reads Keyboard.Modifiers rather than anything on the event, so the Control state is
        /// taken at the moment of the call.
        /// </summary>
        private Boolean IsCtrlX(KeyEventArgs e)
        {
            if( (e.Key == Key.X) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
              return true;
            else
              return false;
        }

        /// <summary>
        /// Handled in PreviewKeyDown so that Delete runs the view's own command before the grid
        /// sees the key. Escape clears the grid's selections, and Ctrl+X raises the cut flag until
        /// the next key up.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
              // Requires grid.Parent to be a UIElement with at least one input binding; the
              // command of its first binding is used. Any open edit is ended first, so its value
              // is committed before the command runs.
              var command = ((UIElement)grid.Parent).InputBindings[0].Command;
              OnCellClosedDropDown(this, null);
              if (command != null && command.CanExecute(null)) command.Execute(null);
              e.Handled = true;
            }
            else if(e.Key == Key.Escape)
            {
              grid.Model.Selections.Clear();
            }
            else if(IsCtrlX(e))
            {
              _isCutOccuring = true;
            }

        }
        /// <summary>
        /// Any key release clears the flag, so it covers only the time from the Ctrl+X key down to
        /// the next key up.
        /// </summary>
        private void OnKeyUpEvent(object sender, KeyEventArgs e)
        {
          _isCutOccuring = false;
        }
        /// <summary>
        /// A click in a header row drives sorting: clicking the current sort column flips the
        /// direction, and clicking another sortable column makes it the sort column in ascending
        /// order. A double-click on an editable exclusive ComboBox cycles its value; any other
        /// double-click goes to Controller.OnDoubleClick. A single click on a Button cell runs the
        /// ICommand held as that cell's controller value.
        /// </summary>
        private void OnCellClick(object sender, GridCellClickEventArgs e)
        {
            if (Controller == null) return;

            var columnIndex = e.ColumnIndex-1;
            var rowIndex = e.RowIndex-Controller.HeaderRows;

            if (e.RowIndex < Controller.HeaderRows)
            {
                if (columnIndex == Controller.SortColumn)
                {
                    Controller.SortAscending = !Controller.SortAscending;
                }
                else if (Controller.CanSort(columnIndex))
                {
                    Controller.SortColumn = columnIndex;
                    Controller.SortAscending = true;
                }
            }
            else if (e.ClickCount == 2)
            {
              
              GridStyleInfo style = grid.Model[e.RowIndex, e.ColumnIndex];
              if(!style.ReadOnly && style.CellType == "ComboBox" && style.DropDownStyle == GridDropDownStyle.Exclusive)
              {
                List<object> items = style.ItemsSource.Cast<object>().ToList();
                int index = items.IndexOf(style.CellValue);
                // Steps to the next item and wraps at the end. Example: items [A, B, C] with value
                // C gives index 2, (2 + 1) % 3 = 0, so A; a value not in the list gives index −1
                // and selects the first item.
                style.CellValue = items[(index+1) % items.Count];
                OnCellClosedDropDown(this, null);
              }
              else
              {
                Controller.OnDoubleClick(rowIndex, columnIndex);
              }
            }
            else
            {
                GridStyleInfo style = grid.Model[e.RowIndex, e.ColumnIndex];
                if (style.CellType == "Button")
                {
                    if (Controller[rowIndex, columnIndex] is ICommand command)
                    {
                        if (command.CanExecute(null)) command.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Responds only to SelectedRows changes made outside the view; changes written by
        /// OnSelectionChanged set _updating and are ignored here. The update is run through the
        /// Dispatcher.Invoker helper.
        /// </summary>
        private void OnControllerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISpreadInputController.SelectedRows) && !_updating)
            {
                Dispatcher.Invoker(UpdateSelectedRows);
            }
        }

        /// <summary>
        /// Rebuilds grid selection from Controller.SelectedRows. The values are used as grid row
        /// indices without a HeaderRows offset, which matches how OnSelectionChanged stores them.
        /// Rows at or beyond RowCount are dropped, the rest are sorted, and each run of consecutive
        /// rows becomes one range. Example: {7, 3, 4, 5, 9} gives Rows(3, 5), Row(7) and Row(9).
        /// </summary>
        private void UpdateSelectedRows()
        {
            if (Controller.SelectedRows == null) return;
            _updating = true;

            var selectedRows = Controller.SelectedRows.Where(r => r < grid.Model.RowCount).OrderBy(r => r).ToList();

            grid.Model.Selections.Clear();
            if (selectedRows.Any())
            {
                // start marks the first row of the current run and last the previous row; a row
                // that is not last + 1 closes the run, and the final run is closed after the loop.
                int? start = null;
                int last = int.MinValue;
                foreach (var row in selectedRows)
                {
                    if (start == null) start = row;
                    else if (row != last + 1)
                    {
                        if (start == last) grid.Model.Selections.Add(GridRangeInfo.Row(start.Value));
                        else grid.Model.Selections.Add(GridRangeInfo.Rows(start.Value, last));
                        start = row;
                    }

                    last = row;
                }

                if (start == last) grid.Model.Selections.Add(GridRangeInfo.Row(start.Value));
                else grid.Model.Selections.Add(GridRangeInfo.Rows(start.Value, last));


                // S-61 hack due to assumption that single cell table will not get updated the same way as many cells.
                if (grid.Model.ColumnCount > 1)
                {
                    // Moves the current cell to the last selected row in column 0 and scrolls it
                    // into view, but only when the grid has more than one column.
                    grid.CurrentCell.MoveTo(selectedRows.Last(), 0);
                    grid.CurrentCell.ScrollInView();
                }
            }

            _updating = false;
        }

        /// <summary>
        /// Copies grid selection into Controller.SelectedRows as grid row indices. Mouse or
        /// keyboard events with an empty range are ignored. A table selection counts as every row
        /// from HeaderRows up to RowCount − 1. Header rows and rows beyond RowCount are filtered
        /// out.
        /// </summary>
        private void OnSelectionChanged(object sender, Syncfusion.Windows.Controls.Grid.GridSelectionChangedEventArgs e)
        {
            if(_updating) return;

          if ((e.Reason == GridSelectionReason.Keyboard || e.Reason == GridSelectionReason.Mouse) &&
              (e.Range == null || e.Range.IsEmpty))
              return;
          
            var tSelected = new HashSet<int>();
            foreach (GridRangeInfo selection in grid.Model.Selections.Cast<GridRangeInfo>())
            {
              if(selection.RangeType == GridRangeInfoType.Table)
              {
                for (int row = grid.Model.HeaderRows; row < grid.Model.RowCount; row++)
                  tSelected.Add(row);
              }
              else
              {
                for (int row = selection.Top; row <= selection.Bottom; row++)
                  tSelected.Add(row);
              }
            }

            var selected = tSelected.Where(r => r >= grid.Model.HeaderRows && r < grid.Model.RowCount);
            // Both set differences are checked, so the new collection is assigned only when the
            // row sets really differ; order and duplicates do not cause a write. _updating is held
            // during the assignment so the resulting PropertyChanged does not come back through
            // OnControllerChanged.
            if(Controller != null && (Controller.SelectedRows == null ||
                                      Controller.SelectedRows.Except(selected).Any() ||
                                      selected.Except(Controller.SelectedRows).Any()))
            {
                _updating = true;
                Controller.SelectedRows = new ObservableCollection<int>(selected);
                _updating = false;
            }
            
        }

        /// <summary>
        /// Confirms pending changes whenever the current cell moves, except for cells whose type is
        /// empty, Placeholder, DoubleEdit, IntegerEdit, or starts with ModalNumberEdit,
        /// ModalTextEdit or ComboBox; those keep their pending state.
        /// </summary>
        private void OnCellChanged(object sender, EventArgs e)
        {
            var styleInfo = new GridStyleInfo();
            grid.Model.GetCellInfo(grid.CurrentCell.RowIndex, grid.CurrentCell.ColumnIndex, styleInfo);
            if (styleInfo.CellType != ""
                && styleInfo.CellType != "Placeholder"
                && styleInfo.CellType != "DoubleEdit"
                && styleInfo.CellType != "IntegerEdit"
                && !styleInfo.CellType.StartsWith("ModalNumberEdit")
                && !styleInfo.CellType.StartsWith("ModalTextEdit")
                && !styleInfo.CellType.StartsWith("ComboBox"))
                grid.CurrentCell.ConfirmChanges();
        }

        private void SfDataGrid_AutoGeneratingColumn(object sender, AutoGeneratingColumnArgs e)
        {
            e.Column.CellTemplateSelector = ((SfDataGrid)sender).CellTemplateSelector;
        }
        /// <summary>
        /// Resets the grid to zero rows, columns and header rows and drops covered ranges and
        /// selections; SelectionChanged is detached first so the reset raises no selection writes.
        /// </summary>
        private void Clear()
        {
            grid.SelectionChanged -= OnSelectionChanged;
            grid.Model.RowCount = 0;
            grid.Model.ColumnCount = 0;
            grid.Model.HeaderRows = 0;
            grid.Model.CoveredRanges.Clear();
            grid.Model.Selections.Clear();
        }
        /// <summary>
        /// Order matters: row and column counts come first, since widths, hidden flags and tooltips
        /// are set per grid column. The column count is Controller.Columns + 1 to make room for the
        /// row-number column. Each setting asks the controller for index i − 1, so column 0 is
        /// queried with −1. Header rows are frozen and resized to fit their content.
        /// </summary>
        private void Init()
        {
            SetRowCount();
            grid.Model.ColumnCount = Controller.Columns+1;

            grid.Model.HeaderRows = grid.Model.FrozenRows = Controller.HeaderRows;
            grid.Model.FrozenColumns = Controller.FrozenColumns;

            SetCoveredRanges();

            for(int i=0; i< grid.Model.ColumnCount; i++)
            {
                grid.Model.ColumnWidths[i] = Controller.GetColumnWidth(i-1);
                grid.Model.ColumnWidths.SetHidden(i, i,Controller.IsHidden(i - 1));
            }                

            for (int i=0; i< grid.Model.ColumnCount; i++)
            {
                grid.Model.ColStyles[i].ShowTooltip = true;
                grid.Model.ColStyles[i].ToolTip = Controller.GetToolTip(i-1);
            }

            grid.Model.ResizeRowsToFit(GridRangeInfo.Rows(0, Controller.HeaderRows-1), GridResizeToFitOptions.NoStretch);

            // SelectionChanged is attached only after the grid is fully set up. The initial
            // selection is applied now if the grid is loaded, or once on Loaded otherwise;
            // removing the Loaded handler before adding it keeps a single subscription when Init
            // runs again before the grid loads.
            grid.SelectionChanged += OnSelectionChanged;
            if (grid.IsLoaded)
            {
                UpdateSelectedRows();
            }
            else
            {
                grid.Loaded -= OnGridLoaded;
                grid.Loaded += OnGridLoaded;
            }
        }

        /// <summary>
        /// Detaches itself so the selection is applied from Loaded only once per Init.
        /// </summary>
        private void OnGridLoaded(object sender, RoutedEventArgs e)
        {
            grid.Loaded -= OnGridLoaded;
            UpdateSelectedRows();
        }

        private void SetCoveredRanges()
        {
            // Merges the row-number column cells across all header rows into one cell.
            grid.Model.CoveredRanges.Add(new CoveredCellInfo(0, 0, Controller.HeaderRows - 1, 0));

            // Spans arrive in controller coordinates: columns shift by 1, and rows shift by
            // HeaderRows unless the span is a header span. Example: HeaderRows 2 and a data span
            // with rows 0–1 and columns 2–3 covers grid rows 2–3 and columns 3–4.
            foreach (CellSpan cellSpan in Controller.CellSpans)
            {
                var top =  cellSpan.Top + (cellSpan.IsHeader ? 0 : Controller.HeaderRows);
                var bottom =  cellSpan.Bottom + (cellSpan.IsHeader ? 0 : Controller.HeaderRows);

                var left = cellSpan.Left + 1;
                var right = cellSpan.Right + 1;

                grid.Model.CoveredRanges.Add(new CoveredCellInfo(top, left, bottom, right));
            }
        }

        private void SetRowCount()
        {
            grid.Model.RowCount = Controller.Rows + Controller.HeaderRows;
        }

        /// <summary>
        /// Reapplies row count, covered ranges and hidden columns; column count, widths and
        /// tooltips keep the values set by Init. SelectionChanged is detached during the rebuild.
        /// The current cell position is saved and restored because UpdateSelectedRows can move it,
        /// and InvalidateCells makes the grid query every cell again.
        /// </summary>
        private void OnRefreshRequested(object sender, EventArgs e)
        {
            Dispatcher.Invoker(()=>
            {
                grid.SelectionChanged -= OnSelectionChanged;
                grid.Model.CoveredRanges.Clear();

                SetRowCount();
                SetCoveredRanges();

                for (int i=0; i< grid.Model.ColumnCount; i++)
                {
                  grid.Model.ColumnWidths.SetHidden(i, i,Controller.IsHidden(i - 1));
                }

                grid.SelectionChanged += OnSelectionChanged;

                RowColumnIndex rci = grid.CurrentCell.CellRowColumnIndex;
                UpdateSelectedRows();
                grid.CurrentCell.MoveTo(rci);
              
                grid.InvalidateCells();
            });
        }

        private void ModelEndPasting(object sender, GridCutPasteEventArgs e)
        {
            _startPasting = false;
            // Hands the gathered cells to the batch updater; without a controller or batch updater
            // nothing is sent. The dictionary keeps its contents until the next paste starts.
            Controller?.BatchUpdater?.PasteUpdate(_pastingCells);
        }

        /// <summary>
        /// Picks the paste options from the clipboard format before the paste runs. For an XML
        /// spreadsheet the only paste flag kept is HeaderPaste; HTML text restores the full set
        /// from the constructor; any other format keeps whatever was set last.
        /// </summary>
        private void ModelStartPasting(object sender, GridCutPasteEventArgs e)
        {
            if (Clipboard.ContainsData("XML Spreadsheet"))
            {
                grid.Model.Options.CopyPasteOption = CopyPaste.HeaderPaste | CopyPaste.HeaderCopy | CopyPaste.Copy;
            }
            else if (Clipboard.ContainsText(System.Windows.TextDataFormat.Html))
            {
                grid.Model.Options.CopyPasteOption = CopyPaste.HeaderPaste | CopyPaste.TextPaste| CopyPaste.HeaderCopy
                    | CopyPaste.Copy | CopyPaste.ValuePaste;
            }

            // When the controller has a batch updater, each commit from here until ClipboardPasted
            // is collected into _pastingCells instead of being written to the controller.
            _startPasting = Controller?.BatchUpdater != null;
            _pastingCells.Clear();
        }

        /// <summary>
        /// Ignores commits that are already handled or that happen during a cut. During a batch
        /// paste, values are gathered without checking bounds. Otherwise only cells that have a
        /// value and lie inside the controller's rows and columns are written, and Handled marks
        /// them as stored; commits outside those bounds stay unhandled.
        /// </summary>
        private void Model_CommitCellInfo(object sender, GridCommitCellInfoEventArgs e)
        {
            if (e.Handled || _isCutOccuring) return;
            var rowIndex = e.Cell.RowIndex - Controller.HeaderRows;
            var colIndex = e.Cell.ColumnIndex - 1;

            if (_startPasting)
            {
                if (!_pastingCells.ContainsKey(colIndex))
                {
                    _pastingCells.Add(colIndex, new Dictionary<int, string>());
                }

                if (!_pastingCells[colIndex].ContainsKey(rowIndex))
                {
                    _pastingCells[colIndex].Add(rowIndex, e.Style.CellValue.ToString());
                }
                else
                {
                    _pastingCells[colIndex][rowIndex] =  e.Style.CellValue.ToString();
                }
            }
            else
            {
                if (e.Style.HasCellValue)
                {
                  if(rowIndex >= 0 &&  rowIndex< Controller.Rows && colIndex >= 0 && colIndex < Controller.Columns)
                  {
                    Controller[rowIndex, colIndex] = e.Style.CellValue;

                    e.Handled = true;
                  }
                  else
                  {
                    // to not trigger when trying to paste in empty cells
                    return;
                  }
                }
            }
        }

        /// <summary>
        /// Column 0 shows 1-based row numbers for data rows; for example, with HeaderRows 2, grid
        /// row 2 shows 1. Header rows show the controller's header text, and sortable headers
        /// switch to a template cell whose model is registered only on first use.
        /// </summary>
        private void Model_QueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
        {
            if (Controller == null) return;
            if (e.Cell.ColumnIndex == 0)
            {
                if (e.Cell.RowIndex >= Controller.HeaderRows) e.Style.CellValue = e.Cell.RowIndex - Controller.HeaderRows + 1;
                e.Style.Padding = new CellMarginsInfo(0,0,4,0);
                e.Style.HorizontalAlignment = HorizontalAlignment.Right;
                e.Style.VerticalAlignment = VerticalAlignment.Center;
            }
            else if(e.Cell.RowIndex < Controller.HeaderRows)
            {
                e.Style.CellValue = Controller.GetHeader(e.Cell.RowIndex, e.Cell.ColumnIndex - 1);
                e.Style.HorizontalAlignment = HorizontalAlignment.Center;
                e.Style.VerticalAlignment = VerticalAlignment.Center;
                if (Controller.CanSort(e.Cell.ColumnIndex-1))
                {
                    var cellType = "DataTemplate";
                    if (!grid.Model.CellModels.ContainsKey(cellType))
                        grid.Model.CellModels.Add(cellType, new DataTemplateCellModel());

                    e.Style.CellType = cellType;
                    e.Style.ReadOnly = true;
                    e.Style.CellItemTemplate = (DataTemplate)this.FindResource("SortHeader");
                    // The SortHeader template receives the header text together with whether this
                    // column is sorted and in which direction.
                    e.Style.CellValue = new HeaderDefinition
                    {
                        Header = Controller.GetHeader(e.Cell.RowIndex, e.Cell.ColumnIndex - 1),
                        IsSorted = Controller.SortColumn == e.Cell.ColumnIndex-1,
                        Ascending = Controller.SortAscending
                    };
                }
            }
            else
            {
                var row = e.Cell.RowIndex - Controller.HeaderRows;
                var col = e.Cell.ColumnIndex - 1;

                // Cells outside the controller's rows and columns keep the grid's default style.
                if (row < 0 || row >= Controller.Rows || col < 0 || col >= Controller.Columns)
                {
                    return;
                }

                e.Style.CellValue = Controller[row, col];
                e.Style.ReadOnly = Controller.IsReadOnly(row, col);
                // Read-only cells are painted light gray whatever the controller returns; other
                // cells use the controller's background, or white when it returns null.
                e.Style.Background = new SolidColorBrush(e.Style.ReadOnly
                    ? Colors.LightGray
                    : Controller.GetBackground(row, col) ?? Colors.White);
                
                ICellTypeDefinition cellType = Controller.GetCellType(row, col);

                // When the controller gives no cell type, one is inferred from the value's runtime
                // type: bool, Enum, double or Int32. Values of other types keep the default style
                // and alignment.
                if (cellType == null)
                {
                    if (e.Style.CellValue is bool) cellType = new BooleanCellType();
                    else if (e.Style.CellValue is Enum) cellType = new EnumCellType();
                    else if (e.Style.CellValue is double) cellType = new DoubleCellType(3);
                    else if (e.Style.CellValue is Int32) cellType = new IntegerCellType();
                }

                if (cellType != null)
                {
                    e.Style.VerticalAlignment = VerticalAlignment.Stretch;
                    e.Style.HorizontalAlignment = HorizontalAlignment.Stretch;

                    cellType.Apply(e.Style, grid.Model.CellModels);
                }
            }
        }
    }
}
