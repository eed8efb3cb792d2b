/*
 * A command that closes the open project after confirming unsaved changes, then saves the
 * verification settings. ConfirmClose is public so other commands can reuse the same prompt. It
 * returns false only when the user cancels.
 */
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Dialogs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    public class Close : StateDependentCommand
    {
        private readonly IDialogService _dialogSvc;
        private readonly SaveAs _save;
        private readonly UserSettingsManager _userSettingsManager;

        public Close(ProjectState state, UserSettingsManager userSettingsManager, IDialogService dialogSvc, SaveAs save) : base(state)
        {
            _dialogSvc = dialogSvc;
            _save = save;
            _userSettingsManager = userSettingsManager;
        }

        public override object ToolTip => "Ctrl+Shift+C";

        protected override bool CanExecuteCommand => State.IsProjectOpen;

        public override void Execute(object parameter)
        {
            var confirmed = ConfirmClose();
            if (!confirmed) return;

            // Clearing CurrentProject is what closes the project for every observer of the state.
            State.CurrentProject = null;

            _userSettingsManager.SaveVerificationSettings();
        }

        public bool ConfirmClose()
        {
            // With no open project or no unsaved changes there is no prompt, and closing goes
            // ahead.
            if (CanExecuteCommand && State.CurrentProject.ChangeMonitor.IsDirty)
            {
                var confirm = ConfirmationDialogVM.CreateYesNoCancelDialog();
                confirm.Title = "Closing Project";
                confirm.Content = "Project has unsaved changes. Do you wish to save the project before closing?";
                _dialogSvc.ShowDialog(confirm);

                // A null result means Cancel and aborts the close. Yes saves to the project's
                // current file before returning true, and No returns true without saving.
                if (!confirm.Result.HasValue) return false;
                if (confirm.Result.Value) _save.Execute(State.CurrentProject.Data.File);

                return true;
            }
            return true;
        }
    }
}
