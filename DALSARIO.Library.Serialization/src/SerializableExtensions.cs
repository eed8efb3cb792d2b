/*
 * Copies state between two existing objects of the same type in one of two ways. CopyFrom, CopyTo
 * and CreateClone round-trip the source through a shared binary serializer into the target.
 * ShallowCopyFrom walks properties by reflection, assigning value and string properties and
 * recursing into class-typed properties and list elements. A per-thread list of targets in
 * progress stops that recursion from revisiting an object already being copied. The instantiator
 * and the serializer are kept paired, so clones and deserialized members are created the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DALSARIO.Library.Serialization.Binary;
using DALSARIO.Library.Serialization.Core;

namespace DALSARIO.Library.Serialization
{
    public static class SerializableExtensions
    {
        /// <summary>
        /// Shared by every serializer-based copy; it is rebuilt whenever Instantiator is set.
        /// </summary>
        private static ISerializer<BinaryWriter, BinaryReader> _serializer = new Serializer<BinaryWriter, BinaryReader>(new BinarySerializationConfig(), null, null);

        private static IClassInstantiator _instantiator = new DefaultClassInstantiator();

        // Targets currently being copied on this thread, so cyclic references are not followed again.
        [ThreadStatic]
        private static List<object> _copying;

        public static IClassInstantiator Instantiator
        {
            get { return _instantiator; }
            // Replaces the serializer as well, so deserialization creates members with the same
            // instantiator that CreateClone uses.
            set
            {
                _instantiator = value;
                _serializer = new Serializer<BinaryWriter, BinaryReader>(new BinarySerializationConfig(), value, null);
            }
        }


        public static T CreateClone<T>(this T source) where T : IMESSerializable
        {
            // The clone is created empty from the runtime type of source, not from T, and then
            // filled through a serialize/deserialize round trip.
            T clone = Instantiator.Create<T>(new Core.Types.TypeDefinition(source.GetType(), new Core.Types.TypeDefinitionContainer()));
            CopyTo(source, clone);
            return clone;
        }

        public static void ShallowCopyFrom<T>(this T target, T source)
        {
            if (_copying == null)
                _copying = new List<object>();
            // A target already on this thread's in-progress list is left alone, which ends
            // recursion through cyclic references.
            if (_copying.Any(o => ReferenceEquals(o, target)))
                return;
            _copying.Add(target);
            try
            {
            // Static and non-public properties are included, and indexers are skipped because
            // GetValue would need index arguments.
            foreach (var prop in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
            {
                if (prop.GetIndexParameters().Length > 0)
                    continue;

                if (prop.PropertyType.IsValueType ||
                        prop.PropertyType == typeof(string) ||
                        prop.PropertyType == typeof(double))
                {
                    if (prop.CanWrite)
                        prop.SetValue(target, prop.GetValue(source));
                }
                else
                {
                    if (prop.PropertyType.IsGenericType)
                    {
                        if (prop.PropertyType.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)))
                        {
                            dynamic sourceList = prop.GetValue(source);
                            dynamic targetList = prop.GetValue(target);
                            // A null list on either side leaves the target's property untouched.
                            if (sourceList == null || targetList == null)
                                continue;

                            // Entries present in both lists are updated in place rather than
                            // replaced, so existing item instances keep their identity; value and
                            // string entries are assigned.
                            for (int i = 0; i < targetList.Count; i++)
                            {
                                if (i < sourceList.Count && (sourceList[i] is ValueType || sourceList[i] is string))
                                    targetList[i] = sourceList[i];
                                else if (i < sourceList.Count)
                                    ShallowCopyFrom(targetList[i], sourceList[i]);
                            }

                            // Example: with 2 target items and 4 source items, items 0–1 are
                            // updated in place and items 2–3 are appended as the same instances
                            // the source holds, not as copies.
                            if (targetList.Count < sourceList.Count)
                            {
                                for (int i = targetList.Count; i < sourceList.Count; i++)
                                    targetList.Add(sourceList[i]);
                                continue;
                            }

                            // Example: with 5 target items and 3 source items, the first 3 are
                            // updated and the last 2 are removed; equal counts remove nothing.
                            RemoveRange(targetList, (targetList.Count - sourceList.Count));
                            continue;
                        }
                    }

                    if (prop.PropertyType.IsClass)
                    {
                        dynamic sourceObj = prop.GetValue(source);
                        dynamic targetObj = prop.GetValue(target);

                        // Only existing objects are updated, so a null source value never clears
                        // the target's value, and a null target value is never filled.
                        if (sourceObj != null && targetObj != null)
                            ShallowCopyFrom(targetObj, sourceObj);
                    }
                }
            }
            }
            finally
            {
                // Removing the last entry is correct because nested calls add and remove targets
                // in stack order.
                _copying.RemoveAt(_copying.Count - 1);
            }
        }

        private static void RemoveRange(dynamic targetList, int count)
        {
            // Removes from the end, so a count of zero or less removes nothing.
            for (int i = 0; i < count; i++)
                targetList.RemoveAt(targetList.Count-1);
        }

        public static void CopyFrom<T>(this T target, T source)
            where T : IMESSerializable
        {
            CopyObject(source, target);
        }

        public static void CopyTo<T>(this T source, T target)
            where T : IMESSerializable
        {
            CopyObject(source, target);
        }

        private static void CopyObject<T>(T source, T target)
            where T : IMESSerializable
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    _serializer.Serialize(source, writer);
                    // Rewinding is required, because after writing, the stream position sits at
                    // the end and the reader would find no data.
                    stream.Seek(0, SeekOrigin.Begin);
                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        _serializer.Deserialize(reader, target);
                    }
                }
            }
        }
    }
}
