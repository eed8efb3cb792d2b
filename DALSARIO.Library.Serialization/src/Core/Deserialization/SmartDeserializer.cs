/*
 * Fills an already created object from its stored version record, one class level at a time.
 * Starting from the runtime type, each level whose type matches the recorded one uses that record:
 * it passes the record's BaseVersion down to its base class and calls its own registered
 * deserialize method. A level that does not match passes the record down unchanged and reads
 * nothing. Base classes are handled first, so their data is read before the derived class's.
 */
using System;
using System.Linq;
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.Core.Deserialization
{
    public class SmartDeserializer
    {
        private readonly ILegacyMapping _typeMapping;

        private readonly IMESDeserializer _deserializer;

        private readonly TypeDefinitionContainer _typeContainer;

        public SmartDeserializer(ILegacyMapping typeMapping, IMESDeserializer deserializer, TypeDefinitionContainer typeContainer)
        {
            _typeMapping = typeMapping;
            _deserializer = deserializer;
            _typeContainer = typeContainer;
        }

        public T ReadObject<T>() where T : IMESSerializable
        {
            return _deserializer.ReadObject<T>();
        }

        public void Deserialize(IMESSerializable obj, ObjectVersion version)
        {
            Deserialize(obj.GetType(), obj, version);
        }

        private void Deserialize(Type type, IMESSerializable obj, ObjectVersion version)
        {
            if (version == null)
            {
                return;
            }

            ObjectVersion v;
            bool isCurrentType;

            // A null Type counts as a match. Example: for C : B : A with records C→B→A, each level
            // matches and the methods run A, then B, then C, each with its own Number; if the
            // records start at B, level C is skipped and B receives that record.
            if (version.Type == null || _typeContainer.GetType(type).EqualsIgnoreVersion(_typeMapping.GetCurrentType(version.Type)))
            {
                v = version.BaseVersion;
                isCurrentType = true;
            }
            else
            {
                v = version;
                isCurrentType = false;
            }

            var baseType = type.BaseType;
            // GetInterfaces includes inherited interfaces, so the recursion ends at the first base
            // class that lacks IMESSerializable.
            if (baseType != null && baseType.GetInterfaces().Contains(typeof(IMESSerializable)))
            {
                Deserialize(baseType, obj, v);
            }

            if (isCurrentType)
            {
                // The method is invoked through reflection with the underlying deserializer and
                // the recorded Number. A type with no registered methods reads nothing.
                SmartSerializerHelper.GetMethods(type)?.Deserialize.Invoke(obj, new object[] { _deserializer, version.Number });
            }
        }
    }
}
