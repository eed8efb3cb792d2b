/*
 * Holds a fixed set of nine named text styles. The constructor creates each one with a default
 * font size, colour and weight. All lists the styles in one fixed order, and serialization uses
 * that same order. Because the style properties are get-only, Deserialize fills the existing style
 * objects in place, so references taken earlier still see the loaded values.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.Parameters;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public class TxtStylesCollection : IMESSerializable
    {
        /// <summary>
        /// Every style except Footer sets its font to Times New Roman, with sizes from 8 to 14.
        /// Footer sets only size and colour, so its other values stay at whatever the TextStyle
        /// constructor sets.
        /// </summary>
        public TxtStylesCollection()
        {
            this.Header = new TextStyle("Header") { FontSize = 8, FontName = "Times New Roman", Color = Colors.Gray, HorizontalAlignment = TextJustifyEnum.Left };
            this.Heading1 = new TextStyle("Heading 1") { FontSize = 14, FontName = "Times New Roman", Color = Colors.DarkRed, Bold = true };
            this.Heading2 = new TextStyle("Heading 2") { FontSize = 12, FontName = "Times New Roman", Color = Colors.DarkBlue, Bold = true };
            this.Heading3 = new TextStyle("Heading 3") { FontSize = 12, FontName = "Times New Roman", Color = Colors.Black, Bold = true };
            this.Info = new TextStyle("Info") { FontSize = 12, FontName = "Times New Roman", Color = Colors.Black };
            this.ParaText = new TextStyle("Para Text") { FontSize = 12, FontName = "Times New Roman", Color = Colors.Black, };
            this.TableHeader = new TextStyle("Table Header") { FontSize = 10, FontName = "Times New Roman", Color = Colors.Black, Bold = true };
            this.TableText = new TextStyle("Table Text") { FontSize = 8, FontName = "Times New Roman", Color = Colors.Black };
            this.Footer = new TextStyle("Footer") { FontSize = 8, Color = Colors.Gray };
        }

        /// <summary>
        /// This is an iterator, so each enumeration returns the current property values in
        /// declaration order. That order matches the order Serialize uses.
        /// </summary>
        public IEnumerable<TextStyle> All
        {
            get
            {
                yield return this.Header;
                yield return this.Heading1;
                yield return this.Heading2;
                yield return this.Heading3;
                yield return this.Info;
                yield return this.ParaText;
                yield return this.TableHeader;
                yield return this.TableText;
                yield return this.Footer;
            }
        }

        public TextStyle Header { get; }
        public TextStyle Heading1 { get; }
        public TextStyle Heading2 { get; }
        public TextStyle Heading3 { get; }
        public TextStyle Info { get; }
        public TextStyle ParaText { get; }
        public TextStyle TableHeader { get; }
        public TextStyle TableText { get; }
        public TextStyle Footer { get; }



        #region IMESSerializable

        /// <summary>
        /// These members are implemented explicitly, so they can only be called through an
        /// IMESSerializable reference, not directly on a TxtStylesCollection.
        /// </summary>
        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.Header);
            writer.Write(this.Heading1);
            writer.Write(this.Heading2);
            writer.Write(this.Heading3);
            writer.Write(this.Info);
            writer.Write(this.ParaText);
            writer.Write(this.TableHeader);
            writer.Write(this.TableText);
            writer.Write(this.Footer);
        }

        /// <summary>
        /// Each read fills an existing style, in the same order Serialize wrote them. The version
        /// is not checked.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(this.Header);
            reader.ReadObject(this.Heading1);
            reader.ReadObject(this.Heading2);
            reader.ReadObject(this.Heading3);
            reader.ReadObject(this.Info);
            reader.ReadObject(this.ParaText);
            reader.ReadObject(this.TableHeader);
            reader.ReadObject(this.TableText);
            reader.ReadObject(this.Footer);
        }

        #endregion
    }
}
