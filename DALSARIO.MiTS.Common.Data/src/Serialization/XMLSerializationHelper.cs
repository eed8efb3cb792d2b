/*
 * Pulls a version string out of an XML document by a plain text search. Any exception during the
 * lookup yields an empty string.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace DALSARIO.MiTS.Common.Data.Serialization
{
    public static class XMLSerializationHelper
    {
        public static string ObtainProjectVersion(XDocument doc, string selectString)
        {
            try
            {
                // The root's descendants are walked in document order, and ToString includes child
                // markup, so an ancestor of the wanted element can match first.
                foreach (var xnode in doc.Descendants().First().Descendants())
                {
                    if (xnode.ToString().Contains(selectString))
                    {
                        // Takes the matched element's first child, the second node inside that
                        // child, and the value of that node's last child; a different shape throws
                        // and ends in the catch.
                        return ((XElement)(xnode.Elements().ToList()[0].Nodes().ToList()[1] as XElement).LastNode).Value;
                    }
                }

                return string.Empty;
            }
            catch(Exception ex)
            {
                return string.Empty;
            }
        }

        public static string ObtainProjectVersion(string filePath, string selectString)
        {
            // Load errors are outside the try, so they reach the caller.
            var document = XDocument.Load(filePath);
            return ObtainProjectVersion(document, selectString);
        }
    }
}
