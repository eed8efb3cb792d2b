using System.Windows.Controls;

namespace DALSARIO.Networks.Tabs
{
	/// <summary>
	/// Interaction logic for LongSection.xaml
	/// </summary>
	public partial class LongSection : UserControl
	{
		/// <summary>
		/// Code-behind only; the view takes its behaviour from its data context.
		/// </summary>
		public LongSection()
		{
			InitializeComponent();
		}
	}
}
