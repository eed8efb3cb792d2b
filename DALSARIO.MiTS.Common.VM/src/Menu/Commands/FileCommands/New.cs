/*
 * A command that starts a new project. It first runs the Close command when Close can execute,
 * then creates a project and shows a Save As dialog for it. On confirmation it makes the new
 * project current and saves it to the chosen file.
 */
using System;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Dialogs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    public class New : CommandBase<object>
    {
        private readonly ProjectState _state;
        private readonly Close _close;
        private readonly SaveAs _save;
        private readonly IProjectFactory _projectCreator;
        private readonly IDialogService _dialogSvc;
        private readonly Func<IProject, SaveAsDialogVM> _dialog;

        public New(ProjectState state,
                   Close close,
                   SaveAs save,
                   IProjectFactory projectCreator,
                   IDialogService dialogSvc,
                   Func<IProject, SaveAsDialogVM> dialog)
        {
            _state = state;
            _close = close;
            _save = save;
            _projectCreator = projectCreator;
            _dialogSvc = dialogSvc;
            _dialog = dialog;
        }
        
        public override object ToolTip => "CTRL+N";

        public override bool CanExecuteCommand(object param)
        {
            return true;
        }

        public override void ExecuteCommand(object param)
        {
            if (_close.CanExecute(param))
            {
                _close.Execute(param);
                // A project that is still open after Close ran means the user cancelled, so no new
                // project is created.
                if (_state.IsProjectOpen) return;
            }

            var newProj = _projectCreator.Create();
            // Only an explicit true result goes on; false or null drops the new project without
            // saving.
            if (_dialogSvc.ShowDialog(_dialog(newProj.Data)) == true)
            {
                _state.CurrentProject = newProj;
                // CurrentProject is set before saving, so the save acts on the new project as the
                // current one.
                _save.Execute(newProj.Data.File);
            }
        }
    }
}
