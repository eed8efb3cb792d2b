/*
 * Menu commands that show or hide a docked view model of type T in the docking container. A
 * command finds its view model as the first document of type T. Executing it adds a new document
 * when none exists, activates a hidden one, or hides a visible one. The factory builds commands
 * without a constructor, so those commands can only toggle documents that already exist.
 */
using System;
using System.ComponentModel;
using DALSARIO.Library.Mvvm.Commands;
using static DALSARIO.Library.Mvvm.ObservableObject;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class ViewCommandFactory
    {
        private readonly DockingVMContainer _container;

        public ViewCommandFactory(DockingVMContainer container)
        {
            _container = container;
        }

        public ViewCommand<T> Create<T>() where T : class, IDockElement 
        {
            return new ViewCommand<T>( _container);
        }
    }

    public class ViewCommand<T> : ObservableCommand, IViewCommand where T : class, IDockElement
    {
        private readonly Func<T> _constructor;

        private DockingVMContainer Container { get;  }

        public ViewCommand(DockingVMContainer container, Func<T> constructor) : this(container)
        {
            _constructor = constructor;
        }

        public ViewCommand( DockingVMContainer container)
        {
            Container = container;
            RaisePropertyChanged(nameof(Container));
        }





        public bool IsEnabled => true;

        [Delegator(nameof(Container), nameof(Container.ViewModel))]
        public DockingVM Manager => Container?.ViewModel;

        /// <summary>
        /// If several documents of type T are present, only the first one is used.
        /// </summary>
        [Delegator(nameof(Manager), nameof(Manager.Documents))]
        public T ViewModel => Manager?.Documents.OfType<T>().FirstOrDefault();

        [Delegator(nameof(ViewModel), nameof(ViewModel.State))]
        public bool IsSelected => ViewModel != null && ViewModel.State != DockState.Hidden;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(Manager) || args.PropertyName == nameof(ViewModel))
                RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Enabled once the docking view model exists and there is either a document to toggle or a
        /// constructor to create one. A command made by the factory stays disabled until a T
        /// document has been added.
        /// </summary>
        public override bool CanExecute(object o)
        {
            return Manager != null && (ViewModel != null || _constructor != null);
        }

        /// <summary>
        /// For example, with no T document a new one is added; a hidden one is activated; one in
        /// any other state is hidden.
        /// </summary>
        public override void Execute(object o)
        {
            if (ViewModel == null)
                Manager.Documents.Add(_constructor());
            else 
            if (ViewModel.State == DockState.Hidden)
            {
                ViewModel.Activate();
            }
            else
            {
                ViewModel.State = DockState.Hidden;
            }
                

        }
    }
}
