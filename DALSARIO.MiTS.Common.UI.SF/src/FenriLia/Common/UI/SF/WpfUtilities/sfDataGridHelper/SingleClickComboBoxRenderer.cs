/*
 * Combo box cell renderer that opens the drop-down as soon as the editor loads, so entering edit
 * mode shows the list immediately.
 */
using System.Windows;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Cells;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities.sfDataGridHelper
{
    public class SingleClickComboBoxRenderer : GridCellComboBoxRenderer
    {
        protected override void OnEditElementLoaded(object sender, RoutedEventArgs e)
        {
            base.OnEditElementLoaded(sender, e);
            var comboBox = sender as ComboBox;
            comboBox.IsDropDownOpen = true;
        }
    }
}
