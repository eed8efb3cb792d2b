/*
 * Code-behind for the edge input control. It loads its XAML layout and subscribes to
 * DataContextChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.Networks.SpreadInput.Templates
{
	/// <summary>
	/// Interaction logic for EdgeInput.xaml
	/// </summary>
	public partial class EdgeInput : UserControl
	{
		public EdgeInput()
		{
			InitializeComponent();
			DataContextChanged += OnDataContextChanged;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}
	}
}
