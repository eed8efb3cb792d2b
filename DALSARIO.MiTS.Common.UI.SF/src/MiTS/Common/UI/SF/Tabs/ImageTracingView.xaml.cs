/*
 * Code-behind that only loads the control's XAML-defined content.
 */
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
	public partial class ImageTracingView : UserControl
	{
		public ImageTracingView()
		{
			InitializeComponent();
		}
	}
}
