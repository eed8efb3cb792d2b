/*
 * Configures serialization to LINQ to XML containers. Writing wraps all content in a Root element,
 * while reading uses a Root child if one exists and the container itself otherwise, so both
 * wrapped and unwrapped XML are accepted. Write and Read connect these to files through a
 * caller-supplied action.
 */
using DALSARIO.Library.Serialization.Core;
using DALSARIO.Library.Serialization.Core.Deserialization;
using DALSARIO.Library.Serialization.Core.Serialization;
using DALSARIO.Library.Serialization.TypeMapping;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DALSARIO.Library.Serialization.XML
{
    public class XMLSerializationConfig : ISerializationConfig<XContainer, XContainer>
    {
        public ISerializationRoot GetSerializer(XContainer writer)
        {
            var root = new XElement("Root");
            // When writer is an XDocument, Root becomes its single root element, so the document
            // must not already have one.
            writer.Add(root);
            return new SerializationRoot<List<IXMLElement>, XContainer>(new XMLDataSerializer(), root);
        }

        public IDeserializationRoot GetDeserializer(XContainer reader, IClassInstantiator instantiator, ILegacyMapping typeMapping)
        {
            // Element looks only at direct children.
            var root = reader.Element("Root");
            if (root != null)
            {
                reader = root;
            }

            return new DeserializationRoot(new XMLDataDeserializer(reader), instantiator, typeMapping);
        }

        public void Write(IMESSerializable obj, string file, Action<IMESSerializable, XContainer> serializeAction)
        {
            var document = new XDocument();
            serializeAction(obj, document);
            document.Save(file);
        }

        public T Read<T>(string file, Func<XContainer, T> deserializeAction) where T : IMESSerializable
        {
            var doc = XDocument.Load(file);

            return Read(doc, deserializeAction);
        }

        public T Read<T>(XContainer doc, Func<XContainer, T> deserializeAction) where T : IMESSerializable
        {
            return deserializeAction(doc);
        }
    }
}
