/*
 * Names the two Windows platform targets, 32-bit x86 and 64-bit x64.
 */
using Microsoft.Win32;

namespace DALSARIO.Utilities.Reflection
{
    public enum WindowsPlatform
    {
        x86,
        x64
    }
}
