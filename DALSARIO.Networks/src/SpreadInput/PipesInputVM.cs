/*
 * Spreadsheet collection of edge rows. The base CollectionVM builds one row view model per edge
 * through the vm factory. Adjustments and Remove are taken from the parent edge input view model.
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
	public abstract class PipesInputVM<N, E, W> : CollectionVM<E, W>
		where N : class, INode where E : class, IEdge<N> where W : PipeInputVM<E>
	{
		protected PipesInputVM(IObservableList<E> edges, EdgeInputVM<E, N> parent, Func<E, W> vm, ISelection<E> selection,
			IHighlighter<E> highlighter, UpdateHelperVM updateHelper, IActionMonitor actionMonitor)
			: base(edges, vm, selection, highlighter, updateHelper, actionMonitor)
		{
			Adjustments = parent.Adjustments;
			// Overrides the base Remove, so deleting rows runs the parent's Delete command.
			Remove = parent.Delete;
		}
		public override ICommand Remove { get; }
		public ICommand Adjustments { get; }
	}
}
