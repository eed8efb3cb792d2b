/*
 * Extension methods that write and read a binary layout for nullable objects, nullable doubles,
 * lists and enums. A nullable value or a list starts with a bool presence flag followed by its
 * data. A list's data is an Int32 count followed by its items, and an enum is written as an Int32.
 * Reads must follow the same order and use the matching overload as the writes that produced the
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.Utilities.Interface
{
    public static class IMESSerializeHelper
    {
        /// <summary>
        /// The action must write the item itself; when the item is null, only the false flag is
        /// written.
        /// </summary>
        public static void Write<T>(this BinaryWriter writer, T item, Action serializeAction) where T : class
        {
            writer.Write(item != null);
            if (item != null)
            {
                serializeAction();
            }
        }

        public static T Read<T>(this BinaryReader reader, Func<T> deserializeAction) where T : class
        {
            if (!reader.ReadBoolean())
                return null;
            
            return deserializeAction();
        }


        public static void Write(this BinaryWriter writer, List<double> doubleArray)
        {
            writer.Write(doubleArray, item => { writer.Write(item); });
        }

        public static void Write<T>(this BinaryWriter writer, IEnumerable<T> itemList) where T : IMESSerialize
        {
            writer.Write(itemList, item => { item.Serialize(writer); });
        }

        /// <summary>
        /// itemList is enumerated twice, once by Count() and once by foreach, so it must yield the
        /// same items both times. A null list writes only false, and an empty list writes true
        /// followed by 0.
        /// </summary>
        public static void Write<T>(this BinaryWriter writer, IEnumerable<T> itemList, Action<T> individualWriteAction)
        {
            writer.Write(itemList != null);
            if (itemList != null)
            {
                writer.Write(itemList.Count());
                foreach (var item in itemList)
                {
                    individualWriteAction(item);
                }
            }
        }

        public static List<double> ReadListDouble(this BinaryReader reader)
        {
            return reader.ReadList(() => reader.ReadDouble());
        }

        public static List<T> ReadList<T>(this BinaryReader reader) where T : IMESSerialize
        {
            return reader.ReadList(() =>
            {
                // Creates the declared T, not a derived type, so T needs a public parameterless
                // constructor.
                var item = Activator.CreateInstance<T>();
                item.Deserialize(reader);
                return item;
            });
        }

        public static List<T> ReadList<T>(this BinaryReader reader, Func<T> individualReadAction)
        {
            // A false flag gives null, which stays distinct from an empty list; a count of zero or
            // less gives an empty list.
            if (!reader.ReadBoolean())
            {
                return null;
            }

            var count = reader.ReadInt32();
            var itemList = new List<T>();
            for (int i = 0; i < count; i++)
            {
                T item = individualReadAction();
                itemList.Add(item);
            }

            return itemList;
        }
        
        public static void Write(this BinaryWriter writer, double? value)
        {
            writer.Write(value.HasValue);
            if (value.HasValue)
            {
                writer.Write(value.Value);
            }
        }

        public static void Write<T>(this BinaryWriter writer, T item) where T : IMESSerialize
        {
            // For a value type T the item is never null, so the flag is always true.
            writer.Write(item != null);
            if (item != null)
            {
                item.Serialize(writer);
            }
        }

        public static void WriteEnum<T>(this BinaryWriter writer, T enumeration) where T : Enum
        {
            // The cast through object works only when the enum's underlying type is int; any other
            // underlying type throws InvalidCastException, and the same holds for ReadEnum.
            writer.Write((int)((object)enumeration));
        }

        public static T ReadEnum<T>(this BinaryReader reader) where T : Enum
        {
            return (T)(object)reader.ReadInt32();
        }

        public static double? ReadDoubleNullable(this BinaryReader reader)
        {
            return reader.ReadBoolean() ? reader.ReadDouble() : null;
        }

        /// <summary>
        /// A false flag gives default(T), which is null for reference types.
        /// </summary>
        public static T Read<T>(this BinaryReader reader) where T : IMESSerialize
        {
            if (!reader.ReadBoolean())
                return default(T);

            var item = Activator.CreateInstance<T>();
            item.Deserialize(reader);
            return item;
        }

        /// <summary>
        /// Fills the given instance in place; on a false flag it is left unchanged.
        /// </summary>
        public static void Read<T>(this BinaryReader reader, T protoType) where T : IMESSerialize
        {
            if (!reader.ReadBoolean())
                return;

            protoType.Deserialize(reader);
        }
    }
}
