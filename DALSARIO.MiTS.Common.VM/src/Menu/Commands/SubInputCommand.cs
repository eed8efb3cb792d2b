/*
 * Toggles a sub input mode of type VM inside the current parent input mode. Running it while that
 * sub-mode is active clears it. Otherwise the injected factory builds a new sub-mode from the
 * project and the parent.
 */
using System;
using static DALSARIO.Library.Mvvm.ObservableObject;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class SubInputCommand<Parent, VM, TP> : ProjectCommand<TP>
        where Parent : IParentInputMode
        where VM : IInputMode
        where TP : class, IProjectInstance
    {
        private readonly Func<TP, Parent, VM> _vm;

        public SubInputCommand(ProjectState state, Func<TP, Parent, VM> vm) : base(state)
        {
            _vm = vm;
        }

        public override void Execute(object param)
        {
            // The cast relies on CanExecuteCommand having checked that the input mode is a Parent
            // and is available.
            var parentMode = (Parent)State.InputVM.InputMode;
            if (parentMode.CurrentMode is VM)
                parentMode.CurrentMode = null;
            else
                parentMode.CurrentMode = _vm.Invoke(Project, parentMode);
        }

        [Delegator(nameof(State), nameof(State.InputVM), nameof(State.InputVM.InputMode), nameof(State.InputVM.InputMode.IsAvailable))]
        // ReSharper disable once AssignNullToNotNullAttribute
        protected override bool CanExecuteCommand => base.CanExecuteCommand && State.InputVM.InputMode is Parent && State.InputVM.InputMode.IsAvailable;
    }
}
