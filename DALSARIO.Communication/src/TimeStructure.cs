using System.Runtime.InteropServices;

namespace DALSARIO.Communication
{
    /// <summary>
    /// The clock of a timer key, in seconds since 1970-01-01 like the timer data file.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TimeStructure
    {
        public uint Seconds;
    }
}
