/*
 * Turns a parsed object definition into a deferred getter for the object it describes. The outer
 * visitor decides how the prototype's type is found: the type of T, the ObjectVersion type, or the
 * supplied type getter. It then hands a prototype factory to the inner visitor, which handles the
 * instance part. For a new object, the prototype is created, added to the shared ID cache and its
 * version read at once, while its body is read only when ObjectGetter is invoked. A reference
 * looks its ID up in the cache at that later time.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Library.Serialization.Core.ObjectDefinitions;
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.Core.Deserialization
{
    public class ObjectReader<T> : ObjectDefinitionVisitor where T : IMESSerializable
    {
        private readonly IDictionary<int, object> _cache;

        private readonly Func<TypeDefinition, T> _prototypeGetter;

        private readonly Func<TypeDefinition> _typeGetter;

        private readonly SmartDeserializer _deserializer;

        private readonly TypeDefinitionContainer _typeContainer;

        public Func<T> ObjectGetter { get; private set; }

        public ObjectReader(IDictionary<int, object> cache, Func<TypeDefinition, T> prototypeGetter, Func<TypeDefinition> typeGetter, SmartDeserializer deserializer, TypeDefinitionContainer typeContainer)
        {
            _cache = cache;
            _prototypeGetter = prototypeGetter;
            _typeGetter = typeGetter;
            _deserializer = deserializer;
            _typeContainer = typeContainer;
        }

        public void Visit(NullDef nul)
        {
            ObjectGetter = () => default(T);
        }

        public void Visit(TypeDef type)
        {
            Read(type, () => _typeContainer.GetType(typeof(T)));
        }

        public void Visit(VersionDef type)
        {
            Read(type, () => new TypeDefinition(_typeContainer.GetPureType(typeof(ObjectVersion))));
        }

        public void Visit(ObjectDef obj)
        {
            Read(obj, _typeGetter);
        }

        private void Read(TrueObjectDefinition def, Func<TypeDefinition> type)
        {
            // type() is not called here. It runs inside the factory when the instance visitor
            // creates a prototype, which never happens for a reference.
            var v = new InstanceDefVisitor(_cache, () => _prototypeGetter(type()), _deserializer);
            def.Instance.Accept(v);
            ObjectGetter = v.ObjectGetter;
        }

        private class InstanceDefVisitor : InstanceDefinitionVisitor
        {
            private readonly IDictionary<int, object> _cache;

            private readonly Func<T> _prototypeGetter;

            private readonly SmartDeserializer _deserializer;

            public Func<T> ObjectGetter { get; private set; }

            public InstanceDefVisitor(IDictionary<int, object> cache, Func<T> prototypeGetter, SmartDeserializer deserializer)
            {
                _cache = cache;
                _prototypeGetter = prototypeGetter;
                _deserializer = deserializer;
            }

            public void Visit(Definition def)
            {
                ObjectGetter = GetObject(def.ID);
            }

            public void Visit(Reference reff)
            {
                // The cache lookup waits until the getter is called, so the ID only has to be
                // registered by then, not when the reference is visited.
                ObjectGetter = () => (T)_cache[reff.ID];
            }

            public void Visit(SoleInstance inst)
            {
                ObjectGetter = GetObject();
            }

            private Func<T> GetObject(int id = -1)
            {
                var obj = _prototypeGetter();
                // Only positive IDs are cached. A sole instance (ID -1) and any ID of 0 or less
                // cannot be referred back to.
                if (id > 0)
                {
                    // The object is registered before its body is read, so references met while
                    // reading that body resolve to this same instance.
                    _cache.Add(id, obj);
                }

                // ObjectVersion objects use this fixed version built from 1 and two nulls. All
                // other objects read theirs from the stream now, right after the header and before
                // any body data.
                var version = new ObjectVersion(1, null, null);
                var isVersion = obj is ObjectVersion;

                if (!isVersion)
                {
                    version = _deserializer.ReadObject<ObjectVersion>();
                }

                // Only the body read is deferred; the prototype and its version are captured now.
                return () =>
                {
                    _deserializer.Deserialize(obj, version);
                    return obj;
                };
            }
        }
    }
}
