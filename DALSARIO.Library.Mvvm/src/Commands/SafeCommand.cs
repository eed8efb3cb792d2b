/*
 * Wraps a command so that exceptions from CanExecute and Execute are caught and passed to an
 * optional INotifyError instead of propagating. CanExecuteChanged subscriptions go straight to the
 * inner command.
 */
#nullable disable
using System;
using System.Reflection;
using System.Windows.Input;

namespace DALSARIO.Library.Mvvm.Commands
{
	public class SafeCommand : ICommand
	{
		private readonly ICommand _command;
		private readonly INotifyError _errorNotification;

		public SafeCommand(ICommand command)
			: this(command, null)
		{
		}

		public SafeCommand(ICommand command, INotifyError errorNotification)
		{
			if (command == null)
				throw new ArgumentNullException();
			this._command = command;
			this._errorNotification = errorNotification;
		}

		public bool CanExecute(object parameter)
		{
			try
			{
				return this._command.CanExecute(parameter);
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
				// A CanExecute that throws is reported as not executable.
				return false;
			}
		}

		public event EventHandler CanExecuteChanged
		{
			// Subscribers attach to the inner command, so events arrive with the inner command as
			// sender.
			add => this._command.CanExecuteChanged += value;
			remove => this._command.CanExecuteChanged -= value;
		}

		public void Execute(object parameter)
		{
			try
			{
				this._command.Execute(parameter);
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}

		private void HandleException(Exception e)
		{
			// Unwraps reflection wrappers, so the notifier sees the exception thrown inside the
			// invoked method.
			while (e is TargetInvocationException)
				e = e.InnerException;
			// With no notifier, the exception is swallowed.
			this._errorNotification?.Notify(e);
		}
	}
}
