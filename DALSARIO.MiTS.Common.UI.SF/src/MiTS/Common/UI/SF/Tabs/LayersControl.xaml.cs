/*
 * Code-behind for a layer list shown in a Syncfusion grid data control. The constructor registers
 * a "Color" cell model and hooks the model's cell query and detail expansion events, so each row
 * gets its cell types, tooltip and expand button from its LayerBaseVM, and an expanded row shows
 * one detail panel per layer property. Hovering shows a name tooltip over column 2, and Return on
 * the last visible row jumps to the top. A null IWindowService property value disposes the grid
 * and stops all later property handling.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DALSARIO.MiTS.Common.UI.SF.Tabs.Layers;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.Various.LayerProperties;
using Syncfusion.Windows.Controls.Cells;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Controls.Scroll;
using Syncfusion.Data;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /// <summary>
    /// Interaction logic for LayersControl.xaml
    /// </summary>
    public partial class LayersControl : UserControl
    {
        /// <summary>
        /// Set once the grid is disposed; after that OnPropertyChanged ignores every change, the
        /// base handling included.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// 當前項目Cell
        /// </summary>
        public RowColumnIndex _currentCell;

        public LayersControl()
        {
            this.InitializeComponent();
            // The cell type and handlers are registered only when the grid has a model; "Color" is
            // the name Model_QueryCellInfo gives column 3, which sends those cells to
            // ColorCellRenderer.
            if (this.LayerGrid.Model != null)
            {
                ((GridModel)this.LayerGrid.Model).CellModels.Add("Color", new ColorCellModel());
                ((GridModel)this.LayerGrid.Model).QueryCellInfo += this.Model_QueryCellInfo;
                this.LayerGrid.Model.Table.DetailsViewExpanding += this.Table_DetailsViewExpanding;
            }
            LayerGrid.CellMouseHover += OnCellHover;
            this.LayerGrid.ToolTipOpening += OnMyToolTipOpening;
            this.Unloaded += OnUnLoaded;
        }

        private void OnUnLoaded(object sender, RoutedEventArgs e)
        {
        }
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (_disposed)
                return;
            base.OnPropertyChanged(e);
            // A null IWindowService value disposes the grid, and the flag set next blocks any
            // further property handling on this control.
            if (e.Property.Name == "IWindowService")
            {
                if (e.NewValue == null)
                {
                    LayerGrid.Dispose();
                    _disposed = true;
                }
            }
        }

        /// <summary>
        /// Shows the grid's tooltip only over column 2, with the text set in that cell's style by
        /// Model_QueryCellInfo, placed 10 units right of and below the pointer; nothing happens
        /// while the pointer stays in the cell it was last seen in.
        /// </summary>
        private void OnCellHover(object sender, GridCellMouseControllerEventArgs args)
        {
            //Draw Tool Tip
            Point point = args.MouseControllerEventArgs.SourceEventArgs.GetPosition(this.LayerGrid.Model.Grid);
            RowColumnIndex rowColumnIndex = ((ScrollAxisControl)this.LayerGrid.Model.Grid).PointToCellRowColumnIndex(point);
            if (rowColumnIndex == _currentCell)
                return;
            ToolTip instance = ((GridDataControl)args.Source).ToolTip as ToolTip;
            // Example: moving from cell (4,2) to (4,3) changes the cell, and column 3 is not 2, so
            // the tooltip is hidden and (4,3) is stored as the current cell.
            if (rowColumnIndex.ColumnIndex != 2)
            {
                instance.Visibility = Visibility.Hidden;
            }
            else
            {
                GridStyleInfo gridStyleInfo = ((GridModel)this.LayerGrid.Model)[rowColumnIndex.RowIndex, rowColumnIndex.ColumnIndex];
                instance.Content = gridStyleInfo.ToolTip;
                instance.Visibility = Visibility.Visible;
                instance.PlacementTarget = LayerGrid;
                instance.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
                instance.HorizontalOffset = point.X + 10;
                instance.VerticalOffset = point.Y + 10;
            }
            _currentCell = rowColumnIndex;
        }

        /// <summary>
        /// Makes the grid's tooltip visible each time it opens, undoing a Hidden state left by
        /// OnCellHover.
        /// </summary>
        private void OnMyToolTipOpening(object sender, ToolTipEventArgs e)
        {
            var tooltip = ((GridDataControl)e.Source).ToolTip as ToolTip;
            tooltip.Visibility = Visibility.Visible;
        }

        #region Helpers

        #region Record Change

        /// <summary>
        /// Sets the width of column 0 to zero through the column widths' line size host.
        /// </summary>
        private void OnRecordsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ((IEditableLineSizeHost)((GridModel)LayerGrid.Model).ColumnWidths)[0] = 0;
        }
        #endregion
        #endregion

        /// <summary>
        /// Builds the detail view for an expanding layer row: a layer with no properties cancels
        /// the expansion, and any other layer gets a template whose panel holds one
        /// SeparatorLayerDetail per SeparatorProperty and one LayerDetail per other property, each
        /// bound to its property.
        /// </summary>
        private void Table_DetailsViewExpanding(object sender, GridDataDetailsViewExpandingEventArgs args)
        {
            // The direct casts require the expanding record to be a RecordEntry that wraps a
            // LayerBaseVM; any other data throws InvalidCastException.
            LayerBaseVM detail = (LayerBaseVM)((RecordEntry)args.Record).Data;
            if (!detail.Properties.Properties.Any())
            {
                args.Cancel = true;
                return;
            }
            // IsSharedSizeScope lets Grid columns with the same SharedSizeGroup inside the child
            // detail views share one width, so the rows line up.
            FrameworkElementFactory stackpanel = new FrameworkElementFactory(typeof(ExactPanel));
            stackpanel.SetValue(Grid.IsSharedSizeScopeProperty, true);

            foreach (var property in detail.Properties.Properties)
            {
                FrameworkElementFactory detailView = new FrameworkElementFactory(property is SeparatorProperty ? typeof(SeparatorLayerDetail): typeof(LayerDetail));            
                detailView.SetValue(DataContextProperty, property);
                stackpanel.AppendChild(detailView);
            }
            stackpanel.AddHandler(LoadedEvent, new RoutedEventHandler(LayersControl_Loaded));
            stackpanel.AddHandler(SizeChangedEvent, new SizeChangedEventHandler(LayersControl_Loaded));
            DataTemplate dataTemplate = new DataTemplate { VisualTree = stackpanel };
            // Seal locks the template so it can no longer be changed once it is handed to the
            // grid.
            dataTemplate.Seal();
            args.DetailsViewTemplate = dataTemplate;
        }
        private void LayersControl_Loaded(object sender, EventArgs e)
        {
        }
        #region DataGrid Event
        /// <summary>
        /// Styles each cell when the grid asks for it: column 2 of a layer row gets the layer name
        /// as its tooltip, and details view cells lose their padding. In body rows, column 0 loses
        /// its expand button when there is nothing to expand, column 1 becomes a centred check box
        /// and column 3 uses the "Color" cell type.
        /// </summary>
        private void Model_QueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
        {
            GridDataStyleInfo dataStyle = e.Style as GridDataStyleInfo;
            Syncfusion.Windows.Controls.Grid.GridDataTableStyleInfoIdentity dataTableStyleInfoIdentity = dataStyle.CellIdentity;
            LayerBaseVM layerVM = dataTableStyleInfoIdentity.Record as LayerBaseVM;
            if (layerVM != null && e.Cell.ColumnIndex == 2 /*Name欄位*/ )
            {
                dataStyle.ToolTip = layerVM.Name;
                dataStyle.ShowTooltip = true;
            }

            if (((GridDataTableStyleInfoIdentity)e.Style.Identity).TableCellType == GridDataTableCellType.DetailsView)
            {
                e.Style.Padding = new Syncfusion.Windows.Controls.Cells.CellMarginsInfo(0);
            }
            else if (e.Cell.RowIndex > 1)
            {
                // Rows 0 and 1 are left out, so these overrides apply only from row index 2 on.
                if (e.Cell.ColumnIndex == 0)
                {
                    // 沒有可以展開的項目就清掉  0部分只有payload有才顯示展開按鈕
                    if (layerVM == null || !layerVM.Properties.Properties.Any())
                    {
                        // A null layerVM, when the record is not a LayerBaseVM, also clears the
                        // button, and the short-circuit above means Properties is read only on
                        // real layers.
                        e.Style.CellValue = null;
                        e.Style.CellType = "Static";
                    }
                }

                if(e.Cell.ColumnIndex == 1)
                {
                    e.Style.CellType = "CheckBox";
                    e.Style.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                }

                if(e.Cell.ColumnIndex == 3)
                {
                    e.Style.CellType = "Color";
                }
            }

        }


        #endregion

        /// <summary>
        /// Return on the last visible body row moves the current cell to row 0, column 1 and marks
        /// the key handled, so the grid does not process it; on other rows Return keeps the grid's
        /// own behaviour.
        /// </summary>
        private void LayerGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                int rowIndex = this.LayerGrid.Model.CurrencyManager.CurrentCell.RowIndex;
                int lastLineIndex = ((ScrollAxisControl)LayerGrid.Model.Grid).ScrollRows.LastBodyVisibleLineIndex;
                if (lastLineIndex == rowIndex)
                {
                    this.LayerGrid.Model.CurrencyManager.CurrentCell.MoveTo(0, 1);
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Stack panel for detail views that asks for 24 units less height than its children need,
        /// never less than zero. Example: children measuring 100 tall give a desired height of 76,
        /// and 10 tall gives 0.
        /// </summary>
        private class ExactPanel : StackPanel
        {
            protected override Size MeasureOverride(Size constraint)
            {
                var size = base.MeasureOverride(constraint);
                var targetHeight = Math.Max(0, size.Height - 24);
                return new Size(size.Width, targetHeight);
            }
        }
    }

}
