/*
 * User control with a bindable sequence of CoordinateVM items. It sizes CoordinateGrid by hand
 * each time that sequence is replaced, so the grid's size follows the bound data.
 */
#nullable enable
using DALSARIO.MiTS.Common.VM.Dialogs;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    public partial class CoordinateEdit : UserControl
    {
        /// <summary>
        /// The callback runs only when the property value itself is replaced; adding or removing
        /// items in the same collection does not resize the grid.
        /// </summary>
        public static readonly DependencyProperty CoordinatesProperty = DependencyProperty.Register(
            nameof(Coordinates),
            typeof(IEnumerable<CoordinateVM>),
            typeof(CoordinateEdit),
            new PropertyMetadata(OnCoordinatesChanged)
        );

        public IEnumerable<CoordinateVM>? Coordinates
        {
            get => (IEnumerable<CoordinateVM>?)GetValue(CoordinatesProperty);
            set => SetValue(CoordinatesProperty, value);
        }

        /* For some reason, SfDataGrid does not reize properly
         * even if we set the AutoSizeColumnsMode and GridResizingMode
         * to auto. So we do it manually here.
         */
        private static void OnCoordinatesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((CoordinateEdit)d).ResizeGrid();


        public CoordinateEdit()
        {
            InitializeComponent();
        }

        private void ResizeGrid()
        {
            // Width is the sum of each column's current ActualWidth; for example, columns of 80,
            // 80 and 100 give 340.
            CoordinateGrid.Width = CoordinateGrid.Columns.Sum(c => c.ActualWidth);
            // A null Coordinates counts as zero rows and gives height 0; for example, RowHeight 24
            // with 5 items gives 120.
            CoordinateGrid.Height = CoordinateGrid.RowHeight * (Coordinates?.Count() ?? 0);
        }
    }
}
