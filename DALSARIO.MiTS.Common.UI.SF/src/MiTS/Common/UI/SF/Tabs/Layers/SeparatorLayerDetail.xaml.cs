using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.Layers
{
	/// <summary>
	/// Interaction logic for SeparatorLayerDetail.xaml
	/// </summary>
	public partial class SeparatorLayerDetail : UserControl
	{
		/// <summary>
		/// This view declares no content of its own.
		/// </summary>
		public SeparatorLayerDetail()
		{
			InitializeComponent();
		}
	}
}
