/*
 * Reads the licensing state from IntelliLock's EvaluationMonitor and turns it into the
 * dongle-style values the protection layer expects: hardware ID, timer data, serial number,
 * available apps and device type. Most public reads go through GetLicenseData. Whenever the
 * current status is not the enum's zero value, it holds the calling thread until the monitor's
 * license-check-finished event has reached this instance. Timer data comes from LicenseEvaluation,
 * which first rules out a placeholder hardware ID and licenses that have neither expiration days
 * nor a custom condition, and only then maps the status.
 */
using IntelliLock.Licensing;
using DALSARIO.MiTS.Common.VM.Properties;
using DALSARIO.Protection.Connection;
using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using DALSARIO.Protection.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TimerLockStatusEnum = DALSARIO.Protection.Hardlock.TimerLockStatusEnum;

namespace DALSARIO.MiTS.Common.VM.Various
{
    /// <summary>
    /// Provides the license information read from IntelliLock.
    /// </summary>
    public class IntellilockTrialLicenseInfo : ILicenseInfoEnhanced
    {
        #region Intellilock Initialize

        /// <summary>
        /// Subscribes to the static LicenseCheckFinished event, so the monitor keeps a reference to
        /// every instance created, and each instance sets its own flag when the check ends.
        /// </summary>
        public IntellilockTrialLicenseInfo()
        {
            _licenseCheckFinished = false;
            EvaluationMonitor.LicenseCheckFinished += OnLicenseCheckFinished;
        }

        /// <summary>
        /// Ignores the criterion and reports 0; the monitor is already hooked up by the
        /// constructor.
        /// </summary>
        public uint Initialize(IOpenCriterium openCriterium)
        {
            return 0; 
        }

        #endregion

#pragma warning restore 1591
        #region Init Helper

        /// <summary>
        /// Set once by OnLicenseCheckFinished and never cleared; GetLicenseData polls it.
        /// </summary>
        bool _licenseCheckFinished;

        /// <summary>
        /// Raised once the license check has finished.
        /// </summary>
        public event EventHandler LicenseFinishedChecking;

        void OnLicenseCheckFinished()
        {
            Thread.Sleep(100);  //Important!!! -> give the other Thread time to finish its work...
            _licenseCheckFinished = true;
            // Raised with null EventArgs after the flag is set, so handlers can read license data
            // without waiting.
            LicenseFinishedChecking?.Invoke(this, null);
        }

        /// <summary>
        /// Only a nonzero status triggers the wait, which polls every 10 ms; if the finished event
        /// never reaches this instance, the caller waits indefinitely. After that, licenseFunc runs
        /// on the caller's thread and its value is returned.
        /// </summary>
        private T GetLicenseData<T>(Func<T> licenseFunc, string funcName)
        {
            if (EvaluationMonitor.CurrentLicense.LicenseStatus != 0)
            {
                while (!_licenseCheckFinished)
                {
                    Thread.Sleep(10);
                }
            }

            var t = licenseFunc.Invoke();
            return t;
        }

        public string GetHardwareID()
        {
            return this.GetLicenseData(HardwareIDFunc, "hardware id");
        }

        /// <summary>
        /// A floating license identifies itself by its service URL; otherwise the hardware ID is
        /// computed for this machine with the given switches.
        /// </summary>
        private static string HardwareIDFunc()
        {
            return EvaluationMonitor.CurrentLicense.FloatingLicense
                ? EvaluationMonitor.CurrentLicense.FloatingLicenseServiceURL
                : HardwareID.GetHardwareID(false, true, true, true, true, false);
        }


        #endregion
        #region License formatting

        /// <summary>
        /// Gets whether Intellilock is OK or not.
        /// </summary>
        public bool IsOK => GetTimerData().State == TimerLockReturnCode.T_OK;

        /// <summary>
        /// returns true if the license expiration days is not enabled.
        /// returns true if the license custom function is not enabled.
        /// returns false if either days or custom is enabled.
        /// </summary>
        /// <returns></returns>
        private bool BothExpirationAndCustomDisabled()
        {
            if (EvaluationMonitor.CurrentLicense.ExpirationDays_Enabled) return false;
            if (EvaluationMonitor.CurrentLicense.Custom_Enabled) return false;
            return true;
        }

        /// <summary>
        /// returns IntelliLock.Licensing.LicenseStatus
        /// </summary>
        public LicenseStatus License => this.GetLicenseData(() => EvaluationMonitor.CurrentLicense.LicenseStatus, "License status");

        /// <summary>
        /// returns the timeData
        /// </summary>
        private TimerData LicenseEvaluation()
        {
            // A license whose hardware ID equals the placeholder constant is treated as missing
            // before its status is looked at.
            if (string.Equals(EvaluationMonitor.CurrentLicense.HardwareID, NullHardwareID))
                return LicenseNotFoundMessage();
            // A license with neither expiration days nor a custom condition enabled is also
            // reported as not found.
            if (BothExpirationAndCustomDisabled()) return LicenseNotFoundMessage();
            switch (EvaluationMonitor.CurrentLicense.LicenseStatus)
            {
                // An evaluation license still counts as usable (T_OK) but carries status E_EXPIRED
                // along with the computed expiry date.
                case IntelliLock.Licensing.LicenseStatus.License_Evaluation:
                    return EvaluationMessage();
                case IntelliLock.Licensing.LicenseStatus.License_Evaluation_Expired:
                    return EvaluationExpiredMessage();
                // Only a found license file yields both T_OK and E_OK.
                case IntelliLock.Licensing.LicenseStatus.License_File_Found:
                    {
                        var timeData = new TimerData(TimerLockReturnCode.T_OK, TimerLockStatusEnum.E_OK, ExpiryDate);
                        return timeData;
                    }
                // Every status from here down falls through to the not-found result below.
                case IntelliLock.Licensing.LicenseStatus.License_Not_Found:
                    break;
                case IntelliLock.Licensing.LicenseStatus.License_Invalid:
                    break;
                case IntelliLock.Licensing.LicenseStatus.License_File_Expired:
                    break;
                case IntelliLock.Licensing.LicenseStatus.License_Time_Is_Pushback:
                    break;
                case IntelliLock.Licensing.LicenseStatus.License_Frozen:
                    break;
                case IntelliLock.Licensing.LicenseStatus.License_Failed:
                    break;
                case IntelliLock.Licensing.LicenseStatus.License_Date_Changed:
                    break;
                case IntelliLock.Licensing.LicenseStatus.License_Library_Frozen:
                    break;
                case IntelliLock.Licensing.LicenseStatus.License_Busy_Please_Retry:
                    break;
                case IntelliLock.Licensing.LicenseStatus.License_Failed_To_Create_Temp_File:
                    break;
                case IntelliLock.Licensing.LicenseStatus.License_Failed_HD_UniqueID_Not_Found:
                    break;
                case IntelliLock.Licensing.LicenseStatus.License_Runtime_Detection:
                    break;
                default:
                    break;
            }

            return LicenseNotFoundMessage();
        }

        /// <summary>
        /// Adds the remaining evaluation days to now and is recomputed on every read: with 30 days
        /// allowed and 12 used, the expiry lands 18 days from now; if more days are used than
        /// allowed, the date is in the past.
        /// </summary>
        private static DateTime ExpiryDate =>
            DateTime.Now.AddDays(EvaluationMonitor.CurrentLicense.ExpirationDays - EvaluationMonitor.CurrentLicense.ExpirationDays_Current);

        private TimerData EvaluationExpiredMessage()
        {
            return new TimerData(TimerLockReturnCode.T_TIMEEXPIRED, TimerLockStatusEnum.E_EXPIRED, ExpiryDate);
        }

        private static TimerData LicenseNotFoundMessage()
        {
            return new TimerData(TimerLockReturnCode.T_DEVICE_NOT_FOUND, TimerLockStatusEnum.E_NOTFOUND);
        }

        private TimerData EvaluationMessage()
        {
            return new TimerData(TimerLockReturnCode.T_OK, TimerLockStatusEnum.E_EXPIRED, ExpiryDate);
        }

        /// <summary>
        /// Waits like the other reads, then builds a fresh TimerData. IsOK relies on it, so
        /// evaluation licenses and found license files both count as OK.
        /// </summary>
        public TimerData GetTimerData()
        {
            return this.GetLicenseData(LicenseEvaluation, "Timer Info");
        }

        #endregion

        #region License Data

        /// <summary>
        /// Returns the value for the key if found in IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseInformation.  Otherwise returns "not found".
        /// </summary>
        private static string GetValue(string key)
        {
            // The value for a present key is cast to string, so a non-string entry throws
            // InvalidCastException; a missing key gives the literal text "not found".
            if (EvaluationMonitor.CurrentLicense.LicenseInformation.ContainsKey(key))
                return ((string)EvaluationMonitor.CurrentLicense.LicenseInformation[key]);
            else
                return "not found";
        }

        /// <summary>
        /// Returns the company name stored in the license.
        /// </summary>
        public string CompanyName()
        {
            return this.GetLicenseData(() => GetValue("Company"), "CompanyName");
        }
        /// <summary>
        /// returns the serial number - not used
        /// </summary>
        public ushort SerialNumber()
        {
            // A missing key, non-numeric text or a value above 65535 all fail the parse and give
            // 0.
            return this.GetLicenseData(() =>
            {
                string data = GetValue("SerialNumber");
                var couldParse = ushort.TryParse(data, out ushort number);
                if (couldParse) return number;
                return (ushort)0;
            }, "SerialNumber");
        }

        /// <summary>
        /// Maps one module letter without regard to case; any other character, spaces included,
        /// maps to App_Generic.
        /// </summary>
        private static AppEnum ParseResult(char cc)
        {
            switch (cc)
            {
                case char upperChar when upperChar == 'D' || upperChar == 'd':
                    return AppEnum.App_MiTS_D;
                case char upperChar when upperChar == 'E' || upperChar == 'e':
                    return AppEnum.App_MiTS_E;
                case char upperChar when upperChar == 'L' || upperChar == 'l':
                    return AppEnum.App_MiTS_L;
                case char upperChar when upperChar == 'P' || upperChar == 'p':
                    return AppEnum.App_MiTS_P;
                case char upperChar when upperChar == 'R' || upperChar == 'r':
                    return AppEnum.App_MiTS_R;
                case char upperChar when upperChar == 'S' || upperChar == 's':
                    return AppEnum.App_MiTS_S;
                case char upperChar when upperChar == 'X' || upperChar == 'x':
                    return AppEnum.APP_MiTS_X;
                default:
                    return AppEnum.App_Generic;
            }
        }
        /// <summary>
        /// Returns all currently available MiTS Apps.
        /// </summary>
        public IEnumerable<AppEnum> AvailableApps()
        {
            var modules = this.GetLicenseData(() => GetValue("Modules"), "Modules");
            var hashSet = new HashSet<AppEnum>();
            // App_Generic is always present, and the set discards repeated letters.
            hashSet.Add(AppEnum.App_Generic);
            // A null or empty Modules value grants the six lettered apps D, E, L, P, R and S, but
            // not X.
            if (string.IsNullOrEmpty(modules))
            {
                // no modules specified in the license
                hashSet.Add(AppEnum.App_MiTS_D);
                hashSet.Add(AppEnum.App_MiTS_E);
                hashSet.Add(AppEnum.App_MiTS_L);
                hashSet.Add(AppEnum.App_MiTS_P);
                hashSet.Add(AppEnum.App_MiTS_R);
                hashSet.Add(AppEnum.App_MiTS_S);
                return hashSet;
            }

            // Each character is mapped on its own: "DLx" yields Generic, D, L and X. A missing key
            // returns "not found", whose only mapped letter is d, so the result is Generic and D.
            foreach (var cc in modules)
            {
                var ret = ParseResult(cc);
                hashSet.Add(ret);
            }

            return hashSet;
        }
        /// <summary>
        /// Returns the Device Type, Floating or Regular.
        /// </summary>
        public DeviceEnum DeviceType()
        {
            // A floating license reports FloatingHDKey, and any other license reports HDKey.
            return this.GetLicenseData(() => EvaluationMonitor.CurrentLicense.FloatingLicense ? DeviceEnum.FloatingHDKey : DeviceEnum.HDKey, "Device Type");
        }

        /// <summary>
        /// Returns the current date as build date.
        /// </summary>
        public DateTime BuildDate()
        {
            // Returns the moment of the call rather than a stored value, so two calls give
            // different results.
            return DateTime.Now;
        }
        /// <summary>
        /// The null hardware id..
        /// </summary>
        private const string NullHardwareID = "####-####-####-####-####-####";
        private const bool ShouldPrint = true;
        #endregion
    }
}
