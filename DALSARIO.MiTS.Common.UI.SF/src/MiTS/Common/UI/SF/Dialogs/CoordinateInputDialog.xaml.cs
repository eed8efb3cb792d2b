using Syncfusion.UI.Xaml.Grid;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs
{
    /// <summary>
    /// Interaction logic for CoordinateInputDialog.xaml
    /// </summary>
    public partial class CoordinateInputDialog : UserControl
    {
        public CoordinateInputDialog()
        {
            InitializeComponent();
        }

        /* For some reason, SfDataGrid do not resize properly
         * even if we set the AutoSizeColumnsMode and GridResizingMode
         * to auto. So we do it manually here.
         */
        private void SfDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // This handler must be attached only to an SfDataGrid.
            SfDataGrid dataGrid = (SfDataGrid)sender;

            dataGrid.Width = dataGrid.Columns.Sum(c => c.ActualWidth);
            // ItemsSource must already be set when Loaded fires. For example, 5 items at a
            // RowHeight of 30 give a height of 150.
            dataGrid.Height = dataGrid.RowHeight * dataGrid.ItemsSource.Cast<object>().Count();
        }
    }
}
