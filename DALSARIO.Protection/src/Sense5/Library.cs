using DALSARIO.Protection.Hardlock;
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace DALSARIO.Protection.Sense5
{
    /// <summary>
    /// Callback invoked by the native library with a message and its parameters
    /// </summary>
    public delegate uint callback(uint message, UIntPtr wparam, UIntPtr lparam);
}

namespace DALSARIO.Protection.Utils
{
    /// <summary>
    /// Enum representing the statuses of the timer-lock
    /// </summary>
    public enum TimerLockStatusEnum : byte
    {
        /// <summary>
        /// The status representing the state when this flag has not been activated
        /// </summary>
        FLAG_NOT_ACTIVATED = 0,

        /// <summary>
        /// The status representing the state when this flag has been activated to Trial-mode for the first time
        /// </summary>
        FLAG_ACTIVATE_VER = 1,

        /// <summary>
        /// The status representing the state when this flag is in Trial-mode
        /// </summary>
        FLAG_IN_TRIAL_MODE = 2,

        /// <summary>
        /// The status representing the state when this flag is in Full-version mode
        /// </summary>
        FLAG_FULL_VERSION = 3
    }
}
