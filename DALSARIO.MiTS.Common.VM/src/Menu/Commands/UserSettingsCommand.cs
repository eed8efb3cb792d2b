/*
 * Opens the program settings dialog over the current user settings. It calls SaveUserSettings only
 * when the dialog returns true.
 */
using System;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Parameters;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class UserSettingsCommand : CommandBase
    {
        private readonly IDialogService _dialogService;
        private readonly IUserSettingsContentVMFactory _contentCtr;
        private readonly Func<ParametersContentVM, ParametersDialogVM> _constructor;
        private readonly UserSettingsManager _settingsManager;


        public UserSettingsCommand(IUserSettingsContentVMFactory content, Func<ParametersContentVM, ParametersDialogVM> dialog, IDialogService svc, UserSettingsManager settingsManager)
        {
            _dialogService = svc;
            _contentCtr = content;
            _constructor = dialog;
            _settingsManager = settingsManager;
        }

        public override bool CanExecuteCommand()
        {
            return true;
        }


        public override void ExecuteCommand()
        {
            var content = _contentCtr.Create(_settingsManager.Settings);
            // Uses the same dialog constructor as the parameters command; only the content factory
            // and the title differ.
            var dlg = _constructor.Invoke(content);
            dlg.Title = "Program Settings";
            bool? dlgRes = _dialogService.ShowDialog(dlg);
            // Null and false both count as cancel, so SaveUserSettings is not called.
            if (dlgRes != null && (bool)dlgRes)
                _settingsManager.SaveUserSettings();
        }
    }
}
