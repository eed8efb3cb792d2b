/*
 * Opens the parameters dialog. With a project open, it edits that project's data; otherwise it
 * edits the default parameters held in the user settings. Only in the second case is a confirmed
 * dialog followed by saving the user settings; project edits are not saved here.
 */
using System;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Parameters;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class ParametersCommand : CommandBase
    {
        private readonly IDialogService _dialogService;
        private readonly IParametersContentVMFactory _contentCtr;
        private readonly Func<ParametersContentVM, ParametersDialogVM> _constructor;
        private readonly UserSettingsManager _settingsManager;
        private readonly ProjectState _state;


        public ParametersCommand(ProjectState state, IParametersContentVMFactory content, Func<ParametersContentVM, ParametersDialogVM> dialog, IDialogService svc, UserSettingsManager settingsManager)
        {
            _state = state;
            _dialogService = svc;
            _contentCtr = content;
            _constructor = dialog;
            _settingsManager = settingsManager;
        }

        public override bool CanExecuteCommand()
        {
            return true;
        }

        public override object ToolTip => "Shortcut: 'OP'";

        public override void ExecuteCommand()
        {
            var content = _state.IsProjectOpen ? _contentCtr.Create(_state.CurrentProject.Data) : _contentCtr.Create(_settingsManager.Settings)  ;
            var dlg = _constructor.Invoke(content);
            dlg.Title = _state.IsProjectOpen ? "Parameters" : "Default parameters";
            bool? dlgRes = _dialogService.ShowDialog(dlg);
            // A null or false result counts as cancel. The open-project check runs again after the
            // dialog closes, so default parameters are saved only if no project is open at that
            // point.
            if (!_state.IsProjectOpen && dlgRes != null && (bool)dlgRes)
                _settingsManager.SaveUserSettings();
        }
    }
}
