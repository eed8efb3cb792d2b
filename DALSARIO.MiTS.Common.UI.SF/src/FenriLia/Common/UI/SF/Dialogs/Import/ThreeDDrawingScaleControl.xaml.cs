using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs.Import;

/// <summary>
///     Interaction logic for ThreeDDrawingScaleControl.xaml
/// </summary>
public partial class ThreeDDrawingScaleControl : UserControl
{
    /// <summary>
    /// Only builds the controls declared in ThreeDDrawingScaleControl.xaml; holds no logic.
    /// </summary>
    public ThreeDDrawingScaleControl()
    {
        InitializeComponent();
    }
}
