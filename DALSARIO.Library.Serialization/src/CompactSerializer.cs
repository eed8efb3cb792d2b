/*
 * Converts IMESSerializable objects and lists to and from byte arrays through an in-memory stream
 * wrapped by a private binary writer or reader, which each object uses to emit and consume its own
 * fields. An object is framed as its version followed by whatever its Serialize writes, and
 * reading takes a UInt32 version back and passes it to Deserialize. Reads either build a fresh
 * instance or fill a prototype or list supplied by the caller.
 */
using DALSARIO.Library.Serialization.Core;
using DALSARIO.Library.Serialization.SerializationMethods;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.Library.Serialization
{
    public class CompactSerializer
    {
        public byte[] Write(IMESSerializable obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var cs = new CompactWriter(stream))
                {
                    cs.Write(obj);

                    // ToArray copies only the bytes actually written, not the whole internal buffer.
                    return stream.ToArray();
                }
            }
        }
        public byte[] Write<T>(IList<T> objList) where T : IMESSerializable
        {
            using (var stream = new MemoryStream())
            {
                using (var cs = new CompactWriter(stream))
                {
                    cs.Write(objList);
                    return stream.ToArray();
                }
            }
        }
        public T Read<T>(byte[] input) where T : IMESSerializable
        {
            using (var stream = new MemoryStream(input))
            {
                using (var cs = new CompactReader(stream))
                {
                    return cs.ReadObject<T>();
                }
            }
        }
        public void Read<T>(IList<T> protoType, byte[] input) where T : IMESSerializable
        {
            using (var stream = new MemoryStream(input))
            {
                using (var cs = new CompactReader(stream))
                {
                    cs.ReadListIntoCollection(protoType);
                }
            }
        }
        /// <summary>
        /// Fills the given prototype in place and returns nothing, so the caller reads the result
        /// from the object it passed.
        /// </summary>
        public void Read<T>(T prototype, byte[] input) where T : IMESSerializable
        {
            using (var stream = new MemoryStream(input))
            {
                using (var cs = new CompactReader(stream))
                {
                    cs.ReadObject<T>(prototype);
                }
            }
        }

        private class CompactWriter : BinaryWriter, IMESSerializer
        {
            public CompactWriter(MemoryStream stream) : base(stream) { }

            public IMESSerializer Write(IMESSerializable obj)
            {
                // The version must come before the body because ReadObject reads a UInt32 before
                // calling Deserialize, so both sides must keep this order.
                Write(obj.Version);
                obj.Serialize(this);
                return this;
            }
            /// <summary>
            /// Every raw byte array gets an Int32 length prefix, so 3 bytes take 7 on the wire, and
            /// ReadByteArray reads that prefix to know how many bytes follow.
            /// </summary>
            public override void Write(byte[] bytes)
            {
                Write(bytes.Length);
                base.Write(bytes);
            }
        }

        private class CompactReader : BinaryReader, IMESDeserializer
        {
            /// <summary>
            /// Each reader has its own container, so type lookups are not shared between Read
            /// calls.
            /// </summary>
            private readonly Core.Types.TypeDefinitionContainer _typeContainer = new Core.Types.TypeDefinitionContainer();
            public CompactReader(MemoryStream stream) : base(stream) { }

            public T ReadObject<T>() where T : IMESSerializable
            {
                // Builds an instance of whatever type the container gives for T, then fills it
                // through the prototype overload.
                var element = new DefaultClassInstantiator().Create<T>(_typeContainer.GetType(typeof(T)));
                return ReadObject(element);
            }
            public T ReadObject<T>(T prototype) where T : IMESSerializable
            {
                var version = ReadUInt32();
                prototype.Deserialize(this, version);
                return prototype;
            }
            public byte[] ReadByteArray()
            {
                // If the stream ends early, ReadBytes returns fewer bytes than the prefix asked
                // for.
                return ReadBytes(ReadInt32());
            }
        }
    }
}
