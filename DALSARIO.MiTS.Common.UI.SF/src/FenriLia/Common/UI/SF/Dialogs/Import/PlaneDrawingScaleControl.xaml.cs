using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs.Import;

/// <summary>
///     Interaction logic for PlaneDrawingScaleControl.xaml
/// </summary>
public partial class PlaneDrawingScaleControl : UserControl
{
    /// <summary>
    /// Only builds the controls declared in PlaneDrawingScaleControl.xaml; holds no logic.
    /// </summary>
    public PlaneDrawingScaleControl()
    {
        InitializeComponent();
    }
}
