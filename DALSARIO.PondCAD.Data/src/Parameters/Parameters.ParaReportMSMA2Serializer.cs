/*
 * Persists MSMA2 report settings as version 1, three visibility flags, six page distances, the
 * table header color as converter text, and then the text-style dictionary. Each style is written
 * as its enum key cast to an int, followed by the style's own versioned block from
 * ParamSerializerHelper. The reader rebuilds the dictionary from that count and those pairs.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaReportMSMA2Serializer
    {
        private const uint CurrentVersion = 1;

        public static void Serialize(this ParaReport_MSMA2 para, IMESSerializer writer)
        {
            writer.Write(CurrentVersion);

            writer.Write(para.ShowTitleBlockInAllPages);
            writer.Write(para.ShowDate);
            writer.Write(para.ShowFilePath);

            writer.Write(para.MarginLeft);
            writer.Write(para.MarginRight);
            writer.Write(para.MarginTop);
            writer.Write(para.MarginBottom);
            writer.Write(para.HeaderDis);
            writer.Write(para.FooterDis);

            // TypeDescriptor returns the converter registered for Color, so the string written
            // here is in the form that ConvertFromString parses in Deserialize.
            var converter = TypeDescriptor.GetConverter(typeof(Color));
            var colorString = converter.ConvertToString(para.TableHeaderColor);
            writer.Write(colorString);

            // The count is written ahead of the pairs so the reader knows how many key and style
            // blocks follow.
            writer.Write(para.TextStyles.Count);
            foreach (var key in para.TextStyles.Keys)
            {
                writer.Write((int)key);
                para.TextStyles[key].Serialize(writer);
            }
        }

        public static void Deserialize(this ParaReport_MSMA2 para, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();

            para.ShowTitleBlockInAllPages = reader.ReadBoolean();
            para.ShowDate = reader.ReadBoolean();
            para.ShowFilePath = reader.ReadBoolean();

            para.MarginLeft = reader.ReadDouble();
            para.MarginRight = reader.ReadDouble();
            para.MarginTop = reader.ReadDouble();
            para.MarginBottom = reader.ReadDouble();
            para.HeaderDis = reader.ReadDouble();
            para.FooterDis = reader.ReadDouble();

            var colorString = reader.ReadString();
            var converter = TypeDescriptor.GetConverter(typeof(Color));
            para.TableHeaderColor = (Color)converter.ConvertFromString(colorString);


            // Existing styles are cleared first, so only the stored pairs remain after loading.
            para.TextStyles.Clear();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                // Keys travel as plain integers, so renumbering ReportTextStyleEnum would map
                // saved styles onto different keys.
                var key = (DALSARIO.Parameters.PondCAD.ReportTextStyleEnum)reader.ReadInt32();
                var style = new ReportTextStyle();
                style.Deserialize(reader);

                para.TextStyles.Add(key, style);
            }
        }
    }
}
