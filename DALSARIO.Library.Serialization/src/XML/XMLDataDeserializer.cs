/*
 * Reads values back from XML element by element, in the layout XMLDataSerializer writes. A stack
 * of pending nodes tracks the position: each read takes the top element and pushes its next
 * sibling, and an object header with child elements then pushes its first child, so an object's
 * body is read before the siblings that follow it. Each primitive read checks the element name
 * against its expected tag and parses the text with Convert.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALSARIO.Library.Serialization.Core;
using DALSARIO.Library.Serialization.Core.ObjectDefinitions;
using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.XML {
    public class XMLDataDeserializer : IDataDeserializer {
        /// <summary>
        /// The top entry is the next element to read; lower entries are the siblings to resume once
        /// a nested body runs out.
        /// </summary>
        private readonly Stack<XNode> _readerStack;

        public XMLDataDeserializer(XContainer reader) {
            _readerStack = new Stack<XNode>();
            _readerStack.Push(reader.FirstNode);
        }

        public ObjectDefinition ReadObjectHeader() {
            var elem = GetElement();

            if (elem.Name == "Null") {
                return new NullDef();
            }

            var type = (elem.Name == "Type");
            var version = (elem.Name == "Version");

            if ((elem.Name != "Object") && !type && !version) {
                throw new SerializationException($"Expected object, found [{elem.Name}].");
            }

            var idAttrib = elem.Attribute("ID");

            InstanceDefinition inst;
            // An element without children is a reference to an instance defined earlier and must
            // carry an ID; an element with children is a definition, whose ID is optional and
            // without which it is a sole instance.
            if (!elem.HasElements) {
                inst = new Reference(Convert.ToInt32(idAttrib.Value));
            } else {
                // Pushed after GetElement pushed the next sibling, so the body is read first: for
                // <Object ID="1"><Int>5</Int></Object><Int>7</Int>, the stack now holds
                // <Int>5</Int> above <Int>7</Int>.
                _readerStack.Push(elem.FirstNode);

                if (idAttrib == null) {
                    inst = new SoleInstance();
                } else {
                    inst = new Definition(Convert.ToInt32(idAttrib.Value));
                }
            }

            if (type) {
                return new TypeDef(inst);
            }

            if (version) {
                return new VersionDef(inst);
            }

            return new ObjectDef(inst);
        }

        private XElement GetElement() {
            // Only element nodes are expected; text or comment nodes come out as null here and the
            // next line throws.
            var elem = _readerStack.Pop() as XElement;

            // Only element siblings are pushed; when the chain ends nothing is pushed and the next
            // read resumes with the entry below.
            if (elem.NextNode is XElement next) {
                _readerStack.Push(next);
            }

            return elem;
        }

        private XElement GetElement(string expected) {
            var element = GetElement();
            VerifyElement(element, expected);
            return element;
        }

        private void VerifyElement(XElement element, string expected) {
            // The string converts to an XName with no namespace, so an element in any XML
            // namespace does not match.
            if (element.Name != expected) {
                throw new SerializationException($"Expected [{expected}], found [{element.Name}].");
            }
        }

        private string ReadElement(string expected) {
            return GetElement(expected).Value;
        }

        public bool ReadBoolean() {
            return Convert.ToBoolean(ReadElement("Boolean"));
        }

        public byte ReadByte() {
            return Convert.ToByte(ReadElement("Byte"));
        }

        public byte[] ReadByteArray() {
            var elem = GetElement();

            // Null arrays are written as a Null element, so this reader accepts that tag in place
            // of Bytes.
            if (elem.Name == "Null") {
                return null;
            }

            VerifyElement(elem, "Bytes");
            return Convert.FromBase64String(elem.Value);
        }

        public char ReadChar() {
            var elem = GetElement("Char");

            // Mirrors the writer, which stores '\0' as an empty Char element.
            if (string.IsNullOrEmpty(elem.Value)) {
                return '\0';
            }

            return Convert.ToChar(elem.Value);
        }

        public decimal ReadDecimal() {
            return Convert.ToDecimal(ReadElement("Decimal"));
        }

        public double ReadDouble() {
            // Convert without a format provider parses with the current culture, which Serializer
            // sets to invariant while reading.
            return Convert.ToDouble(ReadElement("Double"));
        }

        public short ReadInt16() {
            return Convert.ToInt16(ReadElement("Short"));
        }

        public int ReadInt32() {
            return Convert.ToInt32(ReadElement("Int"));
        }

        public long ReadInt64() {
            return Convert.ToInt64(ReadElement("Long"));
        }

        public sbyte ReadSByte() {
            return Convert.ToSByte(ReadElement("Sbyte"));
        }

        public float ReadSingle() {
            return Convert.ToSingle(ReadElement("Float"));
        }

        public string ReadString() {
            var elem = GetElement();

            // Null strings are written as a Null element, so this reader accepts that tag in place
            // of String.
            if (elem.Name == "Null") {
                return null;
            }

            VerifyElement(elem, "String");
            return elem.Value;
        }

        public ushort ReadUInt16() {
            return Convert.ToUInt16(ReadElement("Ushort"));
        }

        public uint ReadUInt32() {
            return Convert.ToUInt32(ReadElement("Uint"));
        }

        public ulong ReadUInt64() {
            return Convert.ToUInt64(ReadElement("Ulong"));
        }
    }
}
