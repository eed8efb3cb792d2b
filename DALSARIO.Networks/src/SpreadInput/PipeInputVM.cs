/*
 * Base for a spreadsheet row that edits one edge. It keeps the edge as Model and groups the row's
 * edit actions into one batch under the shared entities monitor.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.SpreadInput;
using DALSARIO.Networks.Data;

namespace DALSARIO.Networks.SpreadInput
{
	public abstract class PipeInputVM<T> : SpreadInputItemVMBase, IViewModel<T> where T : IEdge
	{
		private readonly EntitiesMonitor<T> _entitiesMonitor;

		protected PipeInputVM(EntitiesMonitor<T> entitiesMonitor, IActionManager actionManager, T model) : base(actionManager)
		{
			_entitiesMonitor = entitiesMonitor;
			Model = model;
			// Raising the notification after assignment lets bindings read the new Model.
			RaisePropertyChanged("Model");
		}

		public T Model { get; }

		public override IAction CreateBatchAction(IEnumerable<IAction> actions, string property)
		{
			// The property name is ignored: a batch is wrapped the same way whichever column
			// changed.
			return new BatchUpdateMonitorAction<T>(_entitiesMonitor, actions.ToList());
		}
	}
}
