/*
 * Each run passes a new AboutDialogVM, built from the current project state, to the dialog
 * service, so the dialog shows the state at that moment.
 */
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Dialogs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class AboutCommand : SimpleCommand
    {
        public AboutCommand(ProjectState prjState, IDialogService dialogSvc)
            : base(() => dialogSvc.ShowDialog(new AboutDialogVM(prjState)))
        {
        }
    }
}
