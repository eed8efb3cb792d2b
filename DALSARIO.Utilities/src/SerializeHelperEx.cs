/*
 * Extension methods that write and read type-tagged IMESSerialize sequences through
 * IMESSerializeHelper. Each item uses the same layout as SerializeHelper.SerializeWithType: type
 * name, then payload.
 */
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.Utilities
{
    public static class SerializeHelperEx
    {
        public static void WriteWithType<T>(
            this System.IO.BinaryWriter writer,
            IEnumerable<T> itemList)
            where T : IMESSerialize
        {
            IMESSerializeHelper.Write<T>(
                writer,
                itemList,
                item =>
                {
                    writer.Write(item.GetType().ToString());
                    item.Serialize(writer);
                });
        }

        /// <summary>
        /// Before the type is resolved, a stored name found as a key in legacyMapper is replaced by
        /// its mapped value, so stored data can be pointed at a different type name. With a null
        /// mapper, names are used as written.
        /// </summary>
        public static List<T> ReadListWithType<T>(
            this System.IO.BinaryReader reader,
            Dictionary<string, string> legacyMapper = null)
            where T : IMESSerialize
        {
            return IMESSerializeHelper.ReadList<T>(
                reader,
                () =>
                {
                    string type = reader.ReadString();
                    if (legacyMapper != null && legacyMapper.ContainsKey(type))
                    {
                        type = legacyMapper[type];
                    }
                    T item = SerializeHelper.CreateObject<T>(type);
                    item.Deserialize(reader);
                    return item;
                });
        }
    }
}
