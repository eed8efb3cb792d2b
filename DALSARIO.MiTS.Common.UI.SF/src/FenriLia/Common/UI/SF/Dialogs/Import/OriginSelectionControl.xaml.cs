using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs.Import;

/// <summary>
///     Interaction logic for OriginSelectionControl.xaml
/// </summary>
public partial class OriginSelectionControl : UserControl
{
    /// <summary>
    /// Only builds the controls declared in OriginSelectionControl.xaml; holds no logic.
    /// </summary>
    public OriginSelectionControl()
    {
        InitializeComponent();
    }
}
