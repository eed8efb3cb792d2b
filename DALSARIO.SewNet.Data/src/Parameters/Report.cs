/*
 * Holds six named text styles for reports, each given its own defaults in the constructor and
 * exposed through get-only properties and the All sequence. Serialize writes the six style objects
 * in one fixed order, and Deserialize passes the same existing instances to ReadObject in that
 * same order, so the two lists must stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.SewNet.Data.Parameters
{
    public class Report : IMESSerializable
    {
        public Report()
        {
            // Header and Footer share a small gray style; styles not given a size or colour here
            // keep whatever TextStyle itself defaults to.
            Header = new TextStyle("Header") {FontSize = 8, Color = Colors.Gray};
            Footer = new TextStyle("Footer") {FontSize = 8, Color = Colors.Gray };
            Paragraph = new TextStyle("Paragraph Text");
            Heading1 = new TextStyle("Heading 1") {FontSize = 14, Color = Colors.DarkRed, Bold = true};
            Heading2 = new TextStyle("Heading 2") { FontSize = 13, Color = Colors.DarkBlue, Bold = true };
            Heading3 = new TextStyle("Heading 3") { Bold = true};
        }

        /// <summary>
        /// This order (headings before Paragraph) differs from the order used by Serialize, so
        /// reordering one does not affect the other.
        /// </summary>
        public IEnumerable<TextStyle> All
        {
            get
            {
                yield return Header;
                yield return Footer;
                yield return Heading1;
                yield return Heading2;
                yield return Heading3;
                yield return Paragraph;
            }
        }

        /// <summary>
        /// Get-only, so these instances live as long as the Report; Deserialize fills them in place
        /// instead of replacing them.
        /// </summary>
        public TextStyle Header { get; }
        public TextStyle Footer { get; }
        public TextStyle Paragraph { get; }
        public TextStyle Heading1 { get; }
        public TextStyle Heading2 { get; }
        public TextStyle Heading3 { get; }

        #region IMESSerializable

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Header);
            writer.Write(Footer);
            writer.Write(Paragraph);
            writer.Write(Heading1);
            writer.Write(Heading2);
            writer.Write(Heading3);
        }

        /// <summary>
        /// The version argument is ignored, so any change to the written layout needs a version
        /// check here.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Header);
            reader.ReadObject(Footer);
            reader.ReadObject(Paragraph);
            reader.ReadObject(Heading1);
            reader.ReadObject(Heading2);
            reader.ReadObject(Heading3);
        }


        #endregion

    }
}
