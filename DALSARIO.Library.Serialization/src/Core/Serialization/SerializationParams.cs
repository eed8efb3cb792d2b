/*
 * Bundles the state shared by every ObjectData of one serialization run: the duplicate-detecting
 * object cache, the data serializer that encodes primitives and headers, and the type definition
 * container.
 */
using DALSARIO.Library.Serialization.Utilities;
using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.Core.Serialization
{
    public class SerializationParams<TD, TW>
    {
        public ObjectCache<ObjectData<TD, TW>> Cache { get; }

        public IDataSerializer<TD, TW> Serializer { get; }
        
        public TypeDefinitionContainer TypeContainer { get; }

        public SerializationParams(ObjectCache<ObjectData<TD, TW>> cache, IDataSerializer<TD, TW> serializer, TypeDefinitionContainer typeContainer)
        {
            Cache = cache;
            Serializer = serializer;
            TypeContainer = typeContainer;
        }
    }
}
