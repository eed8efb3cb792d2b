/*
 * Shows dialogs and progress views for view models, after being initialised with a root object.
 */
using DALSARIO.MiTS.Common.VM.WpfUtilities;

namespace DALSARIO.MiTS.Common.VM
{
    public interface IDialogService
    {
        void Init(object root);

        bool? ShowDialog(IDialogVM vm);

        void ShowProgress(Progress vm);
    }
}
