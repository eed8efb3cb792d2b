/*
 * Declares the user32 LoadCursorFromFile import, which loads a cursor from a file path and returns
 * its handle.
 */
using System;
using System.Runtime.InteropServices;

namespace DALSARIO.VectorDrawUtilities.WinForm
{
    /// <summary>
    /// https://stackoverflow.com/questions/2208690/invoke-unmanaged-code
    /// https://stackoverflow.com/questions/8897731/load-custom-cursor-ico-file-in-wpf-in-runtime-using-pinvoke
    /// </summary>
    internal static class Win32PInvoke
    {
        /// <summary>
        /// Per the Win32 contract, this returns IntPtr.Zero when the file cannot be loaded.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "LoadCursorFromFile")]
        public static extern IntPtr LoadCursorFromFile(string lpFileName);
    }
}
