/*
 * Reads objects back from a serialized stream by pulling an object header from the data
 * deserializer, visiting it with an ObjectReader, and returning a getter that yields the instance.
 * Primitive reads pass straight through to the data deserializer, so an object's Deserialize
 * method reads its fields through this class in the order they were written. The int-keyed cache
 * and the type container are created once per Deserializer and handed to every ObjectReader it
 * makes, so all reads through one instance share them. Type definitions met while decoding a
 * header are passed through the legacy mapping to get the current type.
 */
using System;
using System.Collections.Generic;

using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.Core.Deserialization
{
    public class Deserializer : IMESDeserializer
    {
        /// <summary>
        /// Passed to every ObjectReader this instance creates, so all reads through one
        /// Deserializer see the same int-keyed entries.
        /// </summary>
        private readonly Dictionary<int, object> _cache = new Dictionary<int, object>();
        private readonly TypeDefinitionContainer _typeContainer = new TypeDefinitionContainer();
        private readonly IDataDeserializer _dataDeserializer;
        private readonly IClassInstantiator _instantiator;
        private readonly ILegacyMapping _typeMapping;

        public Deserializer(IDataDeserializer dataDeserializer, IClassInstantiator instantiator, ILegacyMapping typeMapping)
        {
            _dataDeserializer = dataDeserializer;
            _instantiator = instantiator;
            _typeMapping = typeMapping;
        }

        public T ReadObject<T>() where T : IMESSerializable
        {
            // The instantiator's Create<T> serves as the prototype getter, so a new instance is
            // made from the TypeDefinition the reader finds; the returned getter is invoked at
            // once.
            return GetObjectData(_instantiator.Create<T>)();
        }

        public T ReadObject<T>(T prototype) where T : IMESSerializable
        {
            // Instead of creating an object, this getter returns the given prototype after
            // checking it against the serialized type, ignoring assembly versions; a mismatch
            // throws SerializationException.
            return GetObjectData(t =>
            {
                var prototypeType = _typeContainer.GetType(prototype.GetType());
                if (!t.EqualsIgnoreVersion(prototypeType)) throw new SerializationException($"Serialized type [{t}] does not match type of expected object [{prototypeType}]");
                return prototype;
            })();
        }

        /// <summary>
        /// The type-reader callback calls ReadObject&lt;TypeDefinition&gt; recursively, and the
        /// SmartDeserializer is bound back to this instance, so nested reads share the same cache
        /// and type container. A getter is returned instead of the object, and both public callers
        /// invoke it immediately.
        /// </summary>
        private Func<T> GetObjectData<T>(Func<TypeDefinition, T> prototypeGetter) where T : IMESSerializable
        {
            var definition = _dataDeserializer.ReadObjectHeader();
            var visitor = new ObjectReader<T>(
                _cache,
                prototypeGetter,
                () => _typeMapping.GetCurrentType(ReadObject<TypeDefinition>()),
                new SmartDeserializer(_typeMapping, this, _typeContainer),
                _typeContainer);
            // The header's concrete definition class picks which Visit overload runs.
            definition.Accept(visitor);
            return visitor.ObjectGetter;
        }

        #region IMESDeserializer

        public bool ReadBoolean()
        {
            return _dataDeserializer.ReadBoolean();
        }

        public byte ReadByte()
        {
            return _dataDeserializer.ReadByte();
        }

        public byte[] ReadByteArray()
        {
            return _dataDeserializer.ReadByteArray();
        }

        public char ReadChar()
        {
            return _dataDeserializer.ReadChar();
        }

        public decimal ReadDecimal()
        {
            return _dataDeserializer.ReadDecimal();
        }

        public double ReadDouble()
        {
            return _dataDeserializer.ReadDouble();
        }

        public short ReadInt16()
        {
            return _dataDeserializer.ReadInt16();
        }

        public int ReadInt32()
        {
            return _dataDeserializer.ReadInt32();
        }

        public long ReadInt64()
        {
            return _dataDeserializer.ReadInt64();
        }

        public sbyte ReadSByte()
        {
            return _dataDeserializer.ReadSByte();
        }

        public float ReadSingle()
        {
            return _dataDeserializer.ReadSingle();
        }

        public string ReadString()
        {
            return _dataDeserializer.ReadString();
        }

        public ushort ReadUInt16()
        {
            return _dataDeserializer.ReadUInt16();
        }

        public uint ReadUInt32()
        {
            return _dataDeserializer.ReadUInt32();
        }

        public ulong ReadUInt64()
        {
            return _dataDeserializer.ReadUInt64();
        }

        #endregion IMESDeserializer
    }
}
