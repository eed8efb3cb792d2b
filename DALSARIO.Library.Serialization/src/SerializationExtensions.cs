/*
 * Chooses, per CLR type, how a value is written to an IMESSerializer and read back from an
 * IMESDeserializer, and exposes extension methods for lists, dictionaries, nullable doubles, enums
 * and other IConvertible values. GetSerializationMethod and GetDeserializationMethod build a
 * strategy the first time a type is asked for and cache it per Type. List and dictionary types are
 * bound by reflection to this class's own generic Write, ReadList or ReadDictionary overloads.
 * Exact primitive types are bound to the matching IMESSerializer or IMESDeserializer member, and
 * other IConvertible types go to the number or enum paths. The collection methods call back into
 * these lookups for element, key and value strategies, so nested collections resolve recursively.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.Library.Serialization.Utilities;
using Action = System.Action;

namespace DALSARIO.Library.Serialization {
    /// <summary>
    /// Static registry that maps CLR types to serialization and deserialization strategies. Lookups
    /// are built once per type and cached in concurrent dictionaries, so threads can look them up
    /// at the same time.
    /// </summary>
    public static class SerializationExtensions {
        /// <summary>
        /// Keyed by the type asked for; a miss is built first and then stored with the indexer, so
        /// two threads that miss on the same type together both build one and the later store wins.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, ISerializationMethod> SerializationMethods = new ConcurrentDictionary<Type, ISerializationMethod>();
        private static readonly ConcurrentDictionary<Type, IDeserializationMethod> DeserializationMethods = new ConcurrentDictionary<Type, IDeserializationMethod>();
        /// <summary>
        /// For each serializable type T, holds the ReadObject&lt;T&gt; methods already closed by
        /// reflection, one per deserializer class, told apart by ReflectedType.
        /// </summary>
        private static readonly IDictionary<Type, ConcurrentBag<MethodInfo>> ObjectDeserializationMethods = new ConcurrentDictionary<Type, ConcurrentBag<MethodInfo>>();

        private static ISerializationMethod GetSerializationMethod<T>() {
            return GetSerializationMethod<T>(typeof(T));
        }

        private static ISerializationMethod GetSerializationMethod(Type t) {
            // Closes the generic over object; in the serialization path the type argument plays no
            // part and only t is used.
            return GetSerializationMethod<object>(t);
        }

        private static ISerializationMethod GetSerializationMethod<T>(Type t) {
            if (!SerializationMethods.TryGetValue(t, out var method)) {
                if (t.IsGenericType) {
                    // The generic definition is tested by interface name, so List<> matches
                    // through its non-generic IList and Dictionary<,> through IDictionary; a
                    // generic type matching neither falls through to the primitive and
                    // IConvertible checks below.
                    if (t.GetGenericTypeDefinition().GetInterface("IList") != null
                        || t.GetGenericTypeDefinition().GetInterface("IDictionary") != null) {
                        // Picks the public Write overload with as many type parameters as t has
                        // type arguments and exactly two parameters, the extension target plus the
                        // collection: List<int> gets Write<T>(serializer, IList<T>) closed to
                        // Write<int>, and Dictionary<string, int> gets Write<K, V>(serializer,
                        // IDictionary<K, V>). Single throws if no overload or several overloads
                        // fit, so another two-parameter generic Write of the same arity would
                        // break this lookup.
                        method = new GenericSerializationMethod(typeof(SerializationExtensions).GetMethods()
                            .Single(m => ("Write" == m.Name &&
                                        (m.GetGenericArguments().Length == t.GetGenericArguments().Length) &&
                                        (m.GetParameters().Length == 2)))
                            .MakeGenericMethod(t.GetGenericArguments()));
                    }
                }

                if (method == null) {
                    // Looks for an IMESSerializer.Write whose single parameter is exactly t, so
                    // only types with a dedicated writer take the primitive path.
                    var writeMethod = typeof(IMESSerializer).GetMethod("Write", new[] { t });
                    if (writeMethod != null) {
                        method = new PrimitiveSerializationMethod(writeMethod);
                    } else if (typeof(IConvertible).IsAssignableFrom(t)) {
                        // Types such as enums that lack an exact writer go through the Write
                        // method group; the delegate type of the ConvertibleSerializationMethod
                        // constructor decides which overload is bound.
                        method = new ConvertibleSerializationMethod(Write);
                    } else {
                        throw new ArgumentException("Cannot serialize type " + t);
                    }
                }

                SerializationMethods[t] = method;
            }
            return method;
        }

        private static IDeserializationMethod GetDeserializationMethod<T>() {
            return GetDeserializationMethod<T>(typeof(T));
        }

        private static IDeserializationMethod GetDeserializationMethod(Type t) {
            return GetDeserializationMethod<object>(t);
        }

        private static IDeserializationMethod GetDeserializationMethod<T>(Type t) {
            if (!DeserializationMethods.TryGetValue(t, out var method)) {
                // Tested before the generic branch, so a generic type that implements
                // IMESSerializable is read as an object, not as a list or dictionary.
                if (typeof(IMESSerializable).IsAssignableFrom(t)) {
                    method = new DelegateDeserializationMethod<T>(ReadSerializableObject<T>);
                } else if (t.IsGenericType) {
                    string methodName = null;
                    if (t.GetGenericTypeDefinition().GetInterface("IList") != null) {
                        methodName = "ReadList";
                    }
                    // Both checks run and the dictionary check comes second, so a definition
                    // implementing both interfaces maps to ReadDictionary.
                    if (t.GetGenericTypeDefinition().GetInterface("IDictionary") != null) {
                        methodName = "ReadDictionary";
                    }

                    if (methodName != null) {
                        // Binds ReadList<T> or ReadDictionary<K, V>, the overload whose only
                        // parameter is the deserializer, closed over t's type arguments; Single
                        // throws if that shape stops being unique.
                        method = new GenericDeserializationMethod(typeof(SerializationExtensions).GetMethods()
                            .Single(m => (m.Name == methodName &&
                                        (m.GetGenericArguments().Length == t.GetGenericArguments().Length) &&
                                        (m.GetParameters().Length == 1)))
                            .MakeGenericMethod(t.GetGenericArguments()));
                    } else {
                        throw new ArgumentException("Cannot deserialize type " + t);
                    }
                } else {
                    // Takes the first IMESDeserializer member whose return type is exactly t, for
                    // example ReadInt32 for int; the order GetMethods returns decides if several
                    // members share a return type.
                    foreach (MethodInfo m in typeof(IMESDeserializer).GetMethods()) {
                        if (m.ReturnType == t) {
                            method = new PrimitveDeserializationMethod(m);
                            break;
                        }
                    }
                    if (method == null) {
                        if (typeof(IConvertible).IsAssignableFrom(t)) {
                            // IConvertible types without a dedicated reader, such as enums, are
                            // routed to the ReadEnum overload with one type parameter, closed over
                            // t.
                            method = new GenericDeserializationMethod(typeof(SerializationExtensions).GetMethods()
                                .Single(m => ((m.Name == "ReadEnum") && (m.GetGenericArguments().Length == 1)))
                                .MakeGenericMethod(t));
                            
                        } else {
                            throw new ArgumentException("Cannot deserialize type " + t);
                        }
                    }
                }
                DeserializationMethods[t] = method;
            }
            return method;
        }

        private static T ReadSerializableObject<T>(IMESDeserializer serializer) {
            // Reuses a ReadObject<T> already closed for this deserializer's runtime class; if T
            // has no bag yet, one is created here, and with no match the method is made, added and
            // invoked so the next call with the same deserializer class finds it.
            if (ObjectDeserializationMethods.TryGetValue(typeof(T), out var methodInfos)) {
                var readSerializableObjectMethod = methodInfos.FirstOrDefault(m1 => m1.ReflectedType == serializer.GetType());
                if (readSerializableObjectMethod != null) {
                    return (T) readSerializableObjectMethod.Invoke(serializer, null);
                }
            } else {
                ObjectDeserializationMethods[typeof(T)] = new ConcurrentBag<MethodInfo>();
            }

            var method = MakeMethod<T>(serializer);

            ObjectDeserializationMethods[typeof(T)].Add(method);
            return (T) method.Invoke(serializer, null);
        }

        private static MethodInfo MakeMethod<T>(IMESDeserializer serializer) {
            // The method-group delegate only serves to reach the generic ReadObject definition;
            // GetGenericMethodDefinition then lets it be closed over the T the caller needs.
            Func<IMESSerializable> func = serializer.ReadObject<IMESSerializable>;
            var method = func.Method.GetGenericMethodDefinition();
            method = method.MakeGenericMethod(typeof(T));
            return method;
        }

        public static void Write<T>(this IMESSerializer serializer, IList<T> list, ISerializationMethod serializationMethod) {
            // A null list is written as a null serializable object, which ReadList turns back into
            // null through its null-conditional.
            if (list == null) {
                serializer.Write((IMESSerializable) null);
                return;
            }

            // A caller-supplied element strategy wins; otherwise the cached strategy for T is
            // used, which recurses for nested lists.
            var valueSerializationMethod = serializationMethod ?? GetSerializationMethod<T>();

            serializer.Write(new SerializableList<T>(list, valueSerializationMethod));
        }

        public static void Write<T>(this IMESSerializer serializer, IList<T> list) {
            serializer.Write(list, null);
        }

        public static IList<T> ReadList<T>(this IMESDeserializer deserializer, IDeserializationMethod deserializationMethod) {
            var deserMethod = deserializationMethod ?? GetDeserializationMethod<T>();
            // The SerializableList is passed in as the object to fill; if ReadObject returns null,
            // the result is a null list rather than an exception.
            return deserializer.ReadObject(new SerializableList<T>(deserMethod))?.List;
        }

        public static IList<T> ReadList<T>(this IMESDeserializer deserializer) {
            return deserializer.ReadList<T>(null);
        }

        public static void ReadDictionaryIntoCollection<K, V>(this IMESDeserializer deserializer, IDictionary<K, V> dictionary, IDeserializationMethod valueDeserializationMethod = null) {
            // The target is emptied before the read, so if the read throws the dictionary stays
            // empty, and a null dictionary from the stream makes the foreach throw after the
            // clear.
            dictionary.Clear();
            foreach (var entry in deserializer.ReadDictionary<K, V>(valueDeserializationMethod)) {
                dictionary.Add(entry.Key, entry.Value);
            }
        }

        public static void ReadListIntoCollection<T>(this IMESDeserializer deserializer, ICollection<T> collection,
            IDeserializationMethod deserializationMethod = null) {
            // Cleared before reading, with the same consequences on a failed or null read as the
            // dictionary version above.
            collection.Clear();
            foreach (var entry in deserializer.ReadList<T>(deserializationMethod)) {
                collection.Add(entry);
            }
        }

        public static void ReadListIntoCollection<T>(this IMESDeserializer deserializer, ReadOnlyCollection<T> readOnlyCollection, Action<T, T> updateAction) {
            var deserializedCollection = new List<T>();
            deserializer.ReadListIntoCollection(deserializedCollection);
            // Pairs items by index, deserialized item first and existing item second; the stream
            // must hold at least readOnlyCollection.Count items or the indexer throws, and extra
            // items are ignored.
            for (var i = 0; i < readOnlyCollection.Count; i++) {
                var o = readOnlyCollection[i];
                updateAction(deserializedCollection[i], o);
            }
        }

        public static void Write<K, V>(this IMESSerializer serializer, IDictionary<K, V> dict) {
            serializer.Write(dict, null);
        }

        // Writes nullable double like a proper surrogate would
        public static void Write(this IMESSerializer serializer, double? val) {
            // The presence flag comes first, so ReadDoubleNullable reads a Boolean and reads a
            // Double only when that flag was true.
            serializer.Write(val.HasValue);
            if (val.HasValue) {
                serializer.Write(val.Value);
            }
        }

        public static void Write<K, V>(this IMESSerializer serializer, IDictionary<K, V> dict, ISerializationMethod valueSerializationMethod) {
            if (dict == null) {
                serializer.Write((IMESSerializable) null);
                return;
            }

            // Keys always use the cached strategy for K; only the value strategy can be overridden
            // by the caller.
            var keySerializationMethod = GetSerializationMethod<K>();
            var valSerializationMethod = valueSerializationMethod ?? GetSerializationMethod<V>();

            serializer.Write(new SerializableDictionary<K, V>(dict, new SerializableDictionary<K, V>.Config {
                SerializeKey = keySerializationMethod,
                SerializeValue = valSerializationMethod,
            }));
        }

        public static IDictionary<K, V> ReadDictionary<K, V>(this IMESDeserializer deserializer) {
            return ReadDictionary<K, V>(deserializer, null);
        }

        public static void ReadDictionary<K, V>(this IMESDeserializer deserializer, IDictionary<K, V> prototype, IDeserializationMethod valueDeserializationMethod) {
            var newDict = deserializer.ReadDictionary<K, V>(valueDeserializationMethod);
            // Unlike ReadDictionaryIntoCollection, the read finishes before the prototype is
            // cleared, so a failed read leaves the prototype unchanged.
            prototype.Clear();
            foreach (var entry in newDict) {
                prototype.Add(entry.Key, entry.Value);
            }
        }

        public static IDictionary<K, V> ReadDictionary<K, V>(this IMESDeserializer deserializer, IDeserializationMethod valueDeserializationMethod) {
            var keyDeserializationMethod = GetDeserializationMethod<K>();
            var valDeserializationMethod = valueDeserializationMethod ?? GetDeserializationMethod<V>();

            var serializable = deserializer.ReadObject(new SerializableDictionary<K, V>(new SerializableDictionary<K, V>.Config {
                DeserializeKey = keyDeserializationMethod,
                DeserializeValue = valDeserializationMethod,
            }));

            return serializable?.Dictionary;
        }

        // Writes numbers!
        public static void Write(this IMESSerializer serializer, IConvertible num) {
            if (!IsSerializable(num)) {
                throw new ArgumentException("Cannot serialize type " + num.GetType());
            }

            // Converts to the CLR type named by the type code, so an enum with int underlying type
            // becomes a boxed int and uses the cached int writer; a null num throws in
            // IsSerializable.
            var val = Convert.ChangeType(num, num.GetTypeCode());
            GetSerializationMethod(val.GetType()).Serialize(serializer, val);
        }

        public static void WriteEnum<T>(this IMESSerializer serializer, T enumValue) where T : Enum {
            if (!IsSerializable(enumValue)) {
                throw new ArgumentException("Cannot serialize type " + typeof(T));
            }
            var type = Enum.GetUnderlyingType(typeof(T));
            // Example: for an enum backed by byte, the value 2 becomes byte 2 and is written with
            // the byte writer, so the stored form carries no enum name.
            var val = Convert.ChangeType(enumValue, type);
            GetSerializationMethod(type).Serialize(serializer, val);
        }

        public static T ReadEnumValue<T>(this IMESDeserializer deserializer) where T : Enum {
            if (!IsSerializable(default(T))) {
                throw new ArgumentException("Cannot deserialize type " + typeof(T));
            }

            // Reads with the underlying type's reader and rebuilds the enum with Enum.ToObject, so
            // a number with no named member still yields a T with that value.
            var value = GetDeserializationMethod(Enum.GetUnderlyingType(typeof(T))).Deserialize(deserializer);
            if (value == null) {
                return default;
            }

            return (T)Enum.ToObject(typeof(T), value);
        }

        [Obsolete("This method is obsolete. Use ReadEnumValue instead.")]
        public static T ReadEnum<T>(this IMESDeserializer deserializer) where T : IConvertible {
            T typeInstance = default;
            if (!IsSerializable(typeInstance)) {
                throw new ArgumentException("Cannot deserialize type " + typeof(T));
            }

            // The reader is found by converting default(T) to its type code's type; for a
            // reference type such as string, default(T) is null and IsSerializable above already
            // throws.
            return (T)GetDeserializationMethod(Convert.ChangeType(typeInstance, typeInstance.GetTypeCode()).GetType()).Deserialize(deserializer);
        }

        public static double? ReadDoubleNullable(this IMESDeserializer deserializer) {
            return !deserializer.ReadBoolean() ? null : deserializer.ReadDouble();
        }

        private static bool IsSerializable(IConvertible convertible) {
            // DateTime, DBNull, Empty and Object type codes are rejected; every other type code,
            // including Boolean, Char and String, counts as serializable.
            switch (convertible.GetTypeCode()) {
                case TypeCode.DateTime:
                case TypeCode.DBNull:
                case TypeCode.Empty:
                case TypeCode.Object:
                    return false;
                default:
                    return true;
            }
        }
    }
}
