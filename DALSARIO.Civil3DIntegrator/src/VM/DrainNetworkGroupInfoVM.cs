/*
 * Drain-network variant of NetworkGroupInfoVM. It plugs a DrainagePipeMappingWrapperVM factory
 * into the base class and defines how the mapping list is brought in line with the parts of the
 * selected network.
 */
using System.Collections.Generic;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.DraNet.Data.DrainTypes;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class DrainNetworkGroupInfoVM: NetworkGroupInfoVM<DrainPipeMapping>
    {
        public DrainNetworkGroupInfoVM(NetworkGroupInfo<DrainPipeMapping> network, IEnumerable<string> dalsarioPipeTypeList, NetworkFinder networkFinder) : 
            base(network, dalsarioPipeTypeList, networkFinder, (mappings, selection) => new DrainagePipeMappingWrapperVM(mappings, selection))
        {
        }

        protected override void  PopulatePipeMappings()
        {
            var pipeMappings = MappingWrapperVM.PipeMappings;
            // Parts that have no mapping yet get an empty DALSARIO pipe type and the PipeCulvert
            // shape until the user picks others.
            PopulateFromCAD(pipeMappings, SelectedPartsList, part => new DrainPipeMapping { C3DPartFamily = part, PipeType_DALSARIO = string.Empty, DrainShape = DrainTypes.ID.PipeCulvert});
        }
    }
}
