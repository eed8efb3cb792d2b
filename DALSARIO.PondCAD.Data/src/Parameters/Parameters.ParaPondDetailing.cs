/*
 * Saves and restores pond detailing scales as version 1 followed by Scale, HorizontalScale and
 * VerticalScale as doubles; both methods must keep these four values in the same order.
 */
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaPondDetailingSerializer
    {
        public static void Serialize(this DALSARIO.Parameters.PondCAD.ParaPondDetailing prj, IMESSerializer writer)
        {
            // Only layout version 1 is written, so the reader takes the three doubles straight
            // after this word.
            uint ver = 1;
            writer.Write(ver);

            writer.Write(prj.Scale);
            writer.Write(prj.HorizontalScale);
            writer.Write(prj.VerticalScale);
        }

        public static void Deserialize(this DALSARIO.Parameters.PondCAD.ParaPondDetailing prj, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();

            prj.Scale = reader.ReadDouble();
            prj.HorizontalScale = reader.ReadDouble();
            prj.VerticalScale = reader.ReadDouble();
        }
    }
}
