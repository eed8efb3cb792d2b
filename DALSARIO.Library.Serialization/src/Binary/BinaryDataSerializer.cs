/*
 * Turns primitive values and object headers into detached byte chunks for a binary stream. Each
 * Write overload runs one BinaryWriter call through WriteData, which clears a shared MemoryStream,
 * lets the writer fill it and copies the bytes out as a ByteData. Nothing reaches the final output
 * until a caller chains chunks with Append and serializes them. The nested ObjectDefinitionWriter
 * visits an object definition and its instance definition and builds the header chunk from these
 * same Write overloads; CreateObjectContext then wraps that chunk in an ObjectContext. Every call
 * reuses the same stream and writer, so calls on one instance must not overlap.
 */
using System.IO;
using DALSARIO.Library.Serialization.Binary;
using DALSARIO.Library.Serialization.Core;
using DALSARIO.Library.Serialization.Core.ObjectDefinitions;
using DALSARIO.Library.Serialization.Core.Serialization;

namespace DALSARIO.Library.Serialization.Binary
{
    public class BinaryDataSerializer : IDataSerializer<byte [], BinaryWriter>
    {
        private readonly BinaryWriter _mWriter;

        /// <summary>
        /// Scratch buffer shared by every write; it only ever holds the bytes of the value
        /// currently being written.
        /// </summary>
        private readonly MemoryStream _mStream = new MemoryStream();

        public BinaryDataSerializer()
        {
            _mWriter = new BinaryWriter(_mStream);
        }

        /// <summary>
        /// The header chunk is built here from the definition's type tag and instance ID and handed
        /// to the context; nothing is written to any stream at this point.
        /// </summary>
        public ObjectContext<byte[], BinaryWriter> CreateObjectContext(ObjectDefinition def)
        {
            var def2 = def.Accept(new ObjectDefinitionWriter(this));
            return new ObjectContext<byte[], BinaryWriter>(def2);
        }

        /// <summary>
        /// SetLength(0) must come first, or the bytes of the previous value would stay in the
        /// stream and be copied into this chunk too. ToArray returns a new array, so later calls
        /// cannot change a chunk already returned.
        /// </summary>
        private ByteData WriteData(System.Action<BinaryWriter> write)
        {
            _mStream.SetLength(0);
            write(_mWriter);

            return new ByteData(_mStream.ToArray());
        }

        public RawData<byte[], BinaryWriter> Write(bool value)
        {
            return WriteData(bw => bw.Write(value));
        }

        public RawData<byte[], BinaryWriter> Write(byte value)
        {
            return WriteData(bw => bw.Write(value));
        }

        /// <summary>
        /// Layout: a null flag byte, then, for a non-null array, an Int32 length and the raw bytes.
        /// Example: {7, 8} gives 00, 02 00 00 00, 07 08 (7 bytes); null gives the single byte 01.
        /// </summary>
        public RawData<byte[], BinaryWriter> Write(byte[] value)
        {
            var isNull = value == null;
            var ret = Write(isNull);

            if (!isNull)
            {
                ret.Append(Write(value.Length));
                // BinaryWriter.Write(byte[]) adds no length of its own, so the length written just
                // before is the only way a reader can know how many bytes follow.
                ret.Append(WriteData(bw => bw.Write(value)));
            }
            
            return ret;
        }

        public RawData<byte[], BinaryWriter> Write(char value)
        {
            return WriteData(bw => bw.Write(value));
        }

        public RawData<byte[], BinaryWriter> Write(decimal value)
        {
            return WriteData(bw => bw.Write(value));
        }

        public RawData<byte[], BinaryWriter> Write(double value)
        {
            return WriteData(bw => bw.Write(value));
        }

        public RawData<byte[], BinaryWriter> Write(float value)
        {
            return WriteData(bw => bw.Write(value));
        }

        public RawData<byte[], BinaryWriter> Write(int value)
        {
            return WriteData(bw => bw.Write(value));
        }

        public RawData<byte[], BinaryWriter> Write(long value)
        {
            return WriteData(bw => bw.Write(value));
        }

        public RawData<byte[], BinaryWriter> Write(sbyte value)
        {
            return WriteData(bw => bw.Write(value));
        }

        public RawData<byte[], BinaryWriter> Write(short value)
        {
            return WriteData(bw => bw.Write(value));
        }

        /// <summary>
        /// A null flag byte comes first. Only a non-null string follows, in BinaryWriter's own
        /// length-prefixed UTF-8 form, so no separate length is written here. Example: "ab" gives
        /// 00 02 61 62.
        /// </summary>
        public RawData<byte[], BinaryWriter> Write(string value)
        {
            var isNull = value == null;
            var ret = Write(isNull);

            if (!isNull)
            {
                ret.Append(WriteData(bw => bw.Write(value)));
            }

            return ret;
        }

        public RawData<byte[], BinaryWriter> Write(uint value)
        {
            return WriteData(bw => bw.Write(value));
        }

        public RawData<byte[], BinaryWriter> Write(ulong value)
        {
            return WriteData(bw => bw.Write(value));
        }

        public RawData<byte[], BinaryWriter> Write(ushort value)
        {
            return WriteData(bw => bw.Write(value));
        }

        /// <summary>
        /// Builds the header chunk. A non-null definition starts with a false flag and its
        /// ObjectType byte, followed by its instance part as an isRef flag and an Int32 ID.
        /// </summary>
        private class ObjectDefinitionWriter : ObjectDefinitionVisitor<RawData<byte[], BinaryWriter>>, InstanceDefinitionVisitor<RawData<byte[], BinaryWriter>>
        {
            private readonly BinaryDataSerializer _serializer;

            public ObjectDefinitionWriter(BinaryDataSerializer serializer)
            {
                _serializer = serializer;
            }

            public RawData<byte[], BinaryWriter> Visit(TypeDef type)
            {
                return WriteObject(ObjectType.Type, type);
            }

            public RawData<byte[], BinaryWriter> Visit(VersionDef version)
            {
                return WriteObject(ObjectType.Version, version);
            }

            public RawData<byte[], BinaryWriter> Visit(ObjectDef obj)
            {
                return WriteObject(ObjectType.Object, obj);
            }

            private RawData<byte[], BinaryWriter> WriteObject(ObjectType type, TrueObjectDefinition def)
            {
                var ret = _serializer.Write(false);
                ret.Append(_serializer.Write((byte)type));
                // The instance part follows the type byte, so a reader sees the kind of object
                // before learning whether it is a new definition or a reference. Example: an
                // ObjectDef with Definition ID 5 gives 00 00 00 05 00 00 00.
                ret.Append(def.Instance.Accept(this));

                return ret;
            }

            /// <summary>
            /// A null definition is only the flag byte 01, with no type byte or ID after it.
            /// </summary>
            public RawData<byte[], BinaryWriter> Visit(NullDef nul)
            {
                return _serializer.Write(true);
            }

            public RawData<byte[], BinaryWriter> Visit(Definition def)
            {
                return Write(false, def.ID);
            }

            public RawData<byte[], BinaryWriter> Visit(Reference reff)
            {
                return Write(true, reff.ID);
            }

            /// <summary>
            /// A sole instance is written exactly like a Definition with ID 0, giving the bytes 00
            /// 00 00 00 00.
            /// </summary>
            public RawData<byte[], BinaryWriter> Visit(SoleInstance inst)
            {
                return Write(false, 0);
            }

            private RawData<byte[], BinaryWriter> Write(bool isRef, int id)
            {
                var ret = _serializer.Write(isRef);
                ret.Append(_serializer.Write(id));
                return ret;
            }
        }
    }
}
