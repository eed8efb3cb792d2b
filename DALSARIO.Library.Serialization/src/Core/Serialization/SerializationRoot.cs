/*
 * Serializes one object graph: a SerializationVersion object goes first, then the root object,
 * both pre-processed into a fresh cache, type container and data list before anything is written.
 */
using DALSARIO.Library.Serialization.Utilities;
using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.Core.Serialization
{
    public class SerializationRoot<TD, TW> : ISerializationRoot
    {
        private readonly IDataSerializer<TD, TW> _dataSerializer;
        private readonly TW _writer;

        public SerializationRoot(IDataSerializer<TD, TW> dataSerializer, TW writer)
        {
            _dataSerializer = dataSerializer;
            _writer = writer;
        }

        public void Serialize(IMESSerializable obj)
        {
            var cache = new ObjectCache<ObjectData<TD, TW>>();
            var data = new SerializedData<TD, TW>(cache);
            var typeContainer = new TypeDefinitionContainer();
            var serializerParams = new SerializationParams<TD, TW>(cache, _dataSerializer, typeContainer);
            data.AddData(new ObjectData<TD, TW>(new SerializationVersion(), serializerParams));
            data.AddData(new ObjectData<TD, TW>(obj, serializerParams));
            // IDs start at 1 because 0 means unnumbered; e.g. two cached objects with counts 2 and
            // 3 get IDs 1 and 2 in the order Values yields them, while singletons keep 0. This
            // must run after every AddData, since counts only rise during pre-processing.
            int ID = 1;
            foreach (var toWrite in cache.Values)
            {
                if (toWrite.ReferenceCount > 1) toWrite.ID = ID++;
            }
            data.Serialize(_writer);
        }
    }
}
