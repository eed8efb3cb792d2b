/*
 * Implements the typed command methods with a predicate and an action supplied at construction.
 */
#nullable disable
using System;

namespace DALSARIO.Library.Mvvm.Commands
{
	public abstract class DelegateCommand<T> : CommandBase<T> where T : class
	{
		private readonly Predicate<T> _canExecuteDelegate;
		private readonly Action<T> _executeDelegate;

		protected DelegateCommand(Predicate<T> canExecuteDelegate, Action<T> executeDelegate)
		{
			this._canExecuteDelegate = canExecuteDelegate;
			this._executeDelegate = executeDelegate;
		}

		public override bool CanExecuteCommand(T parameter)
		{
			Predicate<T> canExecuteDelegate = this._canExecuteDelegate;
			// A null predicate means the command is always executable.
			return canExecuteDelegate == null || canExecuteDelegate(parameter);
		}

		/// <summary>
		/// The action receives the cast parameter, which is null when the argument was of another
		/// type.
		/// </summary>
		public override void ExecuteCommand(T parameter) => this._executeDelegate(parameter);
	}
}
