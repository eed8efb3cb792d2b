using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.Utils;
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using TimerLockStatusEnum = DALSARIO.Protection.Utils.TimerLockStatusEnum;

namespace DALSARIO.Protection.Structs
{
    /// <summary>
    /// Pack = 1 adds no padding between fields, so field order and the ByValArray sizes set every
    /// byte offset the native side reads. Reordering or resizing a field shifts all later ones.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
    public struct DataOutTimer
    {
        /// <summary>
        /// Byte[2]
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] randomNumber;
        /// <summary>
        /// Overall result of protection-function invocation
        /// </summary>
        public TimerLockReturnCode timerReturnCode;
        /// <summary>
        /// Status of this flag
        /// </summary>
        public TimerLockStatusEnum timerStatus;
        /// <summary>
        /// Data-file
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] timerDataFile;
    }
}
