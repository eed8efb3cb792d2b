/*
 * Fills in the sewer side of the shared utility settings base. It builds the sewage mapping grid,
 * supplies the pipe network lookups and the creation calls that the base commands use, and holds
 * the group currently opened for editing. Save writes the grid first and then the base Mode. When
 * a new running network is added, the project's list is changed directly.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using DALSARIO.Civil3DIntegrator.VM.DataGrid;
using DALSARIO.MiTS.Common.VM.Controls.DataGrid;
using DALSARIO.Networks.Data;
using DALSARIO.SewNet.Data;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class SewerParameterVM : UtilityParameterVM
    {
        private readonly Project _project;
        private readonly NetworkFinder _networkFinder;
        private readonly IEnumerable<string> _dalsarioPipeTypeList;

        public SewerParameterVM(Project project, SewerParameter sewerParameter, NetworkFinder networkFinder,
            IMessageBoxService messageBoxService, IDialogService dialogService) : base(sewerParameter, messageBoxService, dialogService)
        {
            // Select is deferred, so the type names are read from the project each time the
            // sequence is enumerated.
            _dalsarioPipeTypeList = project.Parameters.PipeTypes.Types.Select(type => type.Type);
            _project = project;
            _networkFinder = networkFinder;
            MappingDataGrid = new SewageNetworkMappingDataGridVM(_project, this, networkFinder);
            RaisePropertyChanged(nameof(MappingDataGrid));
        }

        public SewageNetworkGroupInfoVM? SelectedItem
        {
            get => Get<SewageNetworkGroupInfoVM?>();
            private set => Set(value);
        }

        public void SetSelectedItem(NetworkGroupInfo<PipeMapping> data)
        {
            // Each call builds a new group view-model, so selecting another row replaces the
            // previous one.
            SelectedItem = new(data, _dalsarioPipeTypeList, _networkFinder);
        }

        /// <summary>
        /// The grid is saved before the base class writes Mode.
        /// </summary>
        public override void Save()
        {
            ((SewageNetworkMappingDataGridVM) MappingDataGrid).Save();
            base.Save();
        }

        public override void ClearSelectedItem()
        {
            SelectedItem = null;
        }

        public override DataGridVM MappingDataGrid { get; }

        protected override List<EntityC3DInfo> GetPartListSet() => _networkFinder.GetPartListSet();

        /// <summary>
        /// Recomputed on each read by scanning every pipe network in the drawing; duplicate names
        /// collapse into one entry of the set.
        /// </summary>
        protected override HashSet<string> ExistingC3DNetworkNames =>
            _networkFinder.FindAllPipeNetworks().Select(ppn => ppn.Name).ToHashSet();

        protected override HashSet<string> ExistingDALSARIORunningNetworkNames =>
            _project.Parameters.Input.RunningNetworks.Select(rn => rn.Name).ToHashSet();

        protected override void AddToDALSARIORunningNetwork(string name)
        {
            // Changes the project's list at once rather than on Save.
            _project.Parameters.Input.RunningNetworks.Add(new RunningNetwork(name));
        }

        protected override EntityC3DInfo AddToC3DNetwork(string name, Handle partListHandle) =>
            _networkFinder.CreateNetwork(name, partListHandle).ToEntityInfo();
    }
}
