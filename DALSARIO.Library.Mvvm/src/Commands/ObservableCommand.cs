/*
 * An ICommand base that also derives from ObservableObject. Subclasses implement CanExecute and
 * Execute directly, with untyped parameters.
 */
#nullable disable
using System;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.Library.Mvvm.Commands
{
	public abstract class ObservableCommand : ObservableObject, ICommandToolTip, ICommand
	{
		public abstract bool CanExecute(object parameter);

		public abstract void Execute(object parameter);

		public virtual object ToolTip => null;

		protected void RaiseCanExecuteChanged()
		{
			EventHandler canExecuteChanged = this.CanExecuteChanged;
			if (canExecuteChanged == null)
				return;
			// Application.Current is read once, so the null check and the dispatcher call use the
			// same instance. Off the UI thread, the method posts itself to the dispatcher.
			Application current = Application.Current;
			if (current == null || current.Dispatcher.CheckAccess())
				canExecuteChanged(this, EventArgs.Empty);
			else
				current.Dispatcher.BeginInvoke(new Action(this.RaiseCanExecuteChanged));
		}

		public event EventHandler CanExecuteChanged;
	}
}
