/*
 * Records the stream format version, 2 by default; reading stores whatever value is read and
 * checks that it equals 2 only in debug builds, since Debug.Assert is compiled out otherwise.
 */
using System.Diagnostics;

namespace DALSARIO.Library.Serialization.Utilities
{
    public class SerializationVersion : IMESSerializable
    {
        public uint FormatVersion { get; private set; } = 2;

        uint IMESSerializable.Version
        {
            get { return 1; }
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(FormatVersion);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            FormatVersion = reader.ReadUInt32();
            Debug.Assert(FormatVersion == 2);
        }
    }
}
