/*
 * Writes and reads the fields of a BaseRWHProject_MSMA2 as a flat binary sequence through the
 * library's serializer interfaces. Serialize emits a version word and then each value in a fixed
 * order. Deserialize must consume exactly the same order and types, since nothing in the stream
 * marks where one field ends. Nested objects (rainfall data, indoor and outdoor demand) write and
 * read their own blocks in the middle of the sequence.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Project;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    internal static class BaseRWHProject2Serializer
    {
        internal static void Serialize(this BaseRWHProject_MSMA2 prj, IMESSerializer writer)
        {
            // The version is written first; Deserialize reads it back before Name so that later
            // reads line up.
            uint ver = 1;
            writer.Write(ver);

            writer.Write(prj.Name);
            writer.Write(prj.ProjectProgress);
            //panel 1
            writer.Write(prj.RainfallTableSelectedIndex);
            writer.Write(prj.Location);
            writer.Write(prj.WaterDemandPerCapita);
            // Rainfall data writes its own block here; Deserialize rebuilds it at the same
            // position through SerializerExtension.Deserialize, replacing the old instance.
            prj.AvgMonthlyRainfallData.Serialize(writer);
            writer.Write(prj.RoofFootprint);
            writer.Write(prj.AvgDaysPerMonth);
            prj.Indoor.Serialize(writer);
            prj.Outdoor.Serialize(writer);
            writer.Write(prj.AvgYearlyWaterDemand);
            writer.Write(prj.AnnualWaterDemand);
            writer.Write(prj.TypeOfTank);
            writer.Write(prj.Length);
            writer.Write(prj.Width);
            writer.Write(prj.DepthRect);
            writer.Write(prj.NosRect);
            writer.Write(prj.Dtop);
            writer.Write(prj.Dbottom);
            writer.Write(prj.DepthCircular);
            writer.Write(prj.NosCircular);
            writer.Write(prj.TotalCapita);
        }

        internal static void Deserialize(this BaseRWHProject_MSMA2 prj, IMESDeserializer reader)
        {
            // Consumes the leading version word so the next read starts at Name.
            var ver = reader.ReadUInt32();
            prj.Name = reader.ReadString();
            prj.ProjectProgress = reader.ReadEnum<DALSARIO.Parameters.ProjectStateEnum>();
            //panel 1
            prj.RainfallTableSelectedIndex = reader.ReadInt32();
            prj.Location = reader.ReadString();
            prj.WaterDemandPerCapita = reader.ReadDouble();
            prj.AvgMonthlyRainfallData = SerializerExtension.Deserialize(reader); //because monthly rainfall data class is same from ver 1
            prj.RoofFootprint = reader.ReadDouble();
            prj.AvgDaysPerMonth = reader.ReadDouble();
            // Indoor and Outdoor are filled in place rather than replaced, so both must already
            // exist on prj before this call.
            prj.Indoor.Deserialize(reader);
            prj.Outdoor.Deserialize(reader);
            prj.AvgYearlyWaterDemand = reader.ReadDouble();
            prj.AnnualWaterDemand = reader.ReadDouble();
            // TypeOfTank is read back through ReadEnum, the counterpart of writing the enum value
            // directly in Serialize.
            prj.TypeOfTank = reader.ReadEnum<PondCAD.Engine.RWHDetailingType>();
            prj.Length = reader.ReadDouble();
            prj.Width = reader.ReadDouble();
            prj.DepthRect = reader.ReadDouble();
            prj.NosRect = reader.ReadInt32();
            prj.Dtop = reader.ReadDouble();
            prj.Dbottom = reader.ReadDouble();
            prj.DepthCircular = reader.ReadDouble();
            prj.NosCircular = reader.ReadInt32();
            prj.TotalCapita = reader.ReadDouble();
        }
    }
}
