using System.Windows.Controls;

namespace DALSARIO.Networks.SpreadInput.Templates
{
	/// <summary>
	/// Interaction logic for NodeInput.xaml
	/// </summary>
	public partial class NodeInput : UserControl
	{
		/// <summary>
		/// Code-behind only; the row content comes from the NodeInput template.
		/// </summary>
		public NodeInput()
		{
			InitializeComponent();
		}
	}
}
