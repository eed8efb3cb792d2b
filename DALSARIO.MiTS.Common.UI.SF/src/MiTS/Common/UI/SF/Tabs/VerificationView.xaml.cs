/*
 * Code-behind for a verification results grid. It inserts caller-supplied columns after the first
 * grid column, sorts Mark with an alphanumeric comparer, runs the selected item's Display command
 * on double click and sets row heights from content. A custom column sizer measures a cell again
 * at a narrower width when the cell is taller than all rows together while the view still fits
 * them. This leaves room for a vertical scrollbar.
 */
using DALSARIO.MiTS.Common.VM.Verification;
using DALSARIO.Utilities.SortAlgorithms;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /// <summary>
    /// Interaction logic for VerificationView.xaml
    /// </summary>
    public partial class VerificationView : UserControl
    {


        public ObservableCollection<GridColumn> CustomColumns
        {
            get => (ObservableCollection<GridColumn>)GetValue(CustomColumnsProperty);
            // The change handler is attached only when the value goes through this setter, not
            // when the property is set by a binding or SetValue.
            set
            {
                SetValue(CustomColumnsProperty, value);
                (value).CollectionChanged += OnCustomColumnsChanged;
            }
        }

        /// <summary>
        /// Custom column i sits at grid column 1 + i. Removals reuse one index because each removal
        /// shifts later columns down. For example, removing 2 items from index 0 removes grid
        /// column 1 twice. For replace and move events both blocks run, removals first.
        /// </summary>
        private void OnCustomColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                    VerificationGrid.Columns.RemoveAt(1 + e.OldStartingIndex);
            }


            if (e.NewItems != null)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                    VerificationGrid.Columns.Insert(1 + i + e.NewStartingIndex, (GridColumn)e.NewItems[i]);
            }

        }

        public static readonly DependencyProperty CustomColumnsProperty =
            DependencyProperty.Register("CustomColumns", typeof(ObservableCollection<GridColumn>), typeof(VerificationView));





        public VerificationView()
        {
            InitializeComponent();

            CustomColumns = new ObservableCollection<GridColumn>();


            // Rows are ordered by Mark with the nested comparer instead of the default one.
            var sortComparer = new SortComparer
            {
                Comparer = new AlphanumericComparer(),
                PropertyName = "Mark"
            };

            VerificationGrid.SortComparers.Add(sortComparer);

            // Installs the sizer that allows for scrollbar width when measuring tall cells.
            VerificationGrid.GridColumnSizer = new GridColumnSizerExt(VerificationGrid);
        }

        private void VerificationGrid_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var grid = (SfDataGrid)sender;
            int i = grid.SelectedIndex;

            // Nothing runs unless a row is selected and that row is a VerificationOutputVM.
            if (i >= 0)
            {
                var item = grid.SelectedItem as VerificationOutputVM;
                item?.Display.Execute(null);
            }
        }


        private class AlphanumericComparer : IComparer<object>
        {
            /// <summary>
            /// Rows that are not EntityVerificationOutputVM count as having no Mark. Rows without a
            /// Mark sort before all others and equal to each other.
            /// </summary>
            public int Compare(object x, object y)
            {
                var rowX = x as EntityVerificationOutputVM;
                var rowY = y as EntityVerificationOutputVM;
                if (rowX?.Mark == null && rowY?.Mark == null)
                    return 0;
                else if (rowX?.Mark == null)
                    return -1;
                else if (rowY?.Mark == null)
                    return 1;
                else
                    return new AlphanumComparator().Compare(rowX.Mark, rowY.Mark);
            }
        }

        private void syncgrid_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
        {
            // Rows get an auto-fit height that ignores the Type column. When no height is
            // computed, the event stays unhandled and the default height is kept.
            if (VerificationGrid.GridColumnSizer.GetAutoRowHeight(e.RowIndex, new GridRowSizingOptions() { ExcludeColumns = new List<string> { "Type" } }, out double height))
            {
                e.Height = height;
                e.Handled = true;
            }
        }
    }

    public class GridColumnSizerExt : GridColumnSizer
    {
        public GridColumnSizerExt(SfDataGrid datagrid) : base(datagrid)
        {
        }

        protected override Size GetCellSize(Size rect, GridColumn column, object data, GridQueryBounds bounds)
        {
            var newSize = base.GetCellSize(rect, column, data, bounds);

            // For example, with rect.Width 300 and a scrollbar width of 17, the cell is measured
            // again at 283. This happens only when its height exceeds the summed row heights and
            // the visible area equals that sum. The width check keeps the reduced width positive.
            if (bounds == GridQueryBounds.Width)
            {
                var container = DataGrid.GetVisualContainer();
                if (newSize.Height > container.RowHeights.TotalExtent && container.ScrollRows.ViewSize == container.RowHeights.TotalExtent && rect.Width > SystemParameters.ScrollWidth)
                {
                    rect.Width = rect.Width - SystemParameters.ScrollWidth;
                    newSize = base.GetCellSize(rect, column, data, bounds);
                }
            }

            return newSize;
        }
    }
}
