/*
 * Holds the five named text styles used for reports, each created once with its own defaults. The
 * styles are serialized into those existing instances in a fixed order, and All exposes them as a
 * sequence.
 */
namespace DALSARIO.LoopWin.Data.Parameters
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;

    using Library.Serialization;
    using MiTS.Common.Data.Parameters;

    public class Report : IMESSerializable
    {
        public Report()
        {
            // Paragraph and Heading2 keep TextStyle's own defaults for any value not set here,
            // such as font size.
            this.Header    = new TextStyle("Header")       { FontSize = 8, Color = Colors.Gray };
            this.Footer    = new TextStyle("Footer")       { FontSize = 8, Color = Colors.Gray };
            this.Paragraph = new TextStyle("Paragraph Text");
            this.Heading1  = new TextStyle("Heading 1")    { FontSize = 14, Color = Colors.DarkRed, Bold = true };
            this.Heading2  = new TextStyle("Heading 2")    { Color = Colors.DarkBlue, Bold = true  };
        }

        /// <summary>
        /// This order differs from the stream: Heading1 and Heading2 come before Paragraph here, so
        /// this sequence does not match the serialization layout.
        /// </summary>
        public IEnumerable<TextStyle> All
        {
            get
            {
                yield return this.Header;
                yield return this.Footer;
                yield return this.Heading1;
                yield return this.Heading2;
                yield return this.Paragraph;
            }
        }

        public TextStyle Header { get; }

        public TextStyle Footer { get; }

        public TextStyle Paragraph { get; }

        public TextStyle Heading1 { get; }

        public TextStyle Heading2 { get; }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.Header);
            writer.Write(this.Footer);
            writer.Write(this.Paragraph);
            writer.Write(this.Heading1);
            writer.Write(this.Heading2);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads into the existing styles in exactly the order Serialize writes them; the
            // version is ignored.
            reader.ReadObject(this.Header);
            reader.ReadObject(this.Footer);
            reader.ReadObject(this.Paragraph);
            reader.ReadObject(this.Heading1);
            reader.ReadObject(this.Heading2);
        }
    }
}
