/*
 * Two IXMLElement forms for writing into a container. XMLElement adds a prepared XElement as is,
 * which LINQ to XML clones if it already has a parent. SimpleXMLElement builds a new element from
 * a name and optional text, and the element is empty when the text is null.
 */
using System.Xml.Linq;

namespace DALSARIO.Library.Serialization.XML
{
    public class XMLElement : IXMLElement
    {
        public XElement Element { get; }

        public XMLElement(XElement element)
        {
            Element = element;
        }

        public void WriteTo(XContainer writer)
        {
            writer.Add(Element);
        }
    }

    public class SimpleXMLElement : IXMLElement
    {
        public string Element { get; }
        public string Value { get; }

        public SimpleXMLElement(string element, string value = null)
        {
            Element = element;
            Value = value;
        }

        public void WriteTo(XContainer writer)
        {
            var xDoc = new XElement(Element);
            if (Value != null)
            {
                xDoc.Add(Value);
            }
            writer.Add(xDoc);
        }
    }
}
