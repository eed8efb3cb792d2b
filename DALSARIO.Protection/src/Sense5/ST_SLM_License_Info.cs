using System;
using System.Runtime.InteropServices;

namespace DALSARIO.Protection.Sense5
{
    /// <summary>
    /// Licence data of slm_get_info: bit 0 of flag[0] marks a permanent licence; the start and end
    /// times are seconds since 1970-01-01 (UTC).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ST_SLM_License_Info
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] flag;
        public uint start_time;
        public uint end_time;

        public DateTime StartTime => UnixEpoch.AddSeconds(start_time);

        public DateTime EndTime => UnixEpoch.AddSeconds(end_time);

        private static DateTime UnixEpoch => new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }
}
