using System;

using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.Core.Deserialization
{
    /// <summary>
    /// Entry point for reading; each Read call builds a new Deserializer, so reference IDs never
    /// carry over between calls.
    /// </summary>
    public class DeserializationRoot : IDeserializationRoot
    {
        private readonly IDataDeserializer _dataDeserializer;
        private readonly IClassInstantiator _instantiator;
        private readonly ILegacyMapping _typeMapping;

        public DeserializationRoot(IDataDeserializer dataDeserializer, IClassInstantiator instantiator, ILegacyMapping typeMapping)
        {
            _dataDeserializer = dataDeserializer;
            _instantiator = instantiator;
            _typeMapping = typeMapping;
        }

        private Deserializer CreateDeserializer()
        {
            return new Deserializer(_dataDeserializer, _instantiator, _typeMapping);
        }

        /// <summary>
        /// Returns the item at the top of the serialized stream.
        /// </summary>
        public T Read<T>() where T : IMESSerializable
        {
            return Read<T>(d => d.ReadObject<T>());
        }

        /// <summary>
        /// Reads the top-level object in the serialized stream, asserting if the serialized
        /// type is not the same as the prototype's type.  Allows for updating an existing object.
        /// </summary>
        public T Read<T>(T prototype) where T : IMESSerializable
        {
            return Read<T>(d => d.ReadObject<T>(prototype));
        }

        private T Read<T>(Func<Deserializer, T> objectReader)
        {
            var deserializer = CreateDeserializer();
            var firstObj = deserializer.ReadObject<IMESSerializable>();
            // With the version marker first, the real root follows it. Otherwise the first object
            // read is taken as the root and cast to T, which throws if the types differ.
            if (firstObj is SerializationVersion)
            {
                return objectReader(deserializer);
            }
            return (T)firstObj;
        }
    }
}
