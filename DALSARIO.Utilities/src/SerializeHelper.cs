/*
 * Reads and writes IMESSerialize objects and primitive lists with BinaryReader and BinaryWriter. A
 * polymorphic item is written as its runtime type name followed by its own Serialize output. It is
 * read back by resolving that name through CreateObject, which searches the loaded assemblies and
 * caches each hit in a static map, and then by calling Deserialize. Every list and dictionary
 * starts with an Int32 count, so each read method must be paired with its matching write method,
 * in the same order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Utilities
{
    public class SerializeVersionNotFound : Exception
    {
        public SerializeVersionNotFound()
            : base()
        {
        }

        /// <summary>
        /// Builds its message from the number, so 3 gives "3 cannot be found!". The string
        /// constructors also print the message to the console.
        /// </summary>
        public SerializeVersionNotFound(int vers)
            : this("" + vers + " cannot be found!")
        {
        }
        public SerializeVersionNotFound(string message) : base(message)
        {
            System.Console.WriteLine(message);
        }

        public SerializeVersionNotFound(string message, Exception inner) : base(message, inner)
        {
            System.Console.WriteLine(message);
        }
    }

    public static class SerializeHelper
    {
        /// <summary>
        /// Creates T with its public parameterless constructor and lets it read the file. No type
        /// name is read, so the file must come from Save and not from SerializeWithType. A missing
        /// file throws.
        /// </summary>
        public static T Load<T>(string filePath) where T : IMESSerialize
        {
            using (FileStream stream = new FileStream(filePath, FileMode.Open))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                T item = Activator.CreateInstance<T>();

                item.Deserialize(reader);

                return item;
            }
        }

        /// <summary>
        /// FileMode.Create overwrites any existing file. Only the object's own payload is written,
        /// with no type name or count.
        /// </summary>
        public static void Save<T>(T obj, string filePath) where T : IMESSerialize
        {
            using (FileStream stream = new FileStream(filePath, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                obj.Serialize(writer);
            }
        }

        /// <summary>
        /// Layout is an Int32 count followed by each value; DeserializeWithTypesInt reads it back.
        /// The double version below uses the same layout.
        /// </summary>
        public static void SerializeWithTypesInt(List<int> lists, BinaryWriter writer)
        {
            writer.Write(lists.Count);
            foreach (var item in lists)
            {
                writer.Write(item);
            }
        }

        public static void SerializeWithTypesDouble(List<double> lists, BinaryWriter writer)
        {
            writer.Write(lists.Count);
            foreach (var item in lists)
            {
                writer.Write(item);
            }
        }

        /// <summary>
        /// Each string carries a bool presence flag so null entries survive. For example, ["a",
        /// null] writes 2, true, "a", false.
        /// </summary>
        public static void SerializeWithTypesString(List<string> lists, BinaryWriter writer)
        {
            writer.Write(lists.Count);
            foreach (var item in lists)
            {
                writer.Write(item != null);
                if (item != null)
                {
                    writer.Write(item);
                }
            }
        }


        /// <summary>
        /// Reverses SerializeWithTypesString. A negative count makes the List constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static List<string> DeserializeWithTypesString(BinaryReader reader)
        {
            int count = reader.ReadInt32();

            List<string> result = new List<string>(count);

            for (int i = 0; i < count; i++)
            {
                if (reader.ReadBoolean() == true)
                {
                    string value = reader.ReadString();
                    result.Add(value);
                }
                else
                {
                    result.Add(null);
                }
            }

            return result;
        }


        public static List<double> DeserializeWithTypesDouble(BinaryReader reader)
        {
            int count = reader.ReadInt32();

            List<double> result = new List<double>(count);

            for (int i = 0; i < count; i++)
            {
                double value = reader.ReadDouble();
                result.Add(value);
            }

            return result;
        }

        public static List<int> DeserializeWithTypesInt(BinaryReader reader)
        {
            int count = reader.ReadInt32();

            List<int> result = new List<int>(count);

            for (int i = 0; i < count; i++)
            {
                int value = reader.ReadInt32();
                result.Add(value);
            }

            return result;
        }


        /// <summary>
        /// Reads what the Dictionary&lt;T, List&lt;U&gt;&gt; overload of SerializeWithTypes writes:
        /// the count, then for each entry a typed key followed by a count-prefixed typed list. Keys
        /// go in through Add, so if T compares two read keys as equal, Add throws
        /// ArgumentException.
        /// </summary>
        public static Dictionary<T, List<U>> DeserializeWithTypes2<T, U>(BinaryReader reader) where T : Interface.IMESSerialize where U : Interface.IMESSerialize
        {
            int count = reader.ReadInt32();

            Dictionary<T, List<U>> result = new Dictionary<T, List<U>>(count);

            for (int i = 0; i < count; i++)
            {
                T key = SerializeHelper.CreateObject<T>(reader.ReadString());
                key.Deserialize(reader);
                List<U> list = DeserializeListWithTypes<U>(reader);
                result.Add(key, list);
            }

            return result;
        }

        /// <summary>
        /// Pairs with the Dictionary&lt;T, U&gt; overload: each entry is a typed key followed by a
        /// typed value.
        /// </summary>
        public static Dictionary<T, U> DeserializeWithTypes<T, U>(BinaryReader reader) where T : Interface.IMESSerialize where U : Interface.IMESSerialize
        {
            int count = reader.ReadInt32();

            Dictionary<T, U> result = new Dictionary<T, U>(count);

            for (int i = 0; i < count; i++)
            {
                T key = SerializeHelper.CreateObject<T>(reader.ReadString());
                key.Deserialize(reader);
                U u = SerializeHelper.CreateObject<U>(reader.ReadString());
                u.Deserialize(reader);
                result.Add(key, u);
            }

            return result;
        }


        /// <summary>
        /// Each value is written through the List&lt;T&gt; extension below, so the dictionary is
        /// read back with DeserializeWithTypes2.
        /// </summary>
        public static void SerializeWithTypes<T, U>(Dictionary<T, List<U>> dictionaries, BinaryWriter writer) where T : Interface.IMESSerialize where U : Interface.IMESSerialize
        {
            writer.Write(dictionaries.Count);
            foreach (var item in dictionaries)
            {
                SerializeWithType(item.Key, writer);
                SerializeWithTypes(item.Value, writer);
            }
        }

        public static void SerializeWithTypes<T, U>(Dictionary<T, U> dictionaries, BinaryWriter writer) where T : Interface.IMESSerialize where U : Interface.IMESSerialize
        {
            writer.Write(dictionaries.Count);
            foreach (var item in dictionaries)
            {
                SerializeWithType(item.Key, writer);
                SerializeWithType(item.Value, writer);
            }
        }

        /// <summary>
        /// Every item is type-tagged separately, so a List&lt;Base&gt; can hold mixed derived types
        /// and they load back as those types.
        /// </summary>
        public static void SerializeWithTypes<T>(this List<T> lists, BinaryWriter writer) where T : Interface.IMESSerialize
        {
            writer.Write(lists.Count);
            foreach (var item in lists)
            {
                SerializeWithType<T>(item, writer);
            }
        }

        /// <summary>
        /// Writes the runtime type's ToString(), which for ordinary types is the
        /// namespace-qualified name. On reading, CreateObject must find that name in a loaded
        /// assembly.
        /// </summary>
        public static void SerializeWithType<T>(T item, BinaryWriter writer) where T : Interface.IMESSerialize
        {
            writer.Write(item.GetType().ToString());
            item.Serialize(writer);
        }

        public static List<T> DeserializeListWithTypes<T>(this BinaryReader reader) where T : Interface.IMESSerialize
        {
            var tempList = new List<T>();

            DeserializeListWithTypes(reader, tempList);

            return tempList;
        }

        /// <summary>
        /// Clears the list first, so its earlier contents are lost, and if reading fails part-way
        /// the list holds only the items read so far.
        /// </summary>
        public static void DeserializeListWithTypes<T>(BinaryReader reader, IList<T> existingList) where T : Interface.IMESSerialize
        {
            existingList.Clear();

            int itemCount = reader.ReadInt32();
            for (int i = 0; i < itemCount; i++)
            {
                T item = SerializeHelper.CreateObject<T>(reader.ReadString());
                item.Deserialize(reader);
                existingList.Add(item);
            }
        }

        public static T DeserializeWithType<T>(BinaryReader reader) where T : Interface.IMESSerialize
        {
            T item = SerializeHelper.CreateObject<T>(reader.ReadString());
            item.Deserialize(reader);
            return item;
        }

        /// <summary>
        /// Maps a stored type name to its resolved Type and is shared by all calls. Only successful
        /// lookups are stored, so an unknown name rescans every assembly each time.
        /// </summary>
        static Dictionary<string, Type> _typeMap = new Dictionary<string, Type>();

        /// <summary>
        /// Assemblies are searched in the order the AppDomain returns them, with a case-insensitive
        /// GetType, and the first match wins. The type must be assignable to T and have a public
        /// parameterless constructor. An unknown or incompatible name throws TypeAccessException.
        /// </summary>
        public static T CreateObject<T>(string typeName) where T : Interface.IMESSerialize
        {
            Type type = null;
            if (_typeMap.TryGetValue(typeName, out var cachedType))
            {
                type = cachedType;
            }
            else
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = asm.GetType(typeName, false, true);
                    if (t != null)
                    {
                        _typeMap.Add(typeName, t);
                        type = t;
                        break;
                    }
                }
            }

            if (type == null)
            {
                throw new TypeAccessException("Unable to find type " + typeName);
            }

            // A name that resolves to a type not implementing T fails here, not later in the cast.
            if (!typeof(T).IsAssignableFrom(type))
            {
                throw new TypeAccessException("Type " + typeName + " is not compatible with " + typeof(T));
            }

            return (T)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Writes a presence flag first: null takes one false byte, and 2.5 takes true followed by
        /// 8 bytes. DeserializeNullableDouble reads it back.
        /// </summary>
        public static void Serialize(BinaryWriter writer, double? nullableDouble)
        {
            writer.Write(nullableDouble != null);
            if (nullableDouble != null)
            {
                writer.Write(nullableDouble.Value);
            }
        }

        public static double? DeserializeNullableDouble(BinaryReader reader)
        {
            if (reader.ReadBoolean())
            {
                return reader.ReadDouble();
            }

            return null;
        }
    }
}
