/*
 * Specializes the network group editor for sewage by supplying a factory that wraps mappings in
 * the sewage wrapper and a rule for creating mappings from CAD parts.
 */
using System.Collections.Generic;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class SewageNetworkGroupInfoVM : NetworkGroupInfoVM<PipeMapping>
    {
        public SewageNetworkGroupInfoVM(NetworkGroupInfo<PipeMapping> network, IEnumerable<string> dalsarioPipeTypeList,
            NetworkFinder networkFinder) : 
            base(network, dalsarioPipeTypeList, networkFinder, (mappings, selection) => new SewagePipeMappingWrapperVM(mappings, selection))
        {
        }

        protected override void PopulatePipeMappings()
        {
            // Each new mapping takes its C3D part family from the part and starts with an empty
            // DALSARIO pipe type.
            PopulateFromCAD(MappingWrapperVM.PipeMappings, SelectedPartsList,
                part => new PipeMapping()
                {
                    C3DPartFamily = part,
                    PipeType_DALSARIO = string.Empty
                });
        }
    }
}
