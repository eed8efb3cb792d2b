using DALSARIO.Communication.DongleStates;
using DALSARIO.Communication.Enums;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Communication.OpenCriteria
{
    /// <summary>
    /// Accepts a key that is not barred and unlocks at least one of the given apps.
    /// </summary>
    public class AppEnumCriteria : IBaseCriteria
    {
        public AppEnumCriteria(params AppEnum[] appEnum)
        {
            AppEnum = appEnum.ToList();
        }

        public List<AppEnum> AppEnum { get; }

        public IDongleState CheckDongleStatus(HardlockInfo hardlockInfo)
        {
            if (hardlockInfo.BarredCondition != ConnectedDongleStatus.OK)
                return new DongleState(hardlockInfo.BarredCondition);

            return new DongleState(AppEnum.Intersect(hardlockInfo.AvailableApps).Any()
                ? ConnectedDongleStatus.OK
                : ConnectedDongleStatus.NotSuitable);
        }
    }
}
