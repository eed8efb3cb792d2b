using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DALSARIO.Communication
{
    /// <summary>
    /// Packs the data sent to and read from a program on the key. On the wire each byte travels as
    /// two hex characters followed by one closing zero, which is why a reply of n bytes needs a
    /// buffer of 2n + 1.
    /// </summary>
    internal static class EncryptUtil
    {
        /// <summary>
        /// The bytes of a struct in its marshalled layout.
        /// </summary>
        public static byte[] ConvertToByteStream(object data)
        {
            var size = Marshal.SizeOf(data);
            var buffer = new byte[size];
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(data, ptr, false);
                Marshal.Copy(ptr, buffer, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return buffer;
        }

        /// <summary>
        /// The struct laid out in the given bytes; missing bytes read as zero.
        /// </summary>
        public static T ConvertToStruct<T>(byte[] data)
        {
            var size = Marshal.SizeOf(typeof(T));
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                var bytes = new byte[size];
                Array.Copy(data, bytes, Math.Min(size, data.Length));
                Marshal.Copy(bytes, 0, ptr, size);
                return (T)Marshal.PtrToStructure(ptr, typeof(T));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        public static byte[] Encode(byte[] data)
        {
            var hex = new StringBuilder(data.Length * 2);
            foreach (var b in data)
                hex.Append(b.ToString("X2"));
            return Encoding.ASCII.GetBytes(hex.Append('\0').ToString());
        }

        /// <summary>
        /// Reads the hex characters up to the closing zero or the given length.
        /// </summary>
        public static byte[] Decode0(byte[] data, uint length)
        {
            var end = Array.IndexOf(data, (byte)0, 0, (int)Math.Min(length, (uint)data.Length));
            var hex = Encoding.ASCII.GetString(data, 0, end < 0 ? (int)Math.Min(length, (uint)data.Length) : end);
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }
    }
}
