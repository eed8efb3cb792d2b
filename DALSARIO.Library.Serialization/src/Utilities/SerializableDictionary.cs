/*
 * Serializes a dictionary whose keys and values are written and read by pluggable strategies held
 * in a Config. Serialize writes the count followed by one nested entry object per pair, and each
 * entry writes its key and then its value using the config's methods. Deserialize reads them back
 * into a new Dictionary. Dictionary must be set, through the constructor or an earlier
 * Deserialize, before Serialize is called.
 */
using DALSARIO.Library.Serialization.SerializationMethods;
using System.Collections.Generic;

namespace DALSARIO.Library.Serialization.Utilities
{
    [SelfDefinedEquality]
    public class SerializableDictionary<K, V> : IMESSerializable
    {
        private readonly Config _config;

        public SerializableDictionary(Config config)
        {
            _config = config;
        }

        public SerializableDictionary(IDictionary<K, V> dict, Config config)
        {
            Dictionary = dict;
            _config = config;
        }

        uint IMESSerializable.Version { get { return 1; } }

        public IDictionary<K, V> Dictionary { get; private set; }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Dictionary.Count);
            foreach (var e in Dictionary)
            {
                writer.Write(new SerializableEntry(e.Key, e.Value, _config));
            }
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Dictionary = new Dictionary<K, V>();

            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                // Each entry needs the config to read its key and value, so one is built with
                // _config for every read; a repeated key makes Dictionary.Add throw.
                var e = reader.ReadObject<SerializableEntry>(new SerializableEntry(_config));
                Dictionary.Add(e.Key, e.Value);
            }
        }

        public override bool Equals(object obj)
        {
            var comp = obj as SerializableDictionary<K, V>;
            if (comp == null)
            {
                return false;
            }

            // Delegates to the wrapped dictionaries' own Equals; for a plain Dictionary that is
            // reference equality, so two wrappers are equal only when they share one instance or
            // both are null.
            return Equals(comp.Dictionary, Dictionary);
        }

        public override int GetHashCode()
        {
            return Dictionary?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Only SerializeKey and SerializeValue are used when writing, and only the two deserialize
        /// members when reading.
        /// </summary>
        public class Config
        {
            public IDeserializationMethod DeserializeKey { get; set; }
            public IDeserializationMethod DeserializeValue { get; set; }
            public ISerializationMethod SerializeKey { get; set; }
            public ISerializationMethod SerializeValue { get; set; }
        }

        private sealed class SerializableEntry : IMESSerializable
        {
            private readonly Config _config;

            public SerializableEntry(Config config)
            {
                _config = config;
            }

            public SerializableEntry(K key, V value, Config config) : this(config)
            {
                Key = key;
                Value = value;
            }

            public uint Version
            {
                get { return 1; }
            }

            public K Key { get; private set; }
            public V Value { get; private set; }

            public void Serialize(IMESSerializer writer)
            {
                _config.SerializeKey.Serialize(writer, Key);
                _config.SerializeValue.Serialize(writer, Value);
            }

            public void Deserialize(IMESDeserializer reader, uint version)
            {
                Key = (K) _config.DeserializeKey.Deserialize(reader);
                Value = (V) _config.DeserializeValue.Deserialize(reader);
            }
        }
    }
}
