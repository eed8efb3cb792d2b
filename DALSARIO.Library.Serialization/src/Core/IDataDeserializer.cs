using DALSARIO.Library.Serialization.Core.ObjectDefinitions;

namespace DALSARIO.Library.Serialization.Core
{
    /// <summary>
    /// Reads back, for the reader type of one format, what IDataSerializer wrote: object headers
    /// and primitives.
    /// </summary>
    public interface IDataDeserializer
    {
        ObjectDefinition ReadObjectHeader();

        bool ReadBoolean();

        byte ReadByte();

        byte[] ReadByteArray();

        char ReadChar();

        decimal ReadDecimal();

        double ReadDouble();

        short ReadInt16();

        int ReadInt32();

        long ReadInt64();

        sbyte ReadSByte();

        float ReadSingle();

        string ReadString();

        ushort ReadUInt16();

        uint ReadUInt32();

        ulong ReadUInt64();
    }
}
