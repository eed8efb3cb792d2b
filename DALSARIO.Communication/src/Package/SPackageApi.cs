/*
 * P/Invoke declarations for E4RUClient.dll, which read package and device module information. Each
 * call returns an E4RUEnum code. The counts are returned through ref parameters, and the info
 * records are written into arrays that the caller allocates.
 */
using DALSARIO.Communication.Enums;
using System.Runtime.InteropServices;

namespace DALSARIO.Communication.Package
{
    public static class SPackageApi
    {
        /// <summary>
        /// Fills moduleInfo, whose length the caller passes as moduleLength. The array must be
        /// allocated before the call, for example sized from the modCount returned by
        /// e4ru_GetPkgInfo.
        /// </summary>
        [DllImport("E4RUClient.dll", EntryPoint = "e4ru_GetPkgModuleInfo")]
        public static extern E4RUEnum e4ru_GetPkgModuleInfo(byte[] pkgContent, uint pkgLength, [Out, MarshalAs(UnmanagedType.LPArray)] PACKAGE_MODULE_INFO[] moduleInfo, uint moduleLength);
        /// <summary>
        /// Writes the package header into pInfo and the module count into modCount.
        /// </summary>
        [DllImport("E4RUClient.dll", EntryPoint = "e4ru_GetPkgInfo")]
        public static extern E4RUEnum e4ru_GetPkgInfo(byte[] pkgContent, uint pkgLength, ref PACKAGE_INFORMATION pInfo, ref int modCount);
        /// <summary>
        /// The dir string is marshaled as ANSI, the DllImport default. The device summary and
        /// module count come back through the two ref parameters.
        /// </summary>
        [DllImport("E4RUClient.dll", EntryPoint = "e4ru_GetDeviceInfo")]
        public static extern E4RUEnum e4ru_GetDeviceInfo(ref SENSE4_CONTEXT ctx, byte[] userPin, string dir, ref SYSTEM_INFORMATION sysInfo, ref uint moduleCount);
        /// <summary>
        /// Writes up to moduleInfoLength records into modInfo; moduleCount from e4ru_GetDeviceInfo
        /// gives the size to allocate.
        /// </summary>
        [DllImport("E4RUClient.dll", EntryPoint="e4ru_GetDeviceModuleInfo")]
        public static extern E4RUEnum e4ru_GetDeviceModuleInfo(ref SENSE4_CONTEXT ctx, byte[] userPin, string dir, [Out, MarshalAs(UnmanagedType.LPArray)] DEVICE_MODULE_INFO[] modInfo, uint moduleInfoLength);
    }
    /// <summary>
    /// With Pack=1 the fields are laid out without padding: 4+4+1+1+1+1+2+4 bytes followed by the
    /// 8-byte deviceID, 26 bytes in total. Reordering fields or changing a type shifts every offset
    /// after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1, CharSet=CharSet.Auto)]
    public struct SYSTEM_INFORMATION
    {
        public uint globalSerial;
        public uint privateSerial;
        public byte maxError;
        public byte maxModuleCount;
        public byte errorNum;
        public byte currModuleCount;
        public ushort minorVersion;
        public uint freeSpace;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        public byte[] deviceID;
    }
}
