/*
 * Byte-array chunk for the binary format: merging concatenates two arrays into a new one, and
 * writing emits the bytes raw.
 */
using System.IO;
using DALSARIO.Library.Serialization.Core.Serialization;

namespace DALSARIO.Library.Serialization.Binary
{
    public class ByteData : RawData<byte[], BinaryWriter>
    {
        public ByteData(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Example: {1, 2} merged with {3} gives a new array {1, 2, 3}; neither input is changed.
        /// </summary>
        protected override byte[] MergeData(byte[] data, byte[] toAppend)
        {
            var arr = new byte[data.Length + toAppend.Length];

            for (var i = 0; i < data.Length; i++)
            {
                arr[i] = data[i];
            }

            for (var i = 0; i < toAppend.Length; i++)
            {
                arr[i + data.Length] = toAppend[i];
            }

            return arr;
        }

        /// <summary>
        /// No length prefix is added, so chunk boundaries do not show in the output.
        /// </summary>
        protected override void WriteData(byte[] data, BinaryWriter writer)
        {
            writer.Write(data);
        }
    }
}
