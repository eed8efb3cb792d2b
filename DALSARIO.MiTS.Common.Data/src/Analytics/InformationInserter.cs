using System;

namespace DALSARIO.MiTS.Common.Data.Analytics
{
    /// <summary>
    /// Usage information of a session: which licence (dongle ID and serial number) runs which
    /// version. Kept for the session only; nothing is sent anywhere.
    /// </summary>
    public static class InformationInserter
    {
        public static string HardlockId { get; private set; }
        public static int SerialNumber { get; private set; }
        public static Version Version { get; private set; }

        public static void InsertInformation(string hardlockId, int serialNumber, Version version)
        {
            HardlockId = hardlockId;
            SerialNumber = serialNumber;
            Version = version;
        }
    }
}
