using DALSARIO.Protection.Utils;
using System;
using System.Collections.Generic;

namespace DALSARIO.Protection.Hardlock
{
    /// <summary>
    /// What a licence source reports about itself: identity, granted apps and timer data.
    /// </summary>
    public class HardlockInfo
    {
        /// <summary>
        /// No property has a default. Errors and AvailableApps are null, and BuildDate is
        /// DateTime.MinValue, until the code that builds the info sets them.
        /// </summary>
        public List<string> Errors { get; set; }
        public string HardlockID { get; set; }
        public string DeviceName { get; set; }
        public string CompanyName { get; set; }
        public DeviceEnum DeviceType { get; set; }
        public bool IsIssuer { get; set; }
        public ushort SerialNumber { get; set; }
        public MiTSVersionEnum MiTSVersion { get; set; }
        public IEnumerable<AppEnum> AvailableApps { get; set; }
        public string CustomerName { get; set; }
        public bool CustomerNameOK { get; set; }
        public TimerData TimerInformation { get; set; }
        public DateTime BuildDate { get; set; }
    }
}
