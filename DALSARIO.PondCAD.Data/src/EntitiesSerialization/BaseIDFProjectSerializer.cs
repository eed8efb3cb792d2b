/*
 * Writes and reads a BaseIDFProject as a fixed sequence of fields preceded by the version number
 * 1. Deserialize expects exactly the order that Serialize writes: identity, storm and location
 * fields first, then rainfall depth and Fd values with their custom flags.
 */
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    static class BaseIDFProjectSerializer
    {
        /// <summary>
        /// Serialize, just normal serialization
        /// </summary>
        /// <param name="writer"></param>
        internal static void Serialize(this PondCAD.Project.BaseIDFProject prj, IMESSerializer writer)
        {
            var version = 1u;
            writer.Write(version);
            writer.Write(prj.Name);
            writer.Write(prj.StormDuration);
            writer.Write(prj.ProjectProgress);
            writer.Write(prj.ARI);
            writer.Write(prj.LocationIndex);
            writer.Write(prj.State);
            writer.Write(prj.Location);

            // The rainfall and Fd group mixes doubles and booleans, so its order must match
            // Deserialize line for line.
            writer.Write(prj.RainfallDepth);
            writer.Write(prj.OriginalRainfallDepth);
            writer.Write(prj.CustomRainfallDepth);
            writer.Write(prj.Fd);
            writer.Write(prj.CustomFD);
            writer.Write(prj.OriginalFd);
        }

        internal static void Deserialize(this PondCAD.Project.BaseIDFProject prj, IMESDeserializer reader)
        {
            // The version value is only read to move past it, and every stream is parsed with the
            // version 1 layout.
            var version = reader.ReadUInt32(); 
            prj.Name = reader.ReadString();
            prj.StormDuration = reader.ReadDouble();
            prj.ProjectProgress = reader.ReadEnum<DALSARIO.Parameters.ProjectStateEnum>();
            prj.ARI = reader.ReadEnum<PondCAD.Engine.ARIValues>();
            prj.LocationIndex = reader.ReadInt32();
            prj.State = reader.ReadString();
            prj.Location = reader.ReadString();

            // Each field must be read with the same type and in the same order it was written. For
            // example, CustomRainfallDepth is a boolean between two doubles, so swapping two reads
            // would misalign every later field.
            prj.RainfallDepth = reader.ReadDouble();
            prj.OriginalRainfallDepth = reader.ReadDouble();
            prj.CustomRainfallDepth = reader.ReadBoolean();
            prj.Fd = reader.ReadDouble();
            prj.CustomFD = reader.ReadBoolean();
            prj.OriginalFd = reader.ReadDouble();
        }
    }
}
