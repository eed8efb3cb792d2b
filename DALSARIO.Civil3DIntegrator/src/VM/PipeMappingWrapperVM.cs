/*
 * Pairs a collection of pipe mappings with a part list selection so that a view can bind to both.
 * The selected parts and pipe types are read straight through the selection object, and Delegator
 * attributes link those properties to PartListSelection. The sewage and drainage subclasses only
 * fix the mapping type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public abstract class PipeMappingWrapperVM<T> : ObservableObject where T : PipeMapping
    {
        /// <summary>
        /// The collection passed in is stored by reference, so edits made through it change the
        /// caller's collection.
        /// </summary>
        public ObservableCollection<T> PipeMappings { get; }
        public IPartListSelection PartListSelection { get; }

        protected PipeMappingWrapperVM(ObservableCollection<T> pipeMappings, IPartListSelection partListSelection)
        {
            PipeMappings = pipeMappings;
            PartListSelection = partListSelection;
            RaisePropertyChanged(nameof(PartListSelection));
        }

        /// <summary>
        /// Nothing is cached; every read goes to PartListSelection.
        /// </summary>
        [Delegator(nameof(PartListSelection), nameof(SelectedPartsList))]
        public List<EntityC3DInfo> SelectedPartsList => PartListSelection.SelectedPartsList;

        [Delegator(nameof(PartListSelection), nameof(PipeTypeList))]
        public IEnumerable<string> PipeTypeList => PartListSelection.PipeTypeList;
    }

    public class SewagePipeMappingWrapperVM : PipeMappingWrapperVM<PipeMapping>
    {
        public SewagePipeMappingWrapperVM(ObservableCollection<PipeMapping> pipeMappings, IPartListSelection partListSelection)
            : base(pipeMappings, partListSelection)
        {
        }
    }

    public class DrainagePipeMappingWrapperVM : PipeMappingWrapperVM<DrainPipeMapping>
    {
        public DrainagePipeMappingWrapperVM(ObservableCollection<DrainPipeMapping> pipeMappings, IPartListSelection partListSelection)
            : base(pipeMappings, partListSelection)
        {
        }
    }
}
