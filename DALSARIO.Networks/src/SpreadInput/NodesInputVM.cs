/*
 * Spreadsheet collection of node rows. The base CollectionVM builds one row view model per node
 * through vmFactory. The parent node input view model supplies the Remove and Adjustments
 * commands.
 */
using System;
using System.Windows.Input;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Renderers.Highlighting;
using DALSARIO.MiTS.Common.VM.SpreadInput;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;

namespace DALSARIO.Networks.SpreadInput
{
	public abstract class NodesInputVM<N, E, V> : CollectionVM<N, V>
		where N : class, INode where E : class, IEdge<N> where V : NodeInputVM<N>
	{
		protected NodesInputVM(IObservableList<N> items, NodeInputVM<N, E> parent, Func<N, V> vmFactory,
			ISelection<N> selection, IHighlighter<N> highlighter, UpdateHelperVM updateHelper, IActionMonitor actionMonitor)
			: base(items, vmFactory, selection, highlighter, updateHelper, actionMonitor)
		{
			// Remove overrides the base command with the parent's Delete command, so removing rows
			// goes through the parent.
			Remove = parent.Delete;
			Adjustments = parent.Adjustments;
		}
		public override ICommand Remove { get; }
		public ICommand Adjustments { get; }
	}
}
