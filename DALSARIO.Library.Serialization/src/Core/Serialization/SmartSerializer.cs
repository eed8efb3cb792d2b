/*
 * Walks an object's class hierarchy by reflection, from the topmost base that implements
 * IMESSerializable down to the actual type, using the Version and Serialize methods
 * SmartSerializerHelper finds for each level. GetVersion builds a chain of ObjectVersion entries,
 * one per level that has such methods, each linked to its parent's. Serialize invokes each level's
 * Serialize method in the same base-first order.
 */
using System;
using System.Linq;

using DALSARIO.Library.Serialization.Utilities;
using DALSARIO.Library.Serialization.Core.Types;

namespace DALSARIO.Library.Serialization.Core.Serialization
{
    public class SmartSerializer
    {
        private readonly IMESSerializable _obj;
        private readonly TypeDefinitionContainer _typeContainer;

        public SmartSerializer(IMESSerializable obj, TypeDefinitionContainer typeContainer)
        {
            _obj = obj;
            _typeContainer = typeContainer;
        }

        public ObjectVersion GetVersion()
        {
            return GetVersion(_obj.GetType(), _obj);
        }

        private ObjectVersion GetVersion(Type type, IMESSerializable obj)
        {
            var baseType = type.BaseType;
            ObjectVersion parentVersion = null;
            if (baseType != null && baseType.GetInterfaces().Contains(typeof(IMESSerializable)))
            {
                parentVersion = GetVersion(baseType, obj);
            }
            var serializationMethods = SmartSerializerHelper.GetMethods(type);
            if (serializationMethods != null)
            {
                // Levels without methods pass their parent's version through; e.g. A with methods,
                // B : A without, C : B with, gives C's version linked directly to A's.
                return new ObjectVersion((uint)serializationMethods.Version.Invoke(obj, null), parentVersion, _typeContainer.GetType(type));
            }
            return parentVersion;
        }

        public void Serialize(IMESSerializer serializer)
        {
            Serialize(_obj.GetType(), _obj, serializer);
        }

        private void Serialize(Type type, IMESSerializable obj, IMESSerializer serializer)
        {
            var baseType = type.BaseType;
            if (baseType != null && baseType.GetInterfaces().Contains(typeof(IMESSerializable)))
            {
                Serialize(baseType, obj, serializer);
            }
            // A level without methods writes nothing.
            SmartSerializerHelper.GetMethods(type)?.Serialize.Invoke(obj, new object[] { serializer });
        }
    }
}
