/*
 * Saves and loads objects of type T as XML files with XmlSerializer, building a new serializer for
 * each call.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace DALSARIO.Utilities
{
    public class XmlSerializerHelper<T>
    {
        public Type _type;
        public XmlSerializerHelper()
        {
            _type = typeof(T);
        }

        /// <summary>
        /// StreamWriter overwrites an existing file. obj should be a T, since XmlSerializer throws
        /// InvalidOperationException for types it was not built for.
        /// </summary>
        public void Save(string path, object obj)
        {
            XmlSerializer xs = new XmlSerializer(_type);

            using (TextWriter writer = new StreamWriter(path))
            {
                xs.Serialize(writer, obj);
            }
        }

        /// <summary>
        /// Returns object, so callers must cast to T. Malformed XML throws
        /// InvalidOperationException.
        /// </summary>
        public object Read(string path)
        {
            object obj;
            XmlSerializer xs = new XmlSerializer(_type);
            using (TextReader reader = new StreamReader(path))
            {
                obj = xs.Deserialize(reader);
            }
            return obj;
        }
    }
}
