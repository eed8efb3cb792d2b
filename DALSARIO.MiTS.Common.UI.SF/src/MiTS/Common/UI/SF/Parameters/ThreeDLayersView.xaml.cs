/*
 * The code-behind only loads the view's XAML.
 */
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Parameters;

public partial class ThreeDLayersView : UserControl
{
	public ThreeDLayersView()
	{
		InitializeComponent();
	}
}
