using System.Xml.Linq;

namespace DALSARIO.Library.Serialization.XML
{
    /// <summary>
    /// A piece of XML output that adds itself to the container it is written to.
    /// </summary>
    public interface IXMLElement
    {
        void WriteTo(XContainer writer);
    }
}
