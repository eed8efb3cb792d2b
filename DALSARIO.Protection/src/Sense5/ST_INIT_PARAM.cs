using DALSARIO.Protection.Hardlock;
using System.Runtime.InteropServices;

namespace DALSARIO.Protection.Sense5
{
    /// <summary>
    /// Sequential layout: field order and widths must match the native struct exactly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ST_INIT_PARAM
    {
        public uint version;
        public uint flag;
        /*回调函数*/
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public callback pfn;
        /*访问外部锁等待恢复超时*/
        public uint timeout;
        /*应用程序端口令*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] password;
    };
}
