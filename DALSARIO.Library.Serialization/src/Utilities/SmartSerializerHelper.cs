/*
 * Caches per-type reflection data about IMESSerializable implementations: the serialize,
 * deserialize and version methods, and whether the type carries SelfDefinedEqualityAttribute,
 * directly or inherited. GetTypeInfo builds a TypeInfo on first request under a lock and reuses it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Library.Serialization.Utilities
{
    public static class SmartSerializerHelper
    {
        /// <summary>
        /// Accessed only while holding a lock on the dictionary itself.
        /// </summary>
        private static readonly IDictionary<Type, TypeInfo> _cache = new Dictionary<Type, TypeInfo>();

        public static SerializationMethods GetMethods(Type type)
        {
            return GetTypeInfo(type).Methods;
        }

        public static bool IsSelfDefinedEquality(object o)
        {
            if (o == null)
            {
                return false;
            }

            return GetTypeInfo(o.GetType()).SelfDefinedEquality;
        }

        private static TypeInfo GetTypeInfo(Type type)
        {
            TypeInfo info;
            lock (_cache)
            {
                // TypeInfo is built inside the lock; if its constructor throws, nothing is cached
                // and the next call throws again.
                if (!_cache.TryGetValue(type, out info))
                {
                    _cache.Add(type, info = new TypeInfo(type));
                }
            }

            return info;
        }
    }

    public class TypeInfo
    {
        public SerializationMethods Methods { get; }
        public bool SelfDefinedEquality { get; }

        public TypeInfo(Type t)
        {
            Methods = CreateMethods(t);
            SelfDefinedEquality = t.GetCustomAttributes(typeof(SelfDefinedEqualityAttribute), true).Any();
        }

        private static SerializationMethods CreateMethods(Type type)
        {
            // GetInterfaceMap throws ArgumentException for a type that does not implement
            // IMESSerializable.
            var map = type.GetInterfaceMap(typeof(IMESSerializable));
            // Non-virtual and explicit implementations are final, so any overridable
            // implementation is rejected here.
            if (map.TargetMethods.Any(m => !m.IsFinal))
            {
                throw new NotSupportedException("Serialization implementations must not be virtual");
            }

            // Methods stays null when any member is implemented in a base type.
            if (map.TargetMethods.All(m => m.DeclaringType == type))
            {
                return new SerializationMethods(map.TargetMethods);
            }

            return null;
        }
    }
}
