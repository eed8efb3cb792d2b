using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
  /// <summary>
  /// Interaction logic for DrawingView.xaml
  /// </summary>
  public partial class DrawingView : UserControl
  {
    /// <summary>
    /// The view has no logic beyond loading its markup.
    /// </summary>
    public DrawingView ()
    {
      this.InitializeComponent();
    }
  }
}
