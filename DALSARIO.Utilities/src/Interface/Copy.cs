/*
 * Copies, clones, compares and hashes IMESSerialize objects by passing them through their own
 * binary form. Serialize writes into a MemoryStream, the stream is rewound, and Deserialize reads
 * it into a new or an existing object. Only what Serialize writes takes part in the copy, the
 * comparison or the hash.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.Utilities.Interface
{
    public static class Copy
    {
        /// <summary>
        /// Writes the list through SerializeHelper's type-aware calls, then reads a new list back
        /// from the same stream.
        /// </summary>
        public static List<T> CreateClone<T>(this List<T> source) where
            T : IMESSerialize
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    SerializeHelper.SerializeWithTypes(source, writer);
                    // The rewind is needed because writing leaves the position at the end. The
                    // reader sits inside the writer's using block, so the stream is still open
                    // while it reads.
                    ms.Seek(0, SeekOrigin.Begin);

                    using (BinaryReader reader = new BinaryReader(ms))
                    {
                        return SerializeHelper.DeserializeListWithTypes<T>(reader);
                    }
                }
            }
        }

        public static T CreateClone<T>(this T source)
            where T : IMESSerialize
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    source.Serialize(writer);
                    ms.Seek(0, SeekOrigin.Begin);

                    using (BinaryReader reader = new BinaryReader(ms))
                    {
                        // Creates an instance of the runtime type rather than T, so a derived
                        // object clones as its own type; that type needs a public parameterless
                        // constructor.
                        T target = (T) Activator.CreateInstance(source.GetType());
                        target.Deserialize(reader);
                        return target;
                    }
                }
            }
        }

        /// <summary>
        /// CopyFrom and CopyTo both pass the source first to CopyObject, so it is always the target
        /// that gets overwritten.
        /// </summary>
        public static void CopyFrom<T>(this T target, T source)
            where T : IMESSerialize
        {
            CopyObject(source, target);
        }

        public static void CopyTo<T>(this T source, T target)
            where T : IMESSerialize
        {
            CopyObject(source, target);
        }

        /// <summary>
        /// The two objects count as equal when their serialized bytes match in length and content;
        /// no reference or Equals check is made.
        /// </summary>
        public static bool SerializeEquals<T>(this T obj, T other)
            where T : IMESSerialize
        {
            byte[] objSerialize;
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    obj.Serialize(writer);
                    objSerialize = ms.ToArray();
                }
            }

            byte[] otherSerialize;
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    other.Serialize(writer);
                    otherSerialize = ms.ToArray();
                }
            }

            obj.SerializeHashCode();

            if(objSerialize.Length != otherSerialize.Length) return false;

            for(int i = 0; i < objSerialize.Length; i++)
            {
                if (objSerialize[i] != otherSerialize[i]) return false;
            }

            return true;
        }

        public static int SerializeHashCode<T>(this T obj) where T : IMESSerialize
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    obj.Serialize(writer);
                }
                int hashCode = 0;
                int shift = 0;
                foreach (byte bt in ms.ToArray())
                {
                    // The shift amounts cycle through 0, 8, 16 and 24, so each byte is XORed into
                    // one of the four bytes of the int. Bytes 01 02 give 0x0201, which is 513.
                    // Equal serialized bytes always give equal hashes.
                    hashCode ^= bt << shift++ % 4 * 8;
                }
                return hashCode;
            }
        }

        /// <summary>
        /// Deserialize fills the existing target from the source's bytes, so references to the
        /// target stay valid.
        /// </summary>
        public static void CopyObject<T>(this T source, T target)
            where T : IMESSerialize
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    source.Serialize(writer);
                    ms.Seek(0, SeekOrigin.Begin);

                    using (BinaryReader reader = new BinaryReader(ms))
                    {
                        target.Deserialize(reader);
                    }
                }
            }
        }
    }
}
