/*
 * Serializes a list element by element through supplied methods. The first constructor serves
 * reading and the second serves writing, and each leaves the other method optional. Version 2 data
 * begins with a null flag, followed by the count and the elements.
 */
using DALSARIO.Library.Serialization.SerializationMethods;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Library.Serialization.Utilities
{
    [SelfDefinedEquality]
    public class SerializableList<T> : IMESSerializable
    {
        private readonly IDeserializationMethod _deserialize;
        private readonly ISerializationMethod _serialize;

        public SerializableList(IDeserializationMethod deserialize, ISerializationMethod serialize = null)
        {
            _deserialize = deserialize;
            _serialize = serialize;
        }

        public SerializableList(IList<T> list, ISerializationMethod serialize, IDeserializationMethod deserialize = null)
            : this(deserialize, serialize)
        {
            List = list;
        }

        uint IMESSerializable.Version { get { return 2; } }

        public IList<T> List { get; private set; }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // Example: [a, b] writes false, 2, a, b, while a null list writes only true.
            writer.Write(List == null);
            if (List == null)
            {
                return;
            }
            writer.Write(List.Count);
            // ToList copies the list first, so the loop enumerates a snapshot.
            foreach (var o in List.ToList())
            {
                _serialize.Serialize(writer, o);
            }
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Version 1 data has no null flag, so it always yields a list.
            if (version > 1 && reader.ReadBoolean())
            {
                List = null;
                return;
            }

            List = new List<T>();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                List.Add((T)_deserialize.Deserialize(reader));
            }
        }

        public override bool Equals(object obj)
        {
            var comp = obj as SerializableList<T>;
            if (comp == null)
            {
                return false;
            }

            // Compares the wrapped lists with their own Equals, which for List<T> is reference
            // equality.
            return Equals(comp.List, List);
        }

        public override int GetHashCode()
        {
            return List?.GetHashCode() ?? 0;
        }
    }
}
