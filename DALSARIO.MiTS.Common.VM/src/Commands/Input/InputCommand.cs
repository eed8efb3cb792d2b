/*
 * Switches the shared input view model into one input mode and back. The mode's view model is
 * derived from the current project. The command is enabled only while that view model exists and
 * reports itself available.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.Commands.Input
{
	public class InputCommand<T, TP> : ProjectCommand<TP>, IInputCommand<T>
		where T : IInputMode
		where TP : class, IProjectInstance
	{
		private readonly Func<TP, T> _vm;

		public InputCommand(ProjectState state, T vm) : this(state, p => vm)
		{
		}

		public InputCommand(ProjectState state, Func<TP, T> vm) : base(state)
		{
			_vm = vm;
		}

		protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			base.OnMyPropertyChanged(sender, args);
			
			// A new non-null project rebuilds CurrentVM from the factory, and clearing the project
			// resets it to default, so a mode built for a closed project is not kept.
			if (args.PropertyName == "Project" && Project != null && _vm != null)
				CurrentVM = _vm(Project);
			else if (Project == null)
				CurrentVM = default(T);
		}

		public T CurrentVM
		{
			get { return Get<T>(); }
			private set { Set(value); }
		}

		[Delegator("CurrentVM", "IsAvailable")]
		protected override bool CanExecuteCommand => base.CanExecuteCommand && CurrentVM != null && CurrentVM.IsAvailable;

		public override void Execute(object param)
		{
			// The check is by type, not by instance: any active mode of type T counts as on, so
			// executing then turns input off.
			if (!(State.InputVM.InputMode is T))
			{
				State.InputVM.Activate();
				State.InputVM.InputMode = CurrentVM;
			}
			else
			{
				State.InputVM.InputMode = null;
			}
		}
	}

}
