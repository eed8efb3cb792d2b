/*
 * Runs serialization and deserialization through an ISerializationConfig that supplies the
 * concrete writer, reader and file handling, and fills in a default instantiator and type mapping
 * when none are given. Every Serialize and Deserialize call switches the thread's current culture
 * to invariant for its duration and restores it in finally. Any exception other than
 * SerializationException is wrapped in one, so callers only need to catch that type.
 */
using System;
using System.Globalization;
using DALSARIO.Library.Serialization.Core;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization {
    public class Serializer<TW, TR> : ISerializer<TW, TR>, ISerializer {
        private readonly ISerializationConfig<TW, TR> _configuration;
        private readonly IClassInstantiator _instantiator;
        private readonly ILegacyMapping _typeMapping;

        public Serializer(ISerializationConfig<TW, TR> config, IClassInstantiator instantiator = null, ILegacyMapping typeMapping = null) {
            _configuration = config;
            _instantiator = instantiator ?? new DefaultClassInstantiator();
            _typeMapping = typeMapping ?? new LegacyMapping();
        }

        public void Write(IMESSerializable obj, string file) {
            _configuration.Write(obj, file, Serialize);
        }

        public T Read<T>(string file) where T : IMESSerializable {
            return _configuration.Read(file, Deserialize<T>);
        }

        public T Read<T>(TR stream) where T : IMESSerializable {
            return _configuration.Read(stream, Deserialize<T>);
        }

        public void Serialize(IMESSerializable obj, TW writer) {
            var originalCulture = CultureInfo.CurrentCulture;

            try {
                // The XML data layer formats with ToString() and parses with Convert without a
                // format provider, so this keeps 1.5 from being written as 1,5 under a
                // comma-decimal culture.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                _configuration.GetSerializer(writer).Serialize(obj);
            } catch (Exception e) when (!(e is SerializationException)) {
                throw new SerializationException("Error during serialization!", e);
            } finally {
                CultureInfo.CurrentCulture = originalCulture;
            }
        }

        public T Deserialize<T>(TR reader) where T : IMESSerializable {
            return TryDeserialize(() => GetDeserializer(reader).Read<T>());
        }

        public T Deserialize<T>(TR reader, T prototype) where T : IMESSerializable {
            return TryDeserialize(() => GetDeserializer(reader).Read(prototype));
        }

        private IDeserializationRoot GetDeserializer(TR reader) {
            // Each call asks the configuration for a new deserialization root, passing the same
            // instantiator and type mapping every time.
            return _configuration.GetDeserializer(reader, _instantiator, _typeMapping);
        }

        private T TryDeserialize<T>(Func<T> goal) {
            var originalCulture = CultureInfo.CurrentCulture;

            try {
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                return goal();
            } catch (Exception e) when (!(e is SerializationException)) {
                throw new SerializationException("Error during deserialization!", e);
            } finally {
                CultureInfo.CurrentCulture = originalCulture;
            }
        }
    }
}
