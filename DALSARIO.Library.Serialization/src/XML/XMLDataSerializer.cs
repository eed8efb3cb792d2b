/*
 * Turns primitive values and object headers into XML elements for the serialization core, each
 * value as one element whose tag names its type and whose text holds the value. Object headers
 * come from a visitor: the definition kind picks the tag (Null, Type, Version or Object), and the
 * instance kind decides whether an ID attribute is added. The tag names and text formats have to
 * match XMLDataDeserializer, which reads by exact tag and parses with Convert.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALSARIO.Library.Serialization.Core;
using DALSARIO.Library.Serialization.Core.ObjectDefinitions;
using DALSARIO.Library.Serialization.Core.Serialization;
using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.XML {
    public class XMLDataSerializer : IDataSerializer<List<IXMLElement>, XContainer> {
        /// <summary>
        /// Definition and Reference both write the same ID attribute; the reader tells them apart
        /// only by whether the element ends up with children.
        /// </summary>
        private class ObjectDefinitionWriter : ObjectDefinitionVisitor<XElement>, InstanceDefinitionVisitor<XAttribute> {
            public XElement Visit(NullDef nul) {
                return new XElement("Null");
            }

            public XElement Visit(TypeDef type) {
                return CreateElement("Type", type);
            }

            public XElement Visit(VersionDef version) {
                return CreateElement("Version", version);
            }

            public XElement Visit(ObjectDef obj) {
                return CreateElement("Object", obj);
            }

            private XElement CreateElement(string tag, TrueObjectDefinition def) {
                var elem = new XElement(tag);

                // The instance visitor returns null for a sole instance, so that header gets no ID
                // attribute.
                var inst = def.Instance.Accept(this);
                if (inst != null) {
                    elem.Add(inst);
                }

                return elem;
            }

            public XAttribute Visit(Definition def) {
                return new XAttribute("ID", def.ID);
            }

            public XAttribute Visit(Reference reff) {
                return new XAttribute("ID", reff.ID);
            }

            public XAttribute Visit(SoleInstance inst) {
                return null;
            }
        }

        public ObjectContext<List<IXMLElement>, XContainer> CreateObjectContext(ObjectDefinition def) {
            var element = def.Accept(new ObjectDefinitionWriter());

            // The element is both wrapped as the context's data and passed as its XContainer, so
            // content written for the object can be placed inside the element that carries its
            // header.
            return new ObjectContext<List<IXMLElement>, XContainer>(new XMLData(new XMLElement(element)), element);
        }

        public RawData<List<IXMLElement>, XContainer> Write(bool value) {
            return new XMLData("Boolean", value.ToString());
        }

        public RawData<List<IXMLElement>, XContainer> Write(byte value) {
            return new XMLData("Byte", value.ToString());
        }

        public RawData<List<IXMLElement>, XContainer> Write(byte[] value) {
            if (value == null) {
                return new XMLData("Null");
            }

            // Byte arrays become Base64 text, which ReadByteArray decodes with
            // Convert.FromBase64String.
            return new XMLData("Bytes", Convert.ToBase64String(value));
        }

        public RawData<List<IXMLElement>, XContainer> Write(char value) {
            // '\0' becomes an empty Char element, which ReadChar turns back into '\0'.
            if (value != '\0') {
                return new XMLData("Char", value.ToString());
            }
            return new XMLData("Char");
        }

        public RawData<List<IXMLElement>, XContainer> Write(decimal value) {
            return new XMLData("Decimal", value.ToString());
        }

        public RawData<List<IXMLElement>, XContainer> Write(double value) {
            return new XMLData("Double", value.ToString("R"));
        }

        public RawData<List<IXMLElement>, XContainer> Write(float value) {
            return new XMLData("Float", value.ToString("R"));
        }

        public RawData<List<IXMLElement>, XContainer> Write(int value) {
            // Integer and decimal values use ToString() with the current culture, which Serializer
            // sets to invariant while writing.
            return new XMLData("Int", value.ToString());
        }

        public RawData<List<IXMLElement>, XContainer> Write(long value) {
            return new XMLData("Long", value.ToString());
        }

        public RawData<List<IXMLElement>, XContainer> Write(sbyte value) {
            return new XMLData("Sbyte", value.ToString());
        }

        public RawData<List<IXMLElement>, XContainer> Write(short value) {
            return new XMLData("Short", value.ToString());
        }

        public RawData<List<IXMLElement>, XContainer> Write(string value) {
            // A null string is written as a Null element, so an empty string, written as an empty
            // String element, still reads back as empty rather than null.
            if (value == null) {
                return new XMLData("Null");
            }

            return new XMLData("String", value);
        }

        public RawData<List<IXMLElement>, XContainer> Write(uint value) {
            return new XMLData("Uint", value.ToString());
        }

        public RawData<List<IXMLElement>, XContainer> Write(ulong value) {
            return new XMLData("Ulong", value.ToString());
        }

        public RawData<List<IXMLElement>, XContainer> Write(ushort value) {
            return new XMLData("Ushort", value.ToString());
        }
    }
}
