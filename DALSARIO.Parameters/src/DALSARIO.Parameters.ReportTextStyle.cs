/*
 * Describes one report text style (font name, point size, bold, italic, underline, capital,
 * justification and colour) and reads and writes it as a versioned binary record. ParaReport holds
 * one of these per ReportTextStyleEnum key and calls Serialize and Deserialize on each.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities;

namespace DALSARIO.Parameters
{
    public class ReportTextStyle: IMESSerialize, IMESCopy<ReportTextStyle>
    {
        /// <summary>
        /// Default values for a style named "General": 10 pt Times New Roman, plain, left
        /// justified, with Color.Empty as the colour.
        /// </summary>
        public ReportTextStyle()
        {
            this.Name = "General";
            this.Font = "Times New Roman";
            this.Size = 10;
            this.IsBold = false;
            this.IsItalic = false;
            this.IsUnderline = false;
            this.IsCapital = false;
            this.Justify = TextJustifyEnum.Left;
            this.TextColor = Color.Empty;
        }

        public string Name { get; set; }
        public string Font { get; set; }
        public int Size { get; set; }
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public bool IsUnderline { get; set; }
        public bool IsCapital { get; set; }
        public TextJustifyEnum Justify { get; set; }
        public Color TextColor { get; set; }

        /// <summary>
        /// Writes the version int 1, then name, font, size, the four flags, justification as an int
        /// and the colour as converter text; Name and Font must not be null, because
        /// BinaryWriter.Write(string) rejects null.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            //Version 1
            writer.Write(1);

            writer.Write(this.Name);
            writer.Write(this.Font);
            writer.Write(this.Size);
            writer.Write(this.IsBold);
            writer.Write(this.IsItalic);
            writer.Write(this.IsUnderline);
            writer.Write(this.IsCapital);
            // Justification is stored as its int value, so renumbering TextJustifyEnum would
            // change how saved styles read back.
            writer.Write((int)this.Justify);

            string rgbStr = TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(this.TextColor);
            writer.Write(rgbStr);

        }

        /// <summary>
        /// Any version other than 1 throws before any property is changed.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            if (version == 1)
            {
                this.DeserializeVer1(reader);
            }
            else
            {
                throw new Exception("Invalid Version : DALSARIO.Parameters.TextStyle.Deserialize");
            }
        }

        /// <summary>
        /// Reads the fields in exactly the order Serialize writes them; the colour text goes back
        /// through the same Color converter.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            this.Name = reader.ReadString();
            this.Font = reader.ReadString();
            this.Size = reader.ReadInt32();
            this.IsBold = reader.ReadBoolean();
            this.IsItalic = reader.ReadBoolean();
            this.IsUnderline = reader.ReadBoolean();
            this.IsCapital = reader.ReadBoolean();
            this.Justify = (TextJustifyEnum)reader.ReadInt32();

            string rgbStr = reader.ReadString();
            this.TextColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(rgbStr);
        }

        #region IMESCopy Members

        /// <summary>
        /// Copying in both directions is done by Copy.CopyObject with the source first and the
        /// target second.
        /// </summary>
        public void CopyTo(ReportTextStyle target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ReportTextStyle source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
