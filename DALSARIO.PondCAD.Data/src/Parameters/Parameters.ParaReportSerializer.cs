/*
 * Persists general report settings: version 1, six display flags, page margins with header and
 * footer settings, the table header color as converter text, and the text-style dictionary. The
 * field order in Deserialize mirrors Serialize exactly. Each dictionary entry is an int key
 * followed by a versioned ReportTextStyle block written by ParamSerializerHelper.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaReportSerializer
    {
        private const uint LegacyVersion = 1;

        public static void Serialize(this ParaReport para, IMESSerializer writer)
        {
            writer.Write(LegacyVersion);

            writer.Write(para.ShowCompanyName);
            writer.Write(para.ShowJobDescription);
            writer.Write(para.ShowDesignBy);
            writer.Write(para.ShowDateTime);
            writer.Write(para.ShowFilePath);
            writer.Write(para.ShowInputData);

            writer.Write(para.MarginLeft);
            writer.Write(para.MarginRight);
            writer.Write(para.MarginTop);
            writer.Write(para.MarginBottom);
            writer.Write(para.HeaderDis);
            // Header and footer text are interleaved with their distances, so HeaderDis,
            // HeaderString, FooterDis and FooterString must be read back in this same order.
            writer.Write(para.HeaderString);
            writer.Write(para.FooterDis);
            writer.Write(para.FooterString);

            var converter = TypeDescriptor.GetConverter(typeof(Color));
            var colorString = converter.ConvertToString(para.TableHeaderColor);
            writer.Write(colorString);

            // Dictionary entries are written as a count and then key and style pairs; for two
            // styles that is the count 2, then an int key and a style block, twice.
            writer.Write(para.TextStyles.Count);
            foreach (var key in para.TextStyles.Keys)
            {
                writer.Write((int)key);
                para.TextStyles[key].Serialize(writer);
            }
        }

        public static void Deserialize(this ParaReport para, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();

            para.ShowCompanyName = reader.ReadBoolean();
            para.ShowJobDescription = reader.ReadBoolean();
            para.ShowDesignBy = reader.ReadBoolean();
            para.ShowDateTime = reader.ReadBoolean();
            para.ShowFilePath = reader.ReadBoolean();
            para.ShowInputData = reader.ReadBoolean();

            para.MarginLeft = reader.ReadDouble();
            para.MarginRight = reader.ReadDouble();
            para.MarginTop = reader.ReadDouble();
            para.MarginBottom = reader.ReadDouble();
            para.HeaderDis = reader.ReadDouble();
            para.HeaderString = reader.ReadString();
            para.FooterDis = reader.ReadDouble();
            para.FooterString = reader.ReadString();

            var colorString = reader.ReadString();
            var converter = TypeDescriptor.GetConverter(typeof(Color));
            para.TableHeaderColor = (Color)converter.ConvertFromString(colorString);


            // Clearing before the loop makes the loaded dictionary hold only the stored entries.
            para.TextStyles.Clear();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                // The int is cast straight back to ReportTextStyleEnum, so saved files depend on
                // the enum's numeric values staying fixed.
                var key = (ReportTextStyleEnum)reader.ReadInt32();
                var style = new ReportTextStyle();
                style.Deserialize(reader);

                para.TextStyles.Add(key, style);
            }
        }
    }
}
