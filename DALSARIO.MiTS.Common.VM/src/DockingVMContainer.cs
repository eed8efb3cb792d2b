/*
 * Observable holder for the current DockingVM; MainWindowVM sets it when a project opens and
 * clears it otherwise.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;

namespace DALSARIO.MiTS.Common.VM
{
    public class DockingVMContainer:ObservableObject
    {
        public DockingVM ViewModel
        {
            get => Get<DockingVM>();
            set => Set(value);
        }
    }
}
