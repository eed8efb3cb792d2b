/*
 * Provides ribbon commands that act on the navigation provider of the active document in a docking
 * container, with Pan as the concrete case. NavigationalCommand resolves the active document
 * through the container each time it is read. The command is usable only when that document
 * implements INavigatable and has a provider. PanButton shows as selected while that provider
 * reports panning.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public class PanButton : Button
    {
        public PanButton(DockingVMContainer container) : base(new PanCommand(container))
        {
            ButtonSize = ButtonBase.Size.Small;
            Label = "Pan";
            IconKey = "pan";
        }

        [Delegator(nameof(Command), nameof(PanCommand.IsPanning))]
        public override bool IsSelected => ((PanCommand)Command).IsPanning;
    }
    public class PanCommand : NavigationalCommand
    {
        /// <summary>
        /// The action calls Pan on the active document's navigation provider and passes a shortcut
        /// hint as the tooltip.
        /// </summary>
        public PanCommand(DockingVMContainer container) : base(container, t => t.NavigationProvider.Pan(), "Shortcut: 'P'")
        { }
    }
    //Keep this here.
    public class NavigationalCommand : ObservableCommand
    {
        readonly System.Action<INavigatable> navigationAction;
        DockingVMContainer Container { get; }
        public override object ToolTip { get; }

        public NavigationalCommand(DockingVMContainer container, System.Action<INavigatable> navigationAction, object toolTip)
        {
            this.navigationAction = navigationAction;
            Container = container;
            // This is raised after Container is set, so values declared to read through it, such
            // as Navigatable and IsAvailable, are re-evaluated.
            RaisePropertyChanged(nameof(Container));
            ToolTip = toolTip;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // A change in IsAvailable is forwarded as CanExecuteChanged, so bound buttons re-query
            // CanExecute and enable or disable themselves.
            if (args.PropertyName == nameof(IsAvailable))
                RaiseCanExecuteChanged();
        }

        [Delegator(nameof(Navigatable), nameof(INavigatable.NavigationProvider), nameof(INavigationProvider.IsPanning))]
        public bool IsPanning => Navigatable?.NavigationProvider?.IsPanning ?? false;

        [Delegator(nameof(Container), nameof(DockingVMContainer.ViewModel), nameof(DockingVMContainer.ViewModel.ActiveDocument))]
        INavigatable Navigatable => Container == null || Container.ViewModel == null ? null : Container.ViewModel.ActiveDocument as INavigatable;
        [Delegator(nameof(Navigatable), nameof(INavigatable.NavigationProvider))]
        bool IsAvailable => Navigatable != null && Navigatable.NavigationProvider != null;

        public override bool CanExecute(object parameter)
        {
            return IsAvailable;
        }

        public override void Execute(object parameter)
        {
            navigationAction(Navigatable);
        }
    }
}
