/*
 * Shared base for the utility network settings sections. It stages the sync Mode copied from the
 * wrapped parameter until Save writes it back, and it offers two commands that create networks:
 * one in the C3D drawing and one in the DALSARIO project's running networks. Each command opens a
 * naming dialog, checks the result and calls an abstract hook, so subclasses decide which network
 * kind, part lists and name sets are used.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Controls.DataGrid;
using DALSARIO.Networks.Data;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public abstract class UtilityParameterVM : ObservableObject, ISave
    {
        private readonly IMessageBoxService _messageBoxService;
        private readonly IDialogService _dialogService;

        protected UtilityParameterVM(IUtilityParameter utilsParameter, IMessageBoxService messageBoxService, IDialogService dialogService)
        {
            UtilsParameter = utilsParameter;
            RaisePropertyChanged(nameof(UtilsParameter));
            // Copied once here; later changes stay in the view-model until Save.
            Mode = UtilsParameter.Mode;
            _messageBoxService = messageBoxService;
            _dialogService = dialogService;
        }

        public ICommand AddC3DNetwork => new SimpleCommand(AddC3DMethod);
        /// <summary>
        /// Set only by AddC3DMethod, to the info of the most recently created network, and unset
        /// until then.
        /// </summary>
        public EntityC3DInfo C3DEntityInfo { get; private set; }

        private void AddC3DMethod()
        {
            // Both values come from the subclass; the existing names let the dialog compare the
            // chosen name with networks already in the drawing.
            CreateC3DNewNetworkVM vm = new(GetPartListSet(), ExistingC3DNetworkNames);
            // Any dialog result other than true, including null, stops here with nothing created.
            if (_dialogService.ShowDialog(vm) is not true) return;

            if (string.IsNullOrEmpty(vm.NetworkName))
            {
                _messageBoxService.Show("Network name not set;  please ensure that the Network name is not " +
                                        $"duplicated or empty; Network not created", "", 
                    MessageBoxButton.OK);
                return;
            }
            
            // Creates the network in the drawing straight away, not on Save, using the handle of
            // the part list picked in the dialog.
            C3DEntityInfo = AddToC3DNetwork(vm.NetworkName, vm.SelectedPartList.Handle);
        }

        public ICommand AddDALSARIOGroup => new SimpleCommand(AddDALSARIOMethod);

        private void AddDALSARIOMethod()
        {
            CreateGroupVM vm = new("Create New Network", ExistingDALSARIORunningNetworkNames);
            if (_dialogService.ShowDialog(vm) is not true) return;

            if (string.IsNullOrEmpty(vm.Name))
            {
                _messageBoxService.Show("Network name not set;  please ensure that the Network name is not " +
                                        $"duplicated or empty; Network not created", "", 
                    MessageBoxButton.OK);
                return;
            }
            // Follows the same flow as above, but the name is checked against the project's
            // running networks and added there immediately.
            AddToDALSARIORunningNetwork(vm.Name);
        }

        [Delegator(nameof(Mode))]
        public bool IsCivilSync => Mode == SyncMode.Civil;

        public SyncMode Mode
        {
            get => Get<SyncMode>();
            set => Set(value);
        }

        public IUtilityParameter UtilsParameter { get; }

        public virtual void Save()
        {
            this.UtilsParameter.Mode = Mode;
        }

        public abstract void ClearSelectedItem();

        public abstract DataGridVM MappingDataGrid { get; }
        protected abstract List<EntityC3DInfo> GetPartListSet();
        protected abstract HashSet<string> ExistingC3DNetworkNames { get; }
        protected abstract HashSet<string> ExistingDALSARIORunningNetworkNames { get; }
        protected abstract void AddToDALSARIORunningNetwork(string name);
        protected abstract EntityC3DInfo AddToC3DNetwork(string name, Handle partListHandle);
    }
}
