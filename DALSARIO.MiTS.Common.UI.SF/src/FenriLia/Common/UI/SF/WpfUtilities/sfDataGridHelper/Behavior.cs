/*
 * Behavior for SfDataGrid that, when attached, installs a new GridSelectionController on the grid
 * before the base attach logic runs.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using Syncfusion.UI.Xaml.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities.sfDataGridHelper
{
    public class Behavior : Behavior<SfDataGrid>
    {
        private SfDataGrid dataGrid = null;

        protected override void OnAttached()
        {
            dataGrid = this.AssociatedObject;
            dataGrid.SelectionController = new GridSelectionController(dataGrid);
            base.OnAttached();
        }
    }
}
