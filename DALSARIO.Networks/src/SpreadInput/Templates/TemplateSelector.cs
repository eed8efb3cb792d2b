/*
 * Picks the data template for a spreadsheet input item by its type. The edge collection type Z
 * gets the EdgeInput resource, the node collection type Y gets NodeInput, and anything else gets
 * no template.
 */
using System.Windows.Controls;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Networks.Data;
using DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput;

namespace DALSARIO.Networks.SpreadInput.Templates
{
    public class TemplateSelector<N, E, V, W, Y, Z> : SpreadInputTemplateSelector
		where N : class, INode where E : class, IEdge<N> where V : NodeInputVM<N> where W : PipeInputVM<E>
		where Y : NodesInputVM<N, E, V> where Z : PipesInputVM<N, E, W>
	{
		public override System.Windows.DataTemplate SelectCustomDataTemplate(object item,
			System.Windows.DependencyObject container)
		{
			var element = container as System.Windows.FrameworkElement;

			// The lookup needs container to be a FrameworkElement. FindResource searches up the
			// element tree from there and throws if the key is not found.
			if (item is Z)
				return (System.Windows.DataTemplate)element.FindResource("EdgeInput");
			else if (item is Y)
				return (System.Windows.DataTemplate)element.FindResource("NodeInput");
			else return null;
		}
	}
}
