#nullable disable
using System;

namespace DALSARIO.Library.Mvvm.Commands
{
	/// <summary>
	/// No predicate is passed, so CanExecute is always true.
	/// </summary>
	public class SimpleCommand<T> : DelegateCommand<T> where T : class
	{
		/// <summary>
		/// The default form executes nothing.
		/// </summary>
		public SimpleCommand()
			: this((Action<T>) (arg => { }))
		{
		}

		public SimpleCommand(Action<T> executeDelegate)
			: base((Predicate<T>) null, executeDelegate)
		{
		}
	}

	public class SimpleCommand : SimpleCommand<object>
	{
		public SimpleCommand()
			: this((Action) (() => { }))
		{
		}

		public SimpleCommand(Action executeDelegate)
			: base((Action<object>) (o => executeDelegate()))
		{
		}
	}
}
