namespace DALSARIO.Library.Serialization
{
    /// <summary>
    /// Reader handed to IMESSerializable.Deserialize: values come back in the order they were
    /// written. ReadObject creates the stored object, or fills the given prototype.
    /// </summary>
    public interface IMESDeserializer
    {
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

        T ReadObject<T>() where T : IMESSerializable;

        T ReadObject<T>(T prototype) where T : IMESSerializable;
    }
}
