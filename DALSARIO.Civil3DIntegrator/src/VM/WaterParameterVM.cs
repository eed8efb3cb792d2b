/*
 * Water counterpart of the sewer settings section. It builds the water mapping grid and supplies
 * pressure network lookups, pressure part lists and pressure network creation to the base
 * commands. Save writes the grid and then the base Mode, and SetSelectedItem wraps a water group
 * in a new WaterGroupInfoVM for editing.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using DALSARIO.Civil3DIntegrator.VM.DataGrid;
using DALSARIO.LoopWin.Data;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Controls.DataGrid;
using DALSARIO.Networks.Data;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class WaterParameterVM : UtilityParameterVM
    {
        private readonly NetworkFinder _networkFinder;
        private readonly Project _project;
        private readonly IEnumerable<string> _dalsarioPipeTypeList;
        public WaterParameterVM(Project project, WaterParameter waterParameter, NetworkFinder networkFinder,
            IMessageBoxService messageBoxService, IDialogService dialogService) : base(waterParameter, messageBoxService, dialogService)
        {
            _project = project;
            // Pipe types are taken straight from PipeTypes here; Select is deferred, so the names
            // are read again whenever the list is enumerated.
            _dalsarioPipeTypeList = project.Parameters.PipeTypes.Select(type => type.Type);
            _networkFinder = networkFinder;
            MappingDataGrid = new WaterNetworkMappingDataGridVM(_project, this, networkFinder);
            RaisePropertyChanged(nameof(MappingDataGrid));
        }

        public override void Save()
        {
            ((WaterNetworkMappingDataGridVM) MappingDataGrid).Save();
            base.Save();
        }

        public void SetSelectedItem(WaterRetNetworkGroupInfo data)
        {
            // Builds a new wrapper on each call, replacing the previous selection.
            SelectedItem = new(data, _dalsarioPipeTypeList, _networkFinder);
        }

        public WaterGroupInfoVM? SelectedItem
        {
            get => Get<WaterGroupInfoVM?>();
            private set => Set(value);
        }

        public override void ClearSelectedItem()
        {
            SelectedItem = null;
        }

        public override DataGridVM MappingDataGrid { get; }

        protected override List<EntityC3DInfo> GetPartListSet() => _networkFinder.GetPressurePartListSet();

        /// <summary>
        /// Built anew on each read from all pressure networks in the drawing.
        /// </summary>
        protected override HashSet<string> ExistingC3DNetworkNames =>
            _networkFinder.FindAllPressurePipeNetworks().Select(ppn => ppn.Name).ToHashSet();

        protected override HashSet<string> ExistingDALSARIORunningNetworkNames =>
            _project.Parameters.Input.RunningNetworks.Select(rn => rn.Name).ToHashSet();

        protected override void AddToDALSARIORunningNetwork(string name)
        {
            // Adds a RunningPipe with the Prefix display option to the project's list at once, not
            // on Save.
            _project.Parameters.Input.RunningNetworks.Add(new RunningPipe(name,
                RunningPipe.DisplayOption.Prefix));
        }

        protected override EntityC3DInfo AddToC3DNetwork(string name, Handle partListHandle) =>
            _networkFinder.CreatePressureNetwork(name, partListHandle).ToEntityInfo();
    }
}
