using System.Windows.Controls;
using DALSARIO.MiTS.Common.VM.Dialogs.Import;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs.Import;

/// <summary>
///     Interaction logic for LayerSelectionControl.xaml
/// </summary>
public partial class LayerSelectionControl : UserControl
{
    public LayerSelectionControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Uses the list's selection as a toggle. Each newly selected layer flips IsImported, and then
    /// the selection is cleared so that clicking the same item again toggles it back.
    /// </summary>
    private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        foreach (ImportLayerVM change in e.AddedItems)
            change.IsImported = !change.IsImported;

        ((ListBox)sender).SelectedItem = null;
    }
}
