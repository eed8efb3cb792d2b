/*
 * Drives a ribbon toggle that shows or hides a result tab in the docking manager. The tab comes
 * from the output container and counts as shown only when it is one of the manager's documents and
 * is not hidden. Execute adds, reactivates or hides the tab accordingly. Availability changes are
 * forwarded so the button's enabled state follows the tab.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Tabs;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DALSARIO.MiTS.Common.VM.Menu.Output
{
    /// <summary>
    /// Fixes the tab type to IResultTab itself.
    /// </summary>
    public class ResultViewCommand : ResultViewCommand<IResultTab>
    {
        public ResultViewCommand(OutputVMContainer container, DockingVMContainer manager) : base(container, manager)
        { }
    }

    public abstract class ResultViewCommand<T> : ObservableCommand, IViewCommand where T : class, IResultTab
    {
        OutputVMContainer Container { get; }

        [Delegator(nameof(Container), nameof(Container.VM))]
        protected T VM => Container?.VM as T;
        public DockingVMContainer Manager { get; }
        public ResultViewCommand(OutputVMContainer container, DockingVMContainer manager)
        {
            Manager = manager;
            RaisePropertyChanged(nameof(Manager));
            Container = container;
            RaisePropertyChanged(nameof(Container));
        }

        [Delegator(nameof(VM), nameof(IResultTab.State))]
        [Delegator(nameof(Manager), nameof(DockingVMContainer.ViewModel), nameof(DockingVMContainer.ViewModel.Documents), "**items**")]
        public virtual bool IsSelected => VM != null
            && VM.State != WpfUtilities.Docking.DockState.Hidden
            && Manager.ViewModel != null
            && Manager.ViewModel.Documents.Contains(VM);

        [Delegator(nameof(VM), nameof(ITab.IsAvailable))]
        protected virtual bool IsAvailable => VM?.IsAvailable ?? false;
        public virtual bool IsEnabled => IsAvailable;

        [Delegator(nameof(IsAvailable))]
        public override object ToolTip => VM?.ToolTip;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(IsAvailable))
                RaiseCanExecuteChanged();
        }
        public override bool CanExecute(object parameter)
        {
            // Each query also raises IsEnabled, so a bound IsEnabled re-reads IsAvailable.
            RaisePropertyChanged(nameof(IsEnabled));
            return IsAvailable;
        }

        public override void Execute(object parameter)
        {
            // Example: a tab already among Documents but Hidden is not selected, so it is
            // activated rather than added a second time. A shown tab is hidden by setting its
            // state.
            if (!IsSelected)
            {
                if (!Manager.ViewModel.Documents.Contains(VM))
                    Manager.ViewModel.Documents.Add(VM);
                else
                    VM.Activate();
            }
            else
                VM.State = WpfUtilities.Docking.DockState.Hidden;
        }
    }
}
