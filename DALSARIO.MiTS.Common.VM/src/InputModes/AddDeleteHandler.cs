/*
 * Bundles add and delete commands for a selection view model and turns each request into actions
 * run through the action manager. The factory holds the manager, so callers supply only the
 * selection and the per-item action builders. Add builds one action from the entity it is given;
 * Delete builds one per selected item and runs them together.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.Library.ActionsManager.Interfaces;
using System;
using System.Windows.Input;
using DALSARIO.Library.Mvvm.Commands;
using System.Linq;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
	public class AddDeleteHandlerFactory
	{
		private readonly IActionManager _actionManager;

		public AddDeleteHandlerFactory(IActionManager actionManager)
		{
			_actionManager = actionManager;
		}

		public AddDeleteHandler<T> Create<T>(SelectionVM<T> selectionVM, Func<T, IAction> creator, Func<T, IAction> destructor) where T : class
		{
			return new AddDeleteHandler<T>(_actionManager, selectionVM, creator, destructor);
		}
	}

	public class AddDeleteHandler<T> : ObservableObject where T : class
	{
		private readonly IActionManager _actionManager;
		private readonly Func<T, IAction> _creator;
		private readonly Func<T, IAction> _destructor;

		private SelectionVM<T> SelectionVM { get; set; }

		public AddDeleteHandler(IActionManager actionManager, SelectionVM<T> selectionVM, Func<T, IAction> creator, Func<T, IAction> destructor)
		{
			_actionManager = actionManager;
			_creator = creator;
			_destructor = destructor;
			SelectionVM = selectionVM;
			RaisePropertyChanged("SelectionVM");
		}

		#region Create Self

		public ICommand Add
		{
			// A fresh command is built on every read of this property.
			get { return new SimpleCommand<T>(DoAdd); }
		}
		private void DoAdd(T entity)
		{
			// A creator may return null to refuse the entity, in which case nothing is executed.
			IAction action = _creator(entity);
			if(action != null)
				_actionManager.ExecuteAction(action);
		}

		#endregion

		#region Delete Selected

		public ICommand Delete
		{
			get { return new ObservingConditionalCommand(this, "CanDelete", DoDelete); }
		}

		[Delegator("SelectionVM", "Selection", "Items")]
		private bool CanDelete
		{
			// False both when the item list is null and when it is empty, so Delete stays disabled
			// in either case.
			get { return SelectionVM.Selection.Items != null && SelectionVM.Selection.Items.Any(); }
		}

		private void DoDelete()
		{
			var selection = SelectionVM.Selection.Items;
			// Each selected item gets its own destructor action, and all of them are executed as a
			// single composite action rather than one by one.
			_actionManager.ExecuteAction(new CompositeAction(selection.Select(item=>_destructor(item))));
		}

		#endregion
	}
}
