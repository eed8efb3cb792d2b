/*
 * Wraps one object for serialization, collecting its body as a list of pieces and later writing a
 * header plus that body. PreProcess, run when the object first enters the shared cache, writes a
 * type definition (except for type and version objects), then a version (except for version
 * objects), then the fields through SmartSerializer. Each nested object becomes its own
 * ObjectData, so it is cached and counted the same way. Equality decides cache hits: reference
 * identity by default, or the object's own Equals when the helper reports self-defined equality.
 * The first Serialize call writes the body; later calls emit only a back-reference header.
 */
using System;
using System.Runtime.CompilerServices;

using DALSARIO.Library.Serialization.Core.ObjectDefinitions;
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.Core.Serialization
{
    public class ObjectData<TD, TW> : ISerializedData<TW>, IMESSerializer
    {
        private readonly SerializationParams<TD, TW> _params;
        private readonly IMESSerializable _object;
        private readonly SerializedData<TD, TW> _data;

        public bool Written { get; private set; }

        /// <summary>
        /// Starts at 1 and is raised by SerializedData each time an equal object is added again;
        /// SerializationRoot gives an ID only to wrappers counted more than once.
        /// </summary>
        public int ReferenceCount { get; set; }
        /// <summary>
        /// Zero means no ID was assigned, which GetObjectDefinition turns into a SoleInstance
        /// marker.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Remembers the helper's answer so the check runs once per wrapper; null means not yet
        /// computed.
        /// </summary>
        private bool? _isSelfDefinedEquality;

        public ObjectData(IMESSerializable obj, SerializationParams<TD, TW> param)
        {
            _object = obj;
            _params = param;
            _data = new SerializedData<TD, TW>(_params?.Cache);
            ReferenceCount = 1;
        }

        private bool IsTypeObject => _object is TypeDefinition || _object is PureTypeDefinition;

        private bool IsVersionObject => _object is ObjectVersion;

        private bool IsSelfDefinedEquality => _isSelfDefinedEquality ?? (_isSelfDefinedEquality = SmartSerializerHelper.IsSelfDefinedEquality(_object)).Value;

        public override bool Equals(object obj)
        {
            var other = obj as ObjectData<TD, TW>;
            if (other == null) return false;
            // With self-defined equality, two distinct but equal objects share one cache entry and
            // are written once; otherwise only the same reference matches.
            if (IsSelfDefinedEquality) return _object.Equals(other._object);
            return _object == other._object;
        }

        public override int GetHashCode()
        {
            if (IsSelfDefinedEquality) return _object.GetHashCode();
            // Identity hash, matching the reference comparison in Equals even when the object
            // overrides GetHashCode.
            return RuntimeHelpers.GetHashCode(_object);
        }

        public void PreProcess()
        {
            // A null object has no body; Serialize later writes only a NullDef header for it.
            if (_object == null) return;
            var smartSerializer = new SmartSerializer(_object, _params.TypeContainer);

            // The object's TypeDefinition goes first so the reader can create the right instance
            // before reading fields.
            if (!IsTypeObject && !IsVersionObject)
            {
                Write(_params.TypeContainer.GetType(_object.GetType()));
            }

            if (!IsVersionObject)
            {
                if (IsTypeObject)
                {
                    // Type objects carry only their own version number, with no parent version and
                    // no type.
                    Write(new ObjectVersion(_object.Version, null, null));
                }
                else Write(smartSerializer.GetVersion());
            }

            // Fields come after the type and version, written base class first.
            smartSerializer.Serialize(this);
        }



        /// <summary>
        /// The header is written on every call, but the body only on the first; later occurrences
        /// of the same cached wrapper rely on the Reference header.
        /// </summary>
        public void Serialize(TW writer)
        {
            var definition = GetObjectDefinition();
            var context = _params.Serializer.CreateObjectContext(definition);
            context.Header.Serialize(writer);

            if (_object == null || Written) return;
            Written = true;

            // When the context supplies a separate child writer the body goes there; otherwise it
            // follows the header in the same writer.
            var childWriter = context.HasChildWriter ? context.ChildWriter : writer;
            _data.Serialize(childWriter);
        }

        /// <summary>
        /// Marker choice, e.g. for an object with ID 3: the first write gives Definition(3) and any
        /// later one Reference(3); with ID 0 it gives SoleInstance.
        /// </summary>
        private ObjectDefinition GetObjectDefinition()
        {
            if (_object == null)
                return new NullDef();

            InstanceDefinition instance;
            if (Written) instance = new Reference(ID);
            else if (ID == 0) instance = new SoleInstance();
            else instance = new Definition(ID);

            if (IsTypeObject)
                return new TypeDef(instance);
            if (IsVersionObject)
                return new VersionDef(instance);

            return new ObjectDef(instance);
        }

        #region IMESSerializer

        /// <summary>
        /// Primitive values are encoded by the data serializer and appended as raw data, which
        /// SerializedData merges with an adjacent raw chunk.
        /// </summary>
        public void Write(bool value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(byte value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(byte[] value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(char value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(decimal value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(double value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(float value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(int value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(long value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(sbyte value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(short value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(string value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(uint value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(ulong value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public void Write(ushort value)
        {
            _data.AddData(_params.Serializer.Write(value));
        }

        public IMESSerializer Write(IMESSerializable obj)
        {
            // A nested object gets its own wrapper with the same params, so SerializedData can
            // count a duplicate or pre-process a new one immediately; returning this allows
            // chained writes.
            _data.AddData(new ObjectData<TD, TW>(obj, _params));
            return this;
        }

        #endregion IMESSerializer
    }
}
