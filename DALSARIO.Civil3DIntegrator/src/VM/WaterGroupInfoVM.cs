/*
 * Edits one water network group and takes its part list set from the pressure part list of the
 * selected network.
 */
using System.Collections.Generic;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class WaterGroupInfoVM : NetworkGroupInfoBaseVM<WaterRetNetworkGroupInfo>
    {
        public WaterGroupInfoVM(WaterRetNetworkGroupInfo entitySyncSetting, IEnumerable<string> dalsarioPipeTypeList, NetworkFinder networkFinder)
            : base(entitySyncSetting, dalsarioPipeTypeList, networkFinder)
        {
        }

        /// <summary>
        /// When no network is selected, the default Handle is passed to the lookup.
        /// </summary>
        public override EntityC3DInfo SelectedPartListSet => NetworkFinder.GetPressurePartList(SelectedNetwork?.Handle ?? default);
    }
}
