/*
 * Adds parts-list and structure defaults to the group view model and keeps a pipe mapping list in
 * step with the drawing. The constructor builds the mapping wrapper from a factory over the
 * record's PipeMaterialMapping and raises its name, which OnMyPropertyChanged turns into a
 * PopulatePipeMappings call. A change of StructurePartFamilyList cascades in the same way: a
 * family is chosen, the size list is refreshed, and a size is chosen. Lists are queried from
 * NetworkFinder on every read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public abstract class NetworkGroupInfoVM<T> : NetworkGroupInfoBaseVM<NetworkGroupInfo<T>>, IPartListSelection where T : PipeMapping
    {
        protected NetworkGroupInfoVM(NetworkGroupInfo<T> network, 
            IEnumerable<string> dalsarioPipeTypeList, NetworkFinder networkFinder,
            System.Func<ObservableCollection<T>, IPartListSelection, PipeMappingWrapperVM<T>> constructorFunc) 
            : base(network, dalsarioPipeTypeList, networkFinder)
        {
            MappingWrapperVM = constructorFunc(EntitySyncSetting.PipeMaterialMapping, this);
            RaisePropertyChanged(nameof(MappingWrapperVM));
        }

        protected abstract void PopulatePipeMappings();

        public PipeMappingWrapperVM<T> MappingWrapperVM { get; }

        /// <summary>
        /// Reconciles pipeMappings in place with the parts found in the drawing, so existing
        /// entries keep their edits. With parts {A,B} mapped and {B,C} found, A is removed, B is
        /// kept, and C is added as built by partConstructor. Parts are matched with ==. A null list
        /// leaves the collection alone, an empty list clears it, and a part listed twice gets only
        /// one mapping.
        /// </summary>
        protected static void PopulateFromCAD<T0>(ObservableCollection<T0> pipeMappings, List<EntityC3DInfo> partInfoFromC3D, System.Func<EntityC3DInfo, T0> partConstructor) where T0 : PipeMapping
        {
            if (partInfoFromC3D == null)
            {
                return;
            }
            // Removals are gathered into a list first, because removing items while enumerating
            // the collection would throw.
            List<T0> pmr = pipeMappings.Where(drainPipeMapping => !partInfoFromC3D.Exists(pi => pi == drainPipeMapping.C3DPartFamily)).ToList();
            foreach (T0 descarded in pmr)
            {
                pipeMappings.Remove(descarded);
            }
            foreach (EntityC3DInfo part in partInfoFromC3D)
            {
                if (pipeMappings.All(pipe => pipe.C3DPartFamily != part))
                {
                    pipeMappings.Add(partConstructor(part));
                }
            }
        }

        public override EntityC3DInfo SelectedPartListSet => NetworkFinder.GetPartList(SelectedNetwork?.Handle??default);
        public List<EntityC3DInfo>       SelectedPartsList            => NetworkFinder.GetPartsList(SelectedNetwork?.Handle??default);

        public EntityC3DInfo StructurePartFamily
        {
            get => EntitySyncSetting.StructurePartFamilyDefault;
            set { EntitySyncSetting.StructurePartFamilyDefault = value; RaisePropertyChanged(nameof(StructurePartFamily));}
        }

        public List<EntityC3DInfo>  StructurePartFamilyList => NetworkFinder.GetStructurePartFamilies(SelectedNetwork?.Handle ?? default);

        public EntityC3DInfo StructurePartSize
        {
            get => EntitySyncSetting.StructurePartSizeDefault;
            set { EntitySyncSetting.StructurePartSizeDefault = value; RaisePropertyChanged(nameof(StructurePartSize));}
        }

        public List<EntityC3DInfo>  StructurePartSizeList => NetworkFinder.GetStructurePartList(StructurePartFamily?.Handle ?? default);

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(StructurePartFamilyList))
            {
                // An empty list falls back to EntityC3DInfo.Default rather than null, both here
                // for the family and below for the size.
                StructurePartFamily = StructurePartFamilyList.FirstOrDefault() ?? EntityC3DInfo.Default;
            }
            if (args.PropertyName == nameof(StructurePartFamily))
            {
                RaisePropertyChanged(nameof(StructurePartSizeList));
            }
            if (args.PropertyName == nameof(StructurePartSizeList))
            {
                StructurePartSize = StructurePartSizeList.FirstOrDefault() ?? EntityC3DInfo.Default;
            }

            if (args.PropertyName == nameof(MappingWrapperVM))
            {
                PopulatePipeMappings();
            }        }
    }
}
