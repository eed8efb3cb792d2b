/*
 * Code-behind for a layer detail view that keeps a ContentPresenter's content in step with its
 * data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.Layers
{
	/// <summary>
	/// Interaction logic for LayerDetail.xaml
	/// </summary>
	public partial class LayerDetail : UserControl
	{
		public LayerDetail()
		{
			InitializeComponent();
		}

		private void ContentPresenter_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// The first assignment, from null, is skipped.
			if(e.OldValue!=null)
				((ContentPresenter)sender).Content = e.NewValue;
		}
	}
}
