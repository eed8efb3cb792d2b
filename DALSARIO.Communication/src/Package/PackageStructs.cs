using System.Runtime.InteropServices;

namespace DALSARIO.Communication.Package
{
    /// <summary>
    /// Buffers that the E4RUClient.dll calls fill in; no caller reads their fields, so they stay
    /// opaque here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PACKAGE_INFORMATION
    {
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PACKAGE_MODULE_INFO
    {
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DEVICE_MODULE_INFO
    {
    }
}
