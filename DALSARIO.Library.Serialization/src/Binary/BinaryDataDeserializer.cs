using System.IO;
using DALSARIO.Library.Serialization.Core;
using DALSARIO.Library.Serialization.Core.ObjectDefinitions;
using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.Binary
{
    /// <summary>
    /// Reads the layout BinaryDataSerializer writes: headers as null flag, kind byte, reference
    /// flag and ID; byte arrays and strings behind a null flag.
    /// </summary>
    public class BinaryDataDeserializer : IDataDeserializer
    {
        private readonly BinaryReader _reader;

        public BinaryDataDeserializer(BinaryReader reader)
        {
            _reader = reader;
        }

        public ObjectDefinition ReadObjectHeader()
        {
            // A true null flag ends the header; no kind, flag or ID follows it.
            if (_reader.ReadBoolean())
            {
                return new NullDef();
            }

            // The kind byte is cast without a check. A value that is not a listed kind reaches the
            // default case and throws.
            var type = (ObjectType)_reader.ReadByte();
            var isRef = _reader.ReadBoolean();
            // The ID is always present, for references as well as definitions.
            var id = _reader.ReadInt32();

            // ID 0 is how a sole instance is written; it is never cached.
            InstanceDefinition inst;
            // The reference flag is tested first, so a reference with ID 0 is still a Reference.
            if (isRef) inst = new Reference(id);
            else if (id == 0) inst = new SoleInstance();
            else inst = new Definition(id);

            switch (type)
            {
                case ObjectType.Object:
                    return new ObjectDef(inst);
                case ObjectType.Type:
                    return new TypeDef(inst);
                case ObjectType.Version:
                    return new VersionDef(inst);
                default:
                    throw new SerializationException($"Unknown object kind [{type}].");
            }
        }

        public bool ReadBoolean() => _reader.ReadBoolean();

        public byte ReadByte() => _reader.ReadByte();

        public byte[] ReadByteArray()
        {
            if (_reader.ReadBoolean())
            {
                return null;
            }

            // The data is an Int32 length followed by that many bytes. BinaryReader.ReadBytes
            // returns a shorter array if the stream ends first.
            return _reader.ReadBytes(_reader.ReadInt32());
        }

        public char ReadChar() => _reader.ReadChar();

        public decimal ReadDecimal() => _reader.ReadDecimal();

        public double ReadDouble() => _reader.ReadDouble();

        public short ReadInt16() => _reader.ReadInt16();

        public int ReadInt32() => _reader.ReadInt32();

        public long ReadInt64() => _reader.ReadInt64();

        public sbyte ReadSByte() => _reader.ReadSByte();

        public float ReadSingle() => _reader.ReadSingle();

        public string ReadString()
        {
            // The null flag comes first, and BinaryReader's length-prefixed string follows only
            // when it is false.
            return _reader.ReadBoolean() ? null : _reader.ReadString();
        }

        public ushort ReadUInt16() => _reader.ReadUInt16();

        public uint ReadUInt32() => _reader.ReadUInt32();

        public ulong ReadUInt64() => _reader.ReadUInt64();
    }
}
