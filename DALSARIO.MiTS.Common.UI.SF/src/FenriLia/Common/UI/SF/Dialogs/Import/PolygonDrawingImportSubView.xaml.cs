using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs.Import;

/// <summary>
///     Interaction logic for PolygonDrawingImportSubView.xaml
/// </summary>
public partial class PolygonDrawingImportSubView : UserControl
{
    /// <summary>
    /// Only builds the controls declared in PolygonDrawingImportSubView.xaml; holds no logic.
    /// </summary>
    public PolygonDrawingImportSubView()
    {
        InitializeComponent();
    }
}
