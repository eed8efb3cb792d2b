/*
 * Base for commands whose availability depends on ProjectState. Subclasses implement
 * CanExecuteCommand, and CanExecute returns it while ignoring the parameter. When a change of
 * CanExecuteCommand is reported on this command, CanExecuteChanged is raised so that bound
 * controls query it again. A subclass whose availability changes must therefore report
 * CanExecuteCommand as changed.
 */
using System;
using System.ComponentModel;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM
{
    public abstract class StateDependentCommand : ObservableCommand
    {
        #region Constructors

        protected StateDependentCommand(ProjectState state)
        {
            this.State = state;
            // Announces the State assignment as a property change on this command.
            this.RaisePropertyChanged(nameof(this.State));
        }

        #endregion

        #region Overrides
        protected override void OnMyPropertyChanged(Object sender, PropertyChangedEventArgs args)
        {
            // The base handling runs first; CanExecuteChanged follows only for the
            // CanExecuteCommand property name.
            base.OnMyPropertyChanged(sender, args);
            
            if (args.PropertyName == nameof(this.CanExecuteCommand))
                this.RaiseCanExecuteChanged();
        }
        #endregion


        #region Protected properties

        protected ProjectState State { get; private set; }

        protected abstract bool CanExecuteCommand {get;}

        #endregion


        #region Exposed Methods

        public override Boolean CanExecute(Object parameter)
        {
            return this.CanExecuteCommand;
        }

        #endregion
    }
}
