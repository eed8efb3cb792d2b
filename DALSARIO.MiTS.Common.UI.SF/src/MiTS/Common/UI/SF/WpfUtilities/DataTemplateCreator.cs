/*
 * Builds DataTemplate objects at run time by putting XAML markup together as text and parsing it
 * with XamlReader. Helpers build a text element template and a ColorEditor template bound to a
 * named property.
 */
using System.IO;
using System.Windows;
using System.Windows.Markup;
using System.Xml;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    public static class DataTemplateCreator
    {
        public static DataTemplate TextUITemplate(System.Type textUI, string content)
        {
            // The element is named by the type's short name, so it must resolve in the default WPF
            // presentation namespace. Escape turns characters such as < and & into entities, so
            // "a<b" becomes "a&lt;b" and stays valid XML.
            string dataTemplateString = "<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"> \r\n" +
                    "                    <" + textUI.Name + " Text=\"" + System.Security.SecurityElement.Escape(content) + "\"/> \r\n";
            dataTemplateString += "                   </DataTemplate>";           
            return CreateDataTemplate(dataTemplateString);
        }
        public static DataTemplate CreateDataTemplate(string dataTemplateString)
        {           
            var stringReader = new StringReader(dataTemplateString);
            var xmlReader = XmlReader.Create(stringReader);
            // Malformed markup throws. A root that is not a DataTemplate yields null.
            return XamlReader.Load(xmlReader) as DataTemplate;
        }

        public static DataTemplate CreateColorVMTemplate(string propertyName)
        {
            string dataTemplateString = "<DataTemplate  xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" \r\n" +
                                       "xmlns:sf=\"clr-namespace:DALSARIO.MiTS.Common.UI.SF;assembly=MiTS.Common.UI.SF\">\r\n";
            // propertyName goes into the binding path unescaped. ColorEditor must be loadable from
            // the MiTS.Common.UI.SF assembly when the markup is parsed.
            dataTemplateString += "                     <sf:ColorEditor DataContext =\"{Binding " + propertyName + "}\" />\r\n";
            dataTemplateString += "              </DataTemplate>";
            return CreateDataTemplate(dataTemplateString);
        }
    }
}
