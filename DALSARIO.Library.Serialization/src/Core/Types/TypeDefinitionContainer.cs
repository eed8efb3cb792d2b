/*
 * Memoizes PureTypeDefinition and TypeDefinition objects per runtime Type, so repeated lookups
 * return the same instance. GetType recurses through generic arguments via the TypeDefinition
 * constructor, which calls back into this container. SerializationRoot creates one per Serialize
 * call and each Deserializer holds its own.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.Library.Serialization.Core.Types
{
    public class TypeDefinitionContainer
    {
        private readonly Dictionary<Type, PureTypeDefinition> _data = new Dictionary<Type, PureTypeDefinition>();
        private readonly Dictionary<Type, TypeDefinition> _data2 = new Dictionary<Type, TypeDefinition>();

        public PureTypeDefinition GetPureType(Type type)
        {
            PureTypeDefinition def;
            if (!_data.TryGetValue(type, out def))
            {
                def = new PureTypeDefinition(type);
                _data.Add(type, def);
            }
            return def;
        }

        public TypeDefinition GetType(Type type)
        {
            TypeDefinition def;
            if (!_data2.TryGetValue(type, out def))
            {
                // The entry is added only after construction, so argument definitions built during
                // it are stored first.
                def = new TypeDefinition(type, this);
                _data2.Add(type, def);
            }
            return def;
        }
    }
}
