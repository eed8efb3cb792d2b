using DALSARIO.Protection.DongleStates;
using DALSARIO.Protection.Hardlock;
using System.Linq;

namespace DALSARIO.Protection.OpenCriteria
{
    /// <summary>
    /// Accepts a licence source that grants the given app; ProductID is the licence that a Sense5
    /// dongle looks up for the product.
    /// </summary>
    public class AppEnumCriterium : IOpenCriterium
    {
        public AppEnumCriterium(AppEnum appEnum, uint productID)
        {
            AppEnum = appEnum;
            ProductID = productID;
        }

        public AppEnum AppEnum { get; }

        public uint ProductID { get; }

        public IDongleState CheckDongleStatus(HardlockInfo hardlockInfo)
        {
            if (hardlockInfo == null)
                return new DongleState(ConnectedDongleStatus.NoHardlock);

            return new DongleState(hardlockInfo.AvailableApps.Contains(AppEnum)
                ? ConnectedDongleStatus.OK
                : ConnectedDongleStatus.NotSuitable);
        }
    }
}
