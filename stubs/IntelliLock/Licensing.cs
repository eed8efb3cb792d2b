// Stand-in for the IntelliLock licensing library (IntelliLock.Licensing): no licence file is
// ever found and there is no trial, so every licence check refuses. Nothing is read or written.
using System;
using System.Collections;

namespace IntelliLock.Licensing
{
    /// <summary>
    /// The outcome of the licence check.
    /// </summary>
    public enum LicenseStatus
    {
        License_Evaluation,
        License_Evaluation_Expired,
        License_File_Found,
        License_Not_Found,
        License_Invalid,
        License_File_Expired,
        License_Time_Is_Pushback,
        License_Frozen,
        License_Failed,
        License_Date_Changed,
        License_Library_Frozen,
        License_Busy_Please_Retry,
        License_Failed_To_Create_Temp_File,
        License_Failed_HD_UniqueID_Not_Found,
        License_Runtime_Detection
    }

    /// <summary>
    /// What the licence check found: here always no licence, with no evaluation days, no custom
    /// function and no licence information.
    /// </summary>
    public class License
    {
        public LicenseStatus LicenseStatus { get; } = LicenseStatus.License_Not_Found;
        public bool FloatingLicense => false;
        public string FloatingLicenseServiceURL => string.Empty;
        public string HardwareID => string.Empty;
        public bool ExpirationDays_Enabled => false;
        public int ExpirationDays => 0;
        public int ExpirationDays_Current => 0;
        public bool Custom_Enabled => false;
        public Hashtable LicenseInformation { get; } = new Hashtable();
    }

    public delegate void LicenseCheckFinishedEventHandler();

    /// <summary>
    /// Runs the licence check when first used. The check is over at once, so a handler added to
    /// LicenseCheckFinished is called as it is added.
    /// </summary>
    public static class EvaluationMonitor
    {
        public static License CurrentLicense { get; } = new License();

        public static event LicenseCheckFinishedEventHandler LicenseCheckFinished
        {
            add { value?.Invoke(); }
            remove { }
        }
    }

    /// <summary>
    /// Identifies this machine from its name (the flags choose hardware parts the stand-in does
    /// not read).
    /// </summary>
    public static class HardwareID
    {
        public static string GetHardwareID(bool cpu, bool hardDisk, bool mainboard, bool bios, bool macAddress, bool windowsSerial)
        {
            var hash = (uint)Environment.MachineName.ToUpperInvariant().GetHashCode();
            return $"{hash >> 16:X4}-{hash & 0xFFFF:X4}";
        }
    }

    /// <summary>
    /// Moves a licence between machines: with no licence there is nothing to deactivate, and no
    /// code reactivates one.
    /// </summary>
    public static class License_DeActivator
    {
        public static string DeactivateLicense() => string.Empty;

        public static bool ReactivateLicense(string reactivationCode) => false;
    }
}
