/*
 * Command that is always executable and opens its given dialog through the given dialog service.
 * The dialog result is discarded.
 */
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Controls;

namespace DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors
{
    public class ModalEdited
        : CommandBase
    {
        private readonly IDialogVM _vm;
        private readonly IDialogService _svc;

        public ModalEdited(IDialogVM vm, IDialogService svc)
        {
            _vm = vm;
            _svc = svc;
        }

        public override bool CanExecuteCommand()
        {
            return true;
        }

        public override void ExecuteCommand()
        {
            _svc.ShowDialog(_vm);
        }
    }
}
