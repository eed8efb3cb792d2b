using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using System;
using System.Collections.Generic;

namespace DALSARIO.Protection.Connection
{
    /// <summary>
    /// The licence behind a connection. Initialize checks it and returns the source's own result
    /// code, 0 for success.
    /// </summary>
    public interface ILicenseInfoEnhanced
    {
        uint Initialize(IOpenCriterium openCriterium);

        TimerData GetTimerData();

        DateTime BuildDate();

        string GetHardwareID();

        ushort SerialNumber();

        string CompanyName();

        DeviceEnum DeviceType();

        IEnumerable<AppEnum> AvailableApps();
    }
}
