/*
 * Shared base for view models of one network group setting. It holds the group record, the
 * DALSARIO pipe type names and the NetworkFinder. It exposes the record's name parts, its
 * material-coefficient flag and its Civil 3D network for binding. Subclasses supply the selected
 * parts list set.
 */
using System.Collections.Generic;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public abstract class NetworkGroupInfoBaseVM<T> : ObservableObject where T : class, INetworkGroupInfo
    {
        /// <summary>
        /// The Delegator attributes tie Name to the two EntitySyncSetting properties it is built
        /// from. For running network A and Civil 3D network B it reads "A,B". Civil3DNetwork must
        /// not be null when Name is read.
        /// </summary>
        [ObservableObject.Delegator(nameof(EntitySyncSetting), nameof(INetworkGroupInfo.DALSARIORunningNetwork))]
        [ObservableObject.Delegator(nameof(EntitySyncSetting), nameof(INetworkGroupInfo.Civil3DNetwork))] 
        public string Name => EntitySyncSetting.DALSARIORunningNetwork + "," + EntitySyncSetting.Civil3DNetwork.Name;

        protected readonly NetworkFinder NetworkFinder;

        public abstract EntityC3DInfo SelectedPartListSet { get; }

        protected NetworkGroupInfoBaseVM(T entitySyncSetting, IEnumerable<string> dalsarioPipeTypeList, 
            NetworkFinder networkFinder)
        {
            NetworkFinder = networkFinder;
            PipeTypeList = dalsarioPipeTypeList;
            EntitySyncSetting = entitySyncSetting;
            RaisePropertyChanged(nameof(EntitySyncSetting));
        }

        public IEnumerable<string>                         PipeTypeList             { get; }

        public bool SyncMaterialCoefficient
        {
            get => EntitySyncSetting.SyncMaterialCoefficient;
            set { EntitySyncSetting.SyncMaterialCoefficient = value; RaisePropertyChanged(nameof(SyncMaterialCoefficient)); }
        }

        public EntityC3DInfo                               SelectedNetwork          => EntitySyncSetting.Civil3DNetwork;
        public T                                           EntitySyncSetting        { get; }
    }
}
