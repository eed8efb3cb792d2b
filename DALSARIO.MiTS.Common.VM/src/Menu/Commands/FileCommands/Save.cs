/*
 * A Ctrl+S command that reuses SaveAs with the current project's file path and shares its enabled
 * state.
 */
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    public class Save : ObservableCommand
    {
        private readonly SaveAs _saveAs;
        private readonly ProjectState _state;

        public Save(SaveAs saveAs, ProjectState state)
        {
            _saveAs = saveAs;
            _state = state;
            // Relays SaveAs's CanExecuteChanged so that this command's enabled state follows it.
            saveAs.CanExecuteChanged += (o, e) => RaiseCanExecuteChanged();
        }

        public override object ToolTip => "CTRL+S";

        public override bool CanExecute(object parameter)
        {
            return _saveAs.CanExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            // Passing the existing file path makes SaveAs write back to the project's current
            // location.
            _saveAs.Execute(_state.CurrentProject.Data.File);
        }
    }
}
