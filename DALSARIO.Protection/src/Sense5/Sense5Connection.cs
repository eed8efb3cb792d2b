/*
 * Adapts a Sense 5 license object to the dongle connection interface, and most members forward to
 * the Sense5LicenseInfo passed to the constructor. HardlockInfo builds its values from the license
 * data that Initialize loads. ExecuteProgram first refreshes the session status. It then answers a
 * fixed set of file IDs with RawData built here, not by running anything on the device. Dispose,
 * ResetDevice and DoExecute do nothing or return defaults.
 */
using DALSARIO.Protection.Connection;
using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.Structs;
using DALSARIO.Protection.Utils;
using System;
using System.Linq;

namespace DALSARIO.Protection.Sense5
{
    [Obsolete("Just for mits 2; mits 3 will have another class")]
    public class Sense5Connection : IDongleConnectionEnhanced
    {
        #region Implementation of IDisposable

        public void Dispose()
        {
        }

        #endregion

        #region Implementation of IDongleConnection

        public HardlockInfo HardlockInfo
        {
            get{
                // Each read builds a new HardlockInfo and calls the license object again for every
                // field, so AvailableApps reflects the modules found active during Initialize.
                return new HardlockInfo
                {
                    Errors = null,
                    HardlockID = LicenseInfoEnhanced.GetHardwareID(),
                    DeviceName = "Sense 5",
                    CompanyName = LicenseInfoEnhanced.CompanyName(),
                    DeviceType = LicenseInfoEnhanced.DeviceType(),
                    IsIssuer = false,
                    SerialNumber = LicenseInfoEnhanced.SerialNumber(),
                    MiTSVersion = MiTSVersionEnum.MiTS2,
                    AvailableApps = LicenseInfoEnhanced.AvailableApps(),
                    CustomerName = "DALSARIO", CustomerNameOK = true,
                    TimerInformation = LicenseInfoEnhanced.GetTimerData(),
                    BuildDate = LicenseInfoEnhanced.BuildDate()
                };
            }
        }

        public void ResetDevice()
        {
        }

        public T ExecuteProgram<T>(string fileID, object dataIn)
        {
            // IsConnected sends a keep-alive and stores its return code, so IsOK below reflects
            // the session's current state rather than the result of Initialize.
            Sense5LicenseInfo.IsConnected();
            if (!Sense5LicenseInfo.IsOK)
                return default(T);
            if (fileID == Files.AppEnumFunc)
                return (T) (object) new RawData(new AppSelection(HardlockInfo.AvailableApps.ToList(), 2).SelectionByte);
            if (fileID == Files.MiTSVersionFunc)
                return (T)(object)new RawData(new byte[1]);
            if (fileID == Files.BarredDataFunc)
                return (T)(object)new RawData(new byte[]{1});
            // Unrecognised file IDs get default(T), as a failed status check does.
            return default(T);
        }

        #endregion

        private Sense5LicenseInfo Sense5LicenseInfo
        {
            // The cast holds because the constructor only accepts a Sense5LicenseInfo.
            get { return (Sense5LicenseInfo) LicenseInfoEnhanced; }
        }
        #region Implementation of IDongleConnectionEnhanced

        public Sense5Connection(Sense5LicenseInfo licenseInfo)
        {
            LicenseInfoEnhanced = licenseInfo;
        }

        public T DoExecute<T>(ContextAction<T> action)
        {
            return default(T);
        }

        public event EventHandler<ContextUpdatedEventArgs> ContextUpdated;
        public ILicenseInfoEnhanced LicenseInfoEnhanced { get; }

        public HardwareDongleType HardwareDongleType
        {
            get{ return HardwareDongleType.Sense5;}
        }
        public void Initialize(OpenCriteria.IOpenCriterium open)
        {
            // The uint result is discarded, so a failed step shows only through
            // AuthorizationStatus and the license object's IsOK.
            LicenseInfoEnhanced.Initialize(open);
        }

        public string AuthorizationStatus
        {
            // ReturnCode is whichever runtime result was stored last, from Initialize or from the
            // latest keep-alive.
            get { return $"Sense lock authorization status is {Sense5LicenseInfo.ReturnCode}"; }
        }
        #endregion
    }
}
