using System;
using System.IO;
using Xunit;

namespace DALSARIO.Parameters.Tests
{
    /// <summary>
    /// Writes a settings object to memory and reads it back into another, as a project file does.
    /// </summary>
    internal static class Streams
    {
        public static byte[] Write(Action<BinaryWriter> serialize)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                serialize(writer);
                return stream.ToArray();
            }
        }

        public static void Read(byte[] data, Action<BinaryReader> deserialize)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                deserialize(reader);
                Assert.Equal(data.Length, reader.BaseStream.Position);
            }
        }
    }
}
