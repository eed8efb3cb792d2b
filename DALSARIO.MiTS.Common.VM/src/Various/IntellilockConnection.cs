/*
 * Presents an IntelliLock software license as if it were a hardware dongle connection. License
 * details come from the wrapped IntellilockTrialLicenseInfo and are packed into a HardlockInfo.
 * ExecuteProgram answers a small set of file IDs with synthetic RawData instead of running
 * anything on a device, and the device-level operations have no effect.
 */
using System;
using System.Linq;
using DALSARIO.Protection;
using DALSARIO.Protection.Connection;
using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using DALSARIO.Protection.Structs;
using DALSARIO.Protection.Utils;

namespace DALSARIO.MiTS.Common.VM.Various
{

    public class IntellilockConnection : IDongleConnectionEnhanced
    {
        private IntellilockTrialLicenseInfo LicenseInfoEnhanced { get; }
        ILicenseInfoEnhanced IDongleConnectionEnhanced.LicenseInfoEnhanced => LicenseInfoEnhanced;

        public HardwareDongleType HardwareDongleType => HardwareDongleType.Intellelock;

        public void Initialize(IOpenCriterium open)
        {
            LicenseInfoEnhanced.Initialize(open);
        }

        public string AuthorizationStatus
        {
            // Embeds the name of the current IntelliLock license status; reading it may wait until
            // the license check has finished.
            get { return "Intellilock authorization status is " + $"{LicenseInfoEnhanced.License}"; }
        }

        public IntellilockConnection(IntellilockTrialLicenseInfo licenseInfoEnhanced)
        {
            LicenseInfoEnhanced = licenseInfoEnhanced;
        }

        /// <summary>
        /// Returns the HardlockInfo built from the license information
        /// </summary>
        public HardlockInfo HardlockInfo => new HardlockInfo
        {
            HardlockID = LicenseInfoEnhanced.GetHardwareID(),
            DeviceName = "Intellilock",
            DeviceType = LicenseInfoEnhanced.DeviceType(),
            IsIssuer = false,
            SerialNumber = LicenseInfoEnhanced.SerialNumber(),
            AvailableApps = LicenseInfoEnhanced.AvailableApps(),
            CustomerName = "DALSARIO",
            CustomerNameOK = true,
            TimerInformation = LicenseInfoEnhanced.GetTimerData(),
            BuildDate = LicenseInfoEnhanced.BuildDate(),
            MiTSVersion = MiTSVersionEnum.VersionMiTS10_WinNT
        };

        public void ResetDevice()
        {
        }

        /// <summary>
        /// Recognises three file IDs. The app list is encoded through AppSelection into its
        /// selection byte, the version query gets one zero byte, and barred data gets the single
        /// byte 1. Any other ID yields default(T). T must accept a RawData, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public T ExecuteProgram<T>(string fileID, object dataIn)
        {
            if (fileID == Files.AppEnumFunc)
                return (T)(object)new RawData(new AppSelection(HardlockInfo.AvailableApps.ToList()).SelectionByte);
            if (fileID == Files.MiTSVersionFunc)
                return (T)(object)new RawData(new byte[1]);
            if (fileID == Files.BarredDataFunc)
                return (T)(object)new RawData(new byte[] { 1 });
            return default;
        }

        public T DoExecute<T>(ContextAction<T> action)
        {
            return default;
        }
        /// <summary>
        /// Subscriptions are accepted and discarded, so handlers never run.
        /// </summary>
        public event EventHandler<ContextUpdatedEventArgs> ContextUpdated
        {
            add { }
            remove { }
        }

        public void Dispose() { }
    }
}
