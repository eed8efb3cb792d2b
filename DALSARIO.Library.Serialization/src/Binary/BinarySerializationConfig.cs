/*
 * Binary form of the serialization config. Output pairs a fresh BinaryDataSerializer with the
 * given writer, and input wraps the given reader in a BinaryDataDeserializer. The file helpers
 * open the file, run the caller's action and close everything afterwards.
 */
using System;
using System.IO;
using DALSARIO.Library.Serialization.Core;
using DALSARIO.Library.Serialization.Core.Deserialization;
using DALSARIO.Library.Serialization.Core.Serialization;
using DALSARIO.Library.Serialization.TypeMapping;

namespace DALSARIO.Library.Serialization.Binary
{
    public class BinarySerializationConfig : ISerializationConfig<BinaryWriter, BinaryReader>
    {
        public ISerializationRoot GetSerializer(BinaryWriter writer)
        {
            return new SerializationRoot<byte[], BinaryWriter>(new BinaryDataSerializer(), writer);
        }

        public IDeserializationRoot GetDeserializer(BinaryReader reader, IClassInstantiator instantiator, ILegacyMapping typeMapping)
        {
            return new DeserializationRoot(new BinaryDataDeserializer(reader), instantiator, typeMapping);
        }

        /// <summary>
        /// File.Create overwrites an existing file. The writer and the stream are disposed when the
        /// action returns or throws.
        /// </summary>
        public void Write(IMESSerializable obj, string file, Action<IMESSerializable, BinaryWriter> serializeAction)
        {
            using (var fs = File.Create(file))
            using (var writer = new BinaryWriter(fs))
            {
                serializeAction(obj, writer);
            }
        }

        /// <summary>
        /// The result is returned before the reader is disposed, so the action has to finish all
        /// its reading itself; nothing can be read from the file afterwards.
        /// </summary>
        public T Read<T>(string file, Func<BinaryReader, T> deserializeAction) where T : IMESSerializable
        {
            using (var fs = File.OpenRead(file))
            using (var reader = new BinaryReader(fs))
            {
                return Read(reader, deserializeAction);
            }
        }

        public T Read<T>(BinaryReader reader, Func<BinaryReader, T> deserializeAction) where T : IMESSerializable
        {
            return deserializeAction(reader);
        }
    }
}
