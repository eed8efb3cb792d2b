/*
 * Writes and reads the three drawing scale values of OSD detailing as a version word followed by
 * three doubles. The reader must consume them in exactly the order the writer emits them.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaOSDDetailingSerializer
    {
        /// <summary>
        /// Fixed at 1, this is the only layout this class writes.
        /// </summary>
        private const uint LegacyVersion = 1;

        public static void Serialize(this ParaOSDDetailing prj, IMESSerializer writer)
        {
            writer.Write(LegacyVersion);

            writer.Write(prj.Scale);
            writer.Write(prj.HorizontalScale);
            writer.Write(prj.VerticalScale);
        }

        public static void Deserialize(this ParaOSDDetailing prj, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();
            prj.Scale = reader.ReadDouble();
            prj.HorizontalScale = reader.ReadDouble();
            prj.VerticalScale = reader.ReadDouble();
        }
    }
}
