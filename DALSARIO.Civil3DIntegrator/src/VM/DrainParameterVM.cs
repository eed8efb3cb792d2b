/*
 * Drain-specific parameter page. It takes pipe type names from the project's categories and builds
 * a DrainNetworkMappingDataGridVM over the project. It also fills the abstract hooks of
 * UtilityParameterVM with lookups and creations that go either to the Civil 3D drawing through
 * NetworkFinder or to the project's running networks. Selecting a row wraps its NetworkGroupInfo
 * in a fresh DrainNetworkGroupInfoVM.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using DALSARIO.Civil3DIntegrator.VM.DataGrid;
using DALSARIO.DraNet.Data;
using DALSARIO.MiTS.Common.VM.Controls.DataGrid;
using DALSARIO.Networks.Data;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class DrainParameterVM : UtilityParameterVM
    {
        private readonly NetworkFinder                              _networkFinder;
        private readonly Project                                    _project;
        private readonly IEnumerable<string>                        _dalsarioPipeTypeList;

        public DrainParameterVM(Project project, DrainParameter drainParameter, 
            NetworkFinder networkFinder, IMessageBoxService messageBoxService, 
            IDialogService dialogService) : base(drainParameter, messageBoxService, dialogService)
        {
            _project = project;
            // Select is deferred, so every enumeration of this list re-reads the categories and
            // sees names added after construction.
            _dalsarioPipeTypeList = project.Parameters.Categories.Categories.Select(type => type.Name);
            _networkFinder = networkFinder;
            MappingDataGrid = new DrainNetworkMappingDataGridVM(_project, this, networkFinder);
            RaisePropertyChanged(nameof(MappingDataGrid));
        }

        public void SetSelectedItem(NetworkGroupInfo<DrainPipeMapping> data)
        {
            // A new wrapper is built on every call, so state held only by the previous
            // SelectedItem view model does not carry over.
            SelectedItem = new DrainNetworkGroupInfoVM(data, _dalsarioPipeTypeList, _networkFinder);
        }

        public DrainNetworkGroupInfoVM SelectedItem { get => Get<DrainNetworkGroupInfoVM>();
            private set => Set(value); }

        public override void ClearSelectedItem()
        {
            SelectedItem = null;
        }

        #region ISave
        public override void Save()
        {
            ((DrainNetworkMappingDataGridVM) MappingDataGrid).Save();
            base.Save();
        }
        #endregion
        public override DataGridVM MappingDataGrid { get; }
        protected override List<EntityC3DInfo> GetPartListSet()
        {
            return _networkFinder.GetPartListSet();
        }

        /// <summary>
        /// Both name sets are rebuilt on each read, one from the drawing and one from the project.
        /// ToHashSet merges duplicate names.
        /// </summary>
        protected override HashSet<string> ExistingC3DNetworkNames => _networkFinder.FindAllPipeNetworks().Select(ppn => ppn.Name).ToHashSet();
        protected override HashSet<string> ExistingDALSARIORunningNetworkNames => _project.Parameters.Input.RunningNetworks.Select(rn => rn.Name).ToHashSet();
        protected override void AddToDALSARIORunningNetwork(string name)
        {
            _project.Parameters.Input.RunningNetworks.Add(new RunningNetwork(name));
        }

        protected override EntityC3DInfo AddToC3DNetwork(string name, Autodesk.AutoCAD.DatabaseServices.Handle partListHandle)
        {
            // Creates the network in the drawing with the chosen parts list and returns it as an
            // EntityC3DInfo.
            return _networkFinder.CreateNetwork(name, partListHandle).ToEntityInfo();
        }
    }
}
