/*
 * Lets objects that serialize themselves through a BinaryWriter and BinaryReader travel inside an
 * IMESSerializer stream. Each object is written into a private memory stream, and those bytes are
 * stored as one byte array; reading wraps the array in a BinaryReader and hands it to the object.
 * Lists put a null flag and a count ahead of the per-item arrays, so ReadLst must mirror WriteLst
 * exactly.
 */
using System.Collections.Generic;
using DALSARIO.Library.Serialization;
using DALSARIO.Utilities.Interface;
using System.IO;

namespace DALSARIO.MiTS.Common.Data.Serialization
{
    public static class LegacySerialization
    {
        public static void WriteLst<T>(this IMESSerializer writer, List<T> obj) where T : IMESSerialize
        {
            // A true flag marks a null list and nothing follows it; ReadLst returns null when it
            // sees that flag.
            writer.Write(obj == null);
            if (obj == null)
                return;

            writer.Write(obj.Count);
            foreach (var i in obj)
            {
                using (var ms = new MemoryStream())
                {
                    using (var bw = new BinaryWriter(ms))
                    {
                        i.Serialize(bw);
                        var data = new byte[ms.Length];
                        // GetBuffer returns the whole backing array, which can be longer than the
                        // data written, so only ms.Length bytes are copied. For example, 5 written
                        // bytes in a 256-byte buffer give a 5-byte array.
                        System.Array.Copy(ms.GetBuffer(), data, ms.Length);
                        writer.Write(data);
                    }
                }
            }
        }

        public static void Write(this IMESSerializer writer, IMESSerialize obj)
        {
            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    obj.Serialize(bw);
                    var data = new byte[ms.Length];
                    System.Array.Copy(ms.GetBuffer(), data, ms.Length);
                    writer.Write(data);
                }
            }
        }

        public static List<T> ReadLst<T>(this IMESDeserializer reader) where T : IMESSerialize, new()
        {
            if (reader.ReadBoolean())
                return null;

            var list = new List<T>();

            var count = reader.ReadInt32();

            for (var j = 0; j < count; ++j)
            {
                list.Add(reader.Read<T>());
            }

            return list;
        }

        public static T Read<T>(this IMESDeserializer reader) where T : IMESSerialize, new()
        {
            // Builds a fresh T with its parameterless constructor and fills it from the next byte
            // array.
            return reader.Read(new T());
        }

        public static T Read<T>(this IMESDeserializer reader, T obj) where T : IMESSerialize
        {
            using (var ms = new MemoryStream(reader.ReadByteArray()))
            {
                using (var br = new BinaryReader(ms))
                {
                    obj.Deserialize(br);
                    return obj;
                }
            }
        }
    }
}
