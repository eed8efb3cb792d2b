/*
 * A DelegateCommand that makes RaiseCanExecuteChanged public, so callers can signal when the
 * predicate's answer may have changed.
 */
#nullable disable
using System;

namespace DALSARIO.Library.Mvvm.Commands
{
	public class ConditionalCommand<T> : DelegateCommand<T> where T : class
	{
		public ConditionalCommand(Predicate<T> canExecuteDelegate, Action<T> executeDelegate)
			: base(canExecuteDelegate, executeDelegate)
		{
		}

		/// <summary>
		/// "base." reaches the protected method in CommandBase; this public method hides it.
		/// </summary>
		public void RaiseCanExecuteChanged() => base.RaiseCanExecuteChanged();
	}

	public class ConditionalCommand : ConditionalCommand<object>
	{
		/// <summary>
		/// Wraps parameterless delegates and ignores the command parameter.
		/// </summary>
		public ConditionalCommand(Func<bool> canExecuteDelegate, Action executeDelegate)
			: base(o => canExecuteDelegate(), o => executeDelegate())
		{
		}
	}
}
