/*
 * Base classes for commands whose availability follows the shared project state. ProjectCommand
 * maps WPF's CanExecute onto an overridable CanExecuteCommand property, and raises
 * CanExecuteChanged whenever that property's change notification fires. The Delegator attributes
 * name the state paths that each property depends on. ProjectCommand<T> also requires the current
 * project to be of type T. It offers a helper that shows verification warnings and errors and
 * tells the caller whether to stop.
 */
using System;
using System.ComponentModel;
using DALSARIO.Library.Mvvm.Commands;
using static DALSARIO.Library.Mvvm.ObservableObject;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Verification;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Verification;
using VerificationCheck = DALSARIO.MiTS.Common.VM.Verification.VerificationCheck;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public abstract class ProjectCommand : ObservableCommand
    {
        protected ProjectState State { get; }

        protected ProjectCommand(ProjectState state)
        {
            State = state;
            // Raised once State is set, so that properties declared through Delegator as depending
            // on it are notified of the new value.
            RaisePropertyChanged(nameof(State));
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Turns the property notification into the command's CanExecuteChanged, so bound
            // controls query CanExecute again.
            if (args.PropertyName == nameof(CanExecuteCommand))
                RaiseCanExecuteChanged();
        }

        [Delegator(nameof(State), nameof(State.IsProjectOpen))]
        protected virtual bool CanExecuteCommand => State.IsProjectOpen;

        /// <summary>
        /// Sealed so that subclasses change availability only by overriding CanExecuteCommand,
        /// which keeps the notification path above in use. The parameter is ignored.
        /// </summary>
        public sealed override bool CanExecute(object parameter)
        {
            return CanExecuteCommand;
        }
    }

    public abstract class ProjectCommand<T> : ProjectCommand where T : class, IProjectInstance
    {
        protected ProjectCommand(ProjectState state) : base(state)
        {

        }

        [Delegator(nameof(State), nameof(State.CurrentProject))]
        protected T Project => State?.CurrentProject as T;

        [Delegator(nameof(Project))]
        protected override bool CanExecuteCommand => base.CanExecuteCommand && Project != null;

        /// <summary>
        /// Returns true when the caller should stop. Serious warnings are handled first: answering
        /// Yes or closing the dialog stops, while No moves on to the errors. Any error is listed in
        /// a message box and always stops. With no warnings and no errors it returns false without
        /// showing any dialog.
        /// </summary>
        protected static bool VerificationHandling(IDialogService dialogService, MessageBoxService messageBoxService1, VerificationCheck check,
            string title, string processType)
        {
            if (check.VerificationWarning2.Any() == true)
            {

                string msgBx = @"These warnings are sufficiently SERIOUS that you might want to resolve them 
                        before you can proceed for " + processType + ".";
                msgBx += "\n\n";

                foreach (var t in check.VerificationWarning2)
                {
                    msgBx += "- ";
                    msgBx += t.Message + Environment.NewLine;
                }
                msgBx += "\n\n Do you want to cancel running and fix the issue first?";
                var confirmation = ConfirmationDialogVM.CreateYesNoDialog();
                confirmation.Content = msgBx;
                bool? result = dialogService.ShowDialog(confirmation);
                if (result == null || result.Value)
                {
                    return true;
                } 
            }

            if (check.VerificationErrors.Any() == true)
            {
                string msgBx = "These errors need to be resolved before " + processType + " can proceed";
                msgBx += "\n\n";

                foreach (IVerificationOutput t in check.VerificationErrors)
                {
                    msgBx += "- ";
                    msgBx += t.Message + Environment.NewLine;
                }

                messageBoxService1.Show(msgBx, title);
                return true;
            }

            return false;
        }


    }     
}
