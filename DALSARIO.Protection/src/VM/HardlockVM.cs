using DALSARIO.Protection.DongleStates;
using DALSARIO.Protection.Hardlock;
using System.ComponentModel;

namespace DALSARIO.Protection.VM
{
    /// <summary>
    /// The licence source that a check found (null info when none answered) and its status.
    /// </summary>
    public class HardlockVM
    {
        public HardlockVM(HardlockInfo hardlockInfo, HardlockStatus status)
        {
            HardlockInfo = hardlockInfo;
            Status = status;
        }

        public HardlockInfo HardlockInfo { get; }

        public HardlockStatus Status { get; }
    }

    /// <summary>
    /// A check's verdict with the sources' own report of their authorization.
    /// </summary>
    public class HardlockStatus : IDongleState
    {
        public HardlockStatus(ConnectedDongleStatus statusEnum, string authorizationStatus)
        {
            StatusEnum = statusEnum;
            AuthorizationStatus = authorizationStatus;
        }

        public ConnectedDongleStatus StatusEnum { get; }

        public string AuthorizationStatus { get; }

        /// <summary>
        /// The status's text, e.g. "No hardlock found." for NotSuitable.
        /// </summary>
        public string GetDescription()
        {
            var field = typeof(ConnectedDongleStatus).GetField(StatusEnum.ToString());
            var attributes = (DescriptionAttribute[])field?.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes?.Length > 0 ? attributes[0].Description : StatusEnum.ToString();
        }
    }
}
