/*
 * Serializes a single report text style, which both report serializers use for each dictionary
 * entry. The block is version 1, then name, font, size, four style flags, the justification and
 * the text color as converter text. Deserialize reads the same sequence back, so any new field
 * must be added at the same place in both methods.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParamSerializerHelper
    {
        /// <summary>
        /// Version 1: textColor is serialize as string type.
        /// </summary>
        public static void Serialize(this ReportTextStyle textStyles, IMESSerializer writer)
        {
            // Version 1 is the only layout written; the reader takes this word before Name.
            uint version = 1;
            writer.Write(version);
            writer.Write(textStyles.Name);
            writer.Write(textStyles.Font);
            writer.Write(textStyles.Size);
            writer.Write(textStyles.IsBold);
            writer.Write(textStyles.IsItalic);
            writer.Write(textStyles.IsUnderline);
            writer.Write(textStyles.IsCapital);
            writer.Write(textStyles.Justify);

            var converter = TypeDescriptor.GetConverter(typeof(Color));
            var colorString = converter.ConvertToString(textStyles.TextColor);
            writer.Write(colorString);
        }

        public static void Deserialize(this ReportTextStyle textStyles, IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();
            textStyles.Name = reader.ReadString();
            textStyles.Font = reader.ReadString();
            textStyles.Size = reader.ReadInt32();
            textStyles.IsBold = reader.ReadBoolean();
            textStyles.IsItalic = reader.ReadBoolean();
            textStyles.IsUnderline = reader.ReadBoolean();
            textStyles.IsCapital = reader.ReadBoolean();
            // Justify is read as an int and cast back to TextJustifyEnum, so the enum's numeric
            // values must stay stable for saved files.
            textStyles.Justify = (TextJustifyEnum)reader.ReadInt32();

            var colorString = reader.ReadString();
            var converter = TypeDescriptor.GetConverter(typeof(Color));
            textStyles.TextColor = (Color)converter.ConvertFromString(colorString);
        }
    }
}
