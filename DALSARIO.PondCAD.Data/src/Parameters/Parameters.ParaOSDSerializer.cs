/*
 * Stores OSD parameters under a version word. The writer always emits version 2 and hands the body
 * to LegacySerialization, while the reader also accepts version 1 streams, which hold seven fields
 * laid out directly.
 */
using DALSARIO.Parameters;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.MiTS.Common.Data.Serialization;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaOSDSerializer
    {
        private const uint CurrentVersion = 2;

        public static void Serialize(this ParaOSD osd, IMESSerializer writer)
        {
            writer.Write(CurrentVersion);
            LegacySerialization.Write(writer, osd);
        }

        public static void Deserialize(this ParaOSD osd, IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();
            // Version 1 streams hold seven raw fields in this fixed order; any other version,
            // including the 2 that Serialize writes, goes to LegacySerialization.Read.
            if (version == 1)
            {
                osd.AdditionalFactor = reader.ReadDouble();
                osd.CalculatePrimaryInlet = reader.ReadBoolean();
                osd.DurationRange = reader.ReadInt32();
                osd.Freeboard = reader.ReadDouble();
                osd.NoOfRange = reader.ReadInt32();
                osd.PipeCulvert = reader.ReadDouble();
                osd.PipeGradient = reader.ReadDouble();
            }
            else
            {
                LegacySerialization.Read(reader, osd);
            }
        }
    }
}
