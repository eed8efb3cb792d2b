/*
 * Saves the water profile background color as version 1 and a text form produced by
 * ColorConverter, and restores it by parsing that text back into a Color.
 */
using System.Drawing;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaPondWaterProfileSerializer
    {
        public static void Serialize(this ParaPondWaterProfile prj, IMESSerializer writer)
        {
            uint legacyVersion = 1;
            writer.Write(legacyVersion);

            var converter = new ColorConverter();
            writer.Write(converter.ConvertToString(prj.BgColor));
        }

        public static void Deserialize(this ParaPondWaterProfile prj, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();

            var colorString = reader.ReadString();
            // A null or empty string leaves BgColor at its current value instead of being parsed.
            if (!string.IsNullOrEmpty(colorString))
            {
                var converter = new ColorConverter();
                prj.BgColor = (Color)converter.ConvertFromString(colorString);
            }
        }
    }
}
