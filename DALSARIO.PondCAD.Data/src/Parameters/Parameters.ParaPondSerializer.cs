/*
 * Writes and reads the pond sizing parameters as version 1 followed by Freeboard, PondArea,
 * PipeCulvert, PipeGradient and MinPondArea, which both methods must keep in step.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaPondSerializer
    {
        public static void Serialize(this ParaPond prj, IMESSerializer writer)
        {
            uint ver = 1;
            writer.Write(ver);

            writer.Write(prj.Freeboard);
            writer.Write(prj.PondArea);
            writer.Write(prj.PipeCulvert);
            writer.Write(prj.PipeGradient);
            writer.Write(prj.MinPondArea);
        }

        public static void Deserialize(this ParaPond prj, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();

            prj.Freeboard = reader.ReadDouble();
            prj.PondArea = reader.ReadDouble();
            prj.PipeCulvert = reader.ReadDouble();
            // Read as a 32-bit integer, so the writer must emit an Int32 for PipeGradient, or
            // MinPondArea would be read from the wrong position.
            prj.PipeGradient = reader.ReadInt32();
            prj.MinPondArea = reader.ReadDouble();
        }
    }
}
