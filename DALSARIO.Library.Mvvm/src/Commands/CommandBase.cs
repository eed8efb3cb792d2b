/*
 * Base for ICommand types: it casts the untyped parameter to T and routes it to abstract typed
 * methods. The non-generic variant drops the parameter entirely.
 */
#nullable disable
using System;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.Library.Mvvm.Commands
{
	public abstract class CommandBase<T> : ICommandToolTip, ICommand where T : class
	{
		public abstract bool CanExecuteCommand(T parameter);

		public abstract void ExecuteCommand(T parameter);

		public event EventHandler CanExecuteChanged;

		protected void RaiseCanExecuteChanged()
		{
			EventHandler canExecuteChanged = this.CanExecuteChanged;
			if (canExecuteChanged == null)
				return;
			// Raises directly on the UI thread or when there is no Application. Otherwise it posts
			// this same method to the dispatcher, where the access check then passes.
			if (Application.Current == null || Application.Current.Dispatcher.CheckAccess())
				canExecuteChanged(this, EventArgs.Empty);
			else
				Application.Current.Dispatcher.BeginInvoke(new Action(this.RaiseCanExecuteChanged));
		}

		public virtual object ToolTip => null;

		/// <summary>
		/// With "as T", a parameter of another type arrives as null instead of throwing.
		/// </summary>
		public bool CanExecute(object parameter) => this.CanExecuteCommand(parameter as T);

		public void Execute(object parameter) => this.ExecuteCommand(parameter as T);
	}

	public abstract class CommandBase : CommandBase<object>
	{
		public abstract bool CanExecuteCommand();

		public abstract void ExecuteCommand();

		/// <summary>
		/// Sealed so subclasses implement only the parameterless forms.
		/// </summary>
		public override sealed bool CanExecuteCommand(object parameter) => this.CanExecuteCommand();

		public override sealed void ExecuteCommand(object parameter) => this.ExecuteCommand();
	}
}
