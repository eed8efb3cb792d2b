using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs;

/// <summary>
///     Interaction logic for SaveAsDialog.xaml
/// </summary>
public partial class SaveAsDialog : UserControl
{
    /// <summary>
    /// Only builds the controls declared in SaveAsDialog.xaml; holds no logic.
    /// </summary>
    public SaveAsDialog()
    {
        InitializeComponent();
    }
}
