using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs.Import;

/// <summary>
///     Interaction logic for PDFScalingControl.xaml
/// </summary>
public partial class PDFScalingControl : UserControl
{
    /// <summary>
    /// Only builds the controls declared in PDFScalingControl.xaml; holds no logic.
    /// </summary>
    public PDFScalingControl()
    {
        InitializeComponent();
    }
}
