/*
 * Commands with no predicate, so they are always executable. The parameterless constructors run an
 * action that does nothing.
 */
#nullable disable
using System;

namespace DALSARIO.Library.Mvvm.Commands
{
	public class SimpleCommand<T> : DelegateCommand<T> where T : class
	{
		public SimpleCommand()
			: this(arg => { })
		{
		}

		public SimpleCommand(Action<T> executeDelegate)
			: base(null, executeDelegate)
		{
		}
	}

	public class SimpleCommand : SimpleCommand<object>
	{
		public SimpleCommand()
			: this(() => { })
		{
		}

		/// <summary>
		/// Ignores the command parameter and runs the parameterless action.
		/// </summary>
		public SimpleCommand(Action executeDelegate)
			: base(o => executeDelegate())
		{
		}
	}
}
