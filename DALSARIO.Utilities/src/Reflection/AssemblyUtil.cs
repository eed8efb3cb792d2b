/*
 * Reports where the executing assembly's file lives and an assembly's version, and tells a 64-bit
 * process from a 32-bit one by pointer size.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DALSARIO.Utilities.Reflection
{
    public static class AssemblyUtil
    {
        public static string GetCurrAssemblyDir()
                                => Path.GetDirectoryName(GetCurrAssemblyPath());

        public static string GetCurrAssemblyPath()
                                => Assembly.GetExecutingAssembly().CodeBase.Substring(8);

        public static Version GetAssemblyVersion(this Assembly assembly)
                                => assembly.GetName().Version;

        public static WindowsPlatform GetWindowsPlatform()
        {
            // An 8-byte pointer means the process runs 64-bit, whatever the bitness of the
            // operating system.
            if (Marshal.SizeOf(typeof(IntPtr)) == 8)
            {
                return WindowsPlatform.x64;
            }
            else
            {
                return WindowsPlatform.x86;
            }
        }

        public static string GetCPUTarget()
        {
            if (Marshal.SizeOf(typeof(IntPtr)) == 8)
            {
                return "x64";
            }
            else
            {
                return "x86";
            }
        }
    }
}
