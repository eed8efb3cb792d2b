/*
 * Holds written XML as a list of elements: merging appends the second list to the first in place
 * and returns that same list, and writing emits every element into the target container in list
 * order.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALSARIO.Library.Serialization.Core.Serialization;

namespace DALSARIO.Library.Serialization.XML {
    public class XMLData : RawData<List<IXMLElement>, XContainer> {
        public XMLData(IXMLElement element) : base(new List<IXMLElement> { element }) { }

        public XMLData(string type, string value = null) : this(new SimpleXMLElement(type, value)) { }

        protected override List<IXMLElement> MergeData(List<IXMLElement> data, List<IXMLElement> toAppend) {
            data.AddRange(toAppend);
            return data;
        }

        protected override void WriteData(List<IXMLElement> data, XContainer writer) {
            foreach (var elem in data) {
                elem.WriteTo(writer);
            }
        }
    }
}
