/*
 * Holds the result tab for the current project and builds it lazily with the supplied constructor.
 * When the project state's CurrentProject changes, the cached tab is dropped and a VM change is
 * raised, so the next read creates a tab for the new project.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Library.Mvvm;
using System;
using DALSARIO.MiTS.Common.VM.Various;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
	public class OutputVMContainer : ObservableObject
	{
		private readonly Func<IProjectInstance, IResultTab> _constructor;
		private IResultTab _vm;
		private ProjectState State { get; set; }
		[Delegator(nameof(State), nameof(ProjectState.CurrentProject))]
		private IProjectInstance CurrentProject => State?.CurrentProject;
		public OutputVMContainer(ProjectState state, Func<IProjectInstance, IResultTab> constructor)
		{
			_constructor = constructor;
			State = state;
			RaisePropertyChanged(nameof(State));
		}
		protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			base.OnMyPropertyChanged(sender, args);
			if(args.PropertyName == nameof(CurrentProject))
			{
				_vm = null;
				RaisePropertyChanged(nameof(VM));
			}
		}
		public IResultTab VM
		{
			get
			{
				// Returns null while there is no current project.
				if (_vm == null && CurrentProject != null)
				{
					_vm = _constructor.Invoke(CurrentProject);
				}
				return _vm;
			}
		}
	}
}
