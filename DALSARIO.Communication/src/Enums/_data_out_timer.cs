/*
 * Output record read back from a timer lock. Pack=1 lays it out as 2 random bytes, one return-code
 * byte, one status byte and 8 data bytes, 12 bytes in total.
 */
namespace DALSARIO.Communication.Enums
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Pack=1, CharSet=CharSet.Auto)]
    public struct _data_out_timer
    {
        /// <summary>
        /// ByValArray marshals exactly SizeConst bytes inline, so the array must hold 2 elements
        /// when the struct is marshaled to native memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
        public byte[] randomNumber;
        public TimerLockReturnCode timerReturnCode;
        public TimerLockStatusEnum timerStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        public byte[] timerDataFile;
    }
}
