using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs;

/// <summary>
///     Interaction logic for PropertyGridDialog.xaml
/// </summary>
public partial class PropertyGridDialog : UserControl
{
    /// <summary>
    /// Only builds the controls declared in PropertyGridDialog.xaml; holds no logic.
    /// </summary>
    public PropertyGridDialog()
    {
        InitializeComponent();
    }
}
