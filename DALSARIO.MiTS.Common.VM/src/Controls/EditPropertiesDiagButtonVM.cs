/*
 * Base view models for buttons that edit properties of several entities through a dialog. The
 * non-generic class exposes an Edit command that watches CanEdit and calls DoEdit. The generic
 * class implements DoEdit: it creates a dialog view model and shows it. Only when the dialog
 * result is true does it ask the subclass for one action per entity and run the non-null actions
 * as one composite action. DialogService and ActionManager are fixed at construction.
 */
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Controls
{
    public abstract class EditPropertiesDiagButtonVM : ObservableObject
    {
        public abstract bool CanEdit { get; }

        protected EditPropertiesDiagButtonVM()
        {
            // The command is given this object and the CanEdit name, so its availability follows
            // that property.
            Edit = new ObservingConditionalCommand(this, nameof(CanEdit), DoEdit);
        }

        protected abstract void DoEdit();

        public ICommand Edit { get; }

        public virtual string DisplayValue
        {
            get { return this.ToString(); }
            set { }
        }
    }

    public abstract class EditPropertiesDiagButtonVM<T> : EditPropertiesDiagButtonVM
    {
        protected readonly IDialogService DialogService;

        protected readonly IActionManager ActionManager;

        public IEnumerable<T> Entities { get; }

        protected EditPropertiesDiagButtonVM(IEnumerable<T> entities, IDialogService dialogService, IActionManager actionManager)
        {
            Entities = entities;
            RaisePropertyChanged(nameof(Entities));

            DialogService = dialogService;
            ActionManager = actionManager;
        }

        protected abstract Func<IDialogVM> DiagVMFunc { get; }

        protected abstract IAction EditAction(T entity, IDialogVM vm);


        protected override void DoEdit()
        {
            var vm = DiagVMFunc();
            // A null dialog result is treated the same as false, and nothing is edited.
            if (DialogService.ShowDialog(vm) ?? false)
            {
                var actions = new List<IAction>();
                foreach (var entity in Entities)
                {
                    actions.Add(EditAction(entity, vm));
                }

                var validActions = actions.Where((act) => act != null);

                // When every entity yields null, nothing is executed at all.
                if (validActions.Any())
                    ActionManager.ExecuteAction(new CompositeAction(validActions));
            }
        }
    }
}
