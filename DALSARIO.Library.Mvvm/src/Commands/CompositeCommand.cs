/*
 * Combines several commands into one. It can execute when any part can, runs each part that can,
 * and forwards CanExecuteChanged subscriptions to every part.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace DALSARIO.Library.Mvvm.Commands
{
	public class CompositeCommand : ICommandToolTip, ICommand
	{
		private readonly ICommand[] _commands;

		public CompositeCommand(params ICommand[] commands)
			: this(null, commands)
		{
		}

		public CompositeCommand(object toolTip, params ICommand[] commands)
		{
			this.ToolTip = toolTip;
			// The array is copied, so later changes to the caller's array have no effect.
			this._commands = commands.ToArray<ICommand>();
		}

		/// <summary>
		/// With no commands, Any returns false, so the composite can never execute.
		/// </summary>
		public bool CanExecute(object parameter) => this._commands.Any<ICommand>(commandToolTip => commandToolTip.CanExecute(parameter));

		/// <summary>
		/// Each part checks its own CanExecute, so a part that is currently disabled is skipped
		/// while the others run.
		/// </summary>
		public void Execute(object parameter)
		{
			foreach (ICommand command in this._commands)
			{
				if (command.CanExecute(parameter))
					command.Execute(parameter);
			}
		}

		public event EventHandler CanExecuteChanged
		{
			// The handler is attached to every part, so it fires whenever any one of them raises.
			add
			{
				foreach (ICommand command in this._commands)
					command.CanExecuteChanged += value;
			}
			remove
			{
				foreach (ICommand command in this._commands)
					command.CanExecuteChanged -= value;
			}
		}

		public object ToolTip { get; }
	}
}
