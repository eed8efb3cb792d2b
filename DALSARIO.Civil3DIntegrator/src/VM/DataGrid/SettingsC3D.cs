/*
 * Grid view models that let the user pair each DALSARIO running network with a Civil 3D network,
 * for the drainage, sewage and water modules. UtilNetworkMappingDataGridVM copies the parent
 * parameter VM's network group list. It wraps each entry in a row VM built by the subclass's
 * VMCreator and writes the rows back through Save. Each row VM reads and writes its two networks
 * straight onto its data object. Its Edit command casts the grid back to its own module type and
 * tells the parent parameter VM which group to edit. The subclasses differ only in which project
 * supplies the network names and which finder query fills the Civil 3D dropdown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.VM.Controls.DataGrid;
using DALSARIO.Utilities;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.DraNet.Data;
using DALSARIO.SewNet.Data;
using DALSARIO.LoopWin.Data;
using DALSARIO.Networks.Data;
using DALSARIO.Library.Mvvm.Delegating;

namespace DALSARIO.Civil3DIntegrator.VM.DataGrid
{
    public class DrainNetworkMappingDataGridVM : UtilNetworkMappingDataGridVM<NetworkGroupInfo<DrainPipeMapping>,DrainNetworkMappingVM>
    {
        private readonly DALSARIO.DraNet.Data.Project _project;
        private readonly NetworkFinder _networkFinder;

        public DrainNetworkMappingDataGridVM(DALSARIO.DraNet.Data.Project project, DrainParameterVM utilityParameterVM, NetworkFinder networkFinder) : base(utilityParameterVM)
        {
            _project = project;
            _networkFinder = networkFinder;
        }

        protected override Func<NetworkGroupInfo<DrainPipeMapping>, DrainNetworkMappingVM> VMCreator
        {
            get
            {
                // The lambda uses only the passed info and no instance fields, so it still works
                // if the base constructor calls it before _project and _networkFinder are
                // assigned.
                return info => new DrainNetworkMappingVM(info);
            }
        }
        
        /// <summary>
        /// Supplies the "DALSARIONetworks" dropdown. Select is lazy, so the project's running
        /// networks are read again each time the list is enumerated.
        /// </summary>
        public override IEnumerable<string> DALSARIONetworks
        {
            get
            {
                return _project.Parameters.Input.RunningNetworks.Select(rn => rn.Name);
            }
        }

        public override IEnumerable<EntityC3DInfo> C3DNetworks
        {
            get
            {
                // The getter queries the drawing on every read, so the dropdown lists the pipe
                // networks present at that moment.
                return _networkFinder.FindAllPipeNetworks();
            }
        }
    }

    public class SewageNetworkMappingVM : UtilNetworkMappingVM<NetworkGroupInfo<PipeMapping>>
    {
        public SewageNetworkMappingVM()
        {
        }

        public SewageNetworkMappingVM(NetworkGroupInfo<PipeMapping> data) : base(data)
        {
        }

        [Description("Edit")]
        [PropertyOrder(2)]
        public override ButtonCommand Edit { get => new SewerEditCommand(Data); }

        private class SewerEditCommand : ButtonCommand
        {
            private readonly NetworkGroupInfo<PipeMapping> _data;

            public SewerEditCommand(NetworkGroupInfo<PipeMapping> data)
            {
                _data = data;
            }

            protected override void Execute(DataGridVM dataGridVM)
            {
                // These casts tie the command to one module: it only works when run by a
                // SewageNetworkMappingDataGridVM whose Parent is a SewerParameterVM, and any other
                // grid throws InvalidCastException.
                var dgVM = (SewageNetworkMappingDataGridVM)dataGridVM;
                SewerParameterVM parent = (SewerParameterVM)dgVM.Parent;
                // The parent receives the group object itself, not a copy, so edits made there
                // change the same entry this row shows.
                parent.SetSelectedItem(_data);
            }
        }
    }

    public class SewageNetworkMappingDataGridVM : UtilNetworkMappingDataGridVM<NetworkGroupInfo<PipeMapping>, SewageNetworkMappingVM>
    {
        private readonly DALSARIO.SewNet.Data.Project _project;
        private readonly NetworkFinder _networkFinder;

        public SewageNetworkMappingDataGridVM(DALSARIO.SewNet.Data.Project project, SewerParameterVM sewerParameterVM, NetworkFinder networkFinder) : base(sewerParameterVM)
        {
            _project = project;
            _networkFinder = networkFinder;
        }

        protected override Func<NetworkGroupInfo<PipeMapping>, SewageNetworkMappingVM> VMCreator
        {
            get
            {
                return info => new SewageNetworkMappingVM(info);
            }
        }

        public override IEnumerable<string> DALSARIONetworks
        {
            get
            {
                return _project.Parameters.Input.RunningNetworks.Select(rn => rn.Name);
            }
        }

        public override IEnumerable<EntityC3DInfo> C3DNetworks
        {
            get
            {
                return _networkFinder.FindAllPipeNetworks();
            }
        }
    }

    /// <summary>
    /// Base row VM whose Data is the mapping entry itself, so both dropdown properties edit that
    /// entry in place.
    /// </summary>
    public abstract class UtilNetworkMappingVM<M> : ViewModel<M> where M : class, INetworkGroupInfo, new()
    {
        [Description("Edit")]
        [PropertyOrder(2)]
        public abstract ButtonCommand Edit { get; }

        /// <summary>
        /// PropertyOrder sets the column order: C3D Network (0), DALSARIO Network (1), Edit (2).
        /// </summary>
        [Description("DALSARIO Network"), PropertyOrder(1)]
        [MiTS.Common.VM.WpfUtilities.Attributes.DropDownComboBox("DALSARIONetworks")]
        public string DALSARIONetwork
        {
            // Writes go through to Data at once, so an edit is visible on the shared entry before
            // Save runs.
            get => Data.DALSARIORunningNetwork;
            set => Data.DALSARIORunningNetwork = value;
        }

        /// <summary>
        /// The attribute names C3DNetworks, the grid property that supplies the choices, and
        /// EntityC3DInfo.Name as the text shown for each one.
        /// </summary>
        [Description("C3D Network"), PropertyOrder(0)]
        [MiTS.Common.VM.WpfUtilities.Attributes.DropDownComboBox("C3DNetworks", "", nameof(EntityC3DInfo.Name))]
        public EntityC3DInfo C3DNetwork
        {
            get=> Data.Civil3DNetwork;
            set => Data.Civil3DNetwork = value;
        }

        public override void CommitChanges()
        {
            
        }

        protected UtilNetworkMappingVM()
        {
        }

        protected UtilNetworkMappingVM(M data) : base(data)
        {
        }
    }

    /// <summary>
    /// Base grid for every module, which is also the ISave target that pushes the edited rows back
    /// to the parent parameter.
    /// </summary>
    public abstract class UtilNetworkMappingDataGridVM<M, VM> : DataGridVM<M, VM>, ISave 
        where M : class, INetworkGroupInfo, new() 
        where VM : ViewModel<M>
    {
        public UtilityParameterVM Parent { get; }

        private readonly IObservableCollectionMapping<VM> _mapping;

        /// <summary>
        /// A separate collection holding the same group objects as the parent. Adding or removing
        /// rows leaves the parent's list alone until Save, but field edits on an existing object
        /// are shared at once.
        /// </summary>
        private readonly ObservableCollection<INetworkGroupInfo> _localNetworkGroupData;

        public abstract IEnumerable<string> DALSARIONetworks { get; }

        public abstract IEnumerable<EntityC3DInfo> C3DNetworks { get; }

        private IEnumerable<INetworkGroupInfo> NetworkGroupInfos => Parent.UtilsParameter.NetworkGroupInfos;

        protected UtilNetworkMappingDataGridVM(UtilityParameterVM utilityParameterVM)
        {
            Parent = utilityParameterVM;
            _localNetworkGroupData = new ObservableCollection<INetworkGroupInfo>(NetworkGroupInfos);
            // Rows are built by casting each group to M, so a group of another concrete type
            // throws InvalidCastException. The reverse mapping takes a row's Data.
            _mapping = ObservableCollectionMapping.Create(
                ObservableCollectionWrapper.Wrap(_localNetworkGroupData),
                ng => VMCreator((M)ng),
                vm => vm.Data);

            ItemSource = _mapping.Collection;
            RaisePropertyChanged(nameof(ItemSource));
        }

        protected abstract override Func<M, VM> VMCreator { get; }

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Moving to another row clears whatever group an Edit command selected on the parent.
            if (args.PropertyName == "CurrentItem")
            {
                Parent.ClearSelectedItem();
            }
        }

        /// <summary>
        /// Rebuilds the parent's list in grid order. For each row the stored instance equal to the
        /// row's data is reused, otherwise the row's own object is taken. For example, rows [stored
        /// A, new B] pass [stored A, B] to ClearAndUpdate.
        /// </summary>
        public void Save()
        {
            List<INetworkGroupInfo> ll = new List<INetworkGroupInfo>();
            
            foreach (VM mappingVM in ItemSource)
            {
                mappingVM.CommitChanges();
                
                // SingleOrDefault throws InvalidOperationException if more than one stored entry
                // equals the row's data.
                INetworkGroupInfo networkGroup = NetworkGroupInfos.SingleOrDefault(t => Equals(t, mappingVM.Data));
                ll.Add(networkGroup ?? mappingVM.Data);
            }
            Parent.UtilsParameter.ClearAndUpdate(ll);
        }
    }

    public class WaterNetworkMappingVM : UtilNetworkMappingVM<WaterRetNetworkGroupInfo>
    {
        public WaterNetworkMappingVM()
        {
        }

        public WaterNetworkMappingVM(WaterRetNetworkGroupInfo data) : base(data)
        {
        }

        [Description("Edit")]
        [PropertyOrder(2)]
        public override ButtonCommand Edit { get => new WaterEditCommand(Data); }

        /// <summary>
        /// Same pattern as the sewer command, but it requires a WaterNetworkMappingDataGridVM whose
        /// Parent is a WaterParameterVM.
        /// </summary>
        private class WaterEditCommand : ButtonCommand
        {
            private readonly WaterRetNetworkGroupInfo _data;

            public WaterEditCommand(WaterRetNetworkGroupInfo data)
            {
                _data = data;
            }

            protected override void Execute(DataGridVM dataGridVM)
            {
                var dgVM = (WaterNetworkMappingDataGridVM)dataGridVM;
                WaterParameterVM parent = (WaterParameterVM)dgVM.Parent;
                parent.SetSelectedItem(_data);
            }
        }
    }

    public class WaterNetworkMappingDataGridVM : UtilNetworkMappingDataGridVM<WaterRetNetworkGroupInfo, WaterNetworkMappingVM>
    {
        private readonly DALSARIO.LoopWin.Data.Project _project;
        private readonly NetworkFinder _networkFinder;

        public WaterNetworkMappingDataGridVM(DALSARIO.LoopWin.Data.Project project, WaterParameterVM waterParameterVM, NetworkFinder networkFinder) : base(waterParameterVM)
        {
            _project = project;
            _networkFinder = networkFinder;
        }

        public override IEnumerable<string> DALSARIONetworks
        {
            get
            {
                return _project.Parameters.Input.RunningNetworks.Select(rn => rn.Name);
            }
        }

        public override IEnumerable<EntityC3DInfo> C3DNetworks
        {
            get
            {
                // Water lists pressure pipe networks, while drain and sewage list gravity pipe
                // networks.
                return _networkFinder.FindAllPressurePipeNetworks();
            }
        }


        protected override Func<WaterRetNetworkGroupInfo, WaterNetworkMappingVM> VMCreator
        {
            get
            {
                return info => new WaterNetworkMappingVM(info);
            }
        }
    }
}
