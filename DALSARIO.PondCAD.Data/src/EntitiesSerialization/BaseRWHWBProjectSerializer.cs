/*
 * Round-trips a BaseRWHProject_MSMA2_WaterBalance through the library's binary writer and reader.
 * The record starts with a version word, followed by project identity, rainfall data, catchment
 * areas and coefficients, two calculated flags, nested indoor and outdoor blocks and tank
 * dimensions. Deserialize reads each value in exactly the order and type Serialize writes it. The
 * field list matches BaseRWHProjectSerializer but the order differs, so the two formats are not
 * interchangeable.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Project;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    internal static class BaseRWHWBProjectSerializer
    {
        internal static void Serialize(this BaseRWHProject_MSMA2_WaterBalance prj, IMESSerializer writer)
        {
            uint ver = 1;
            writer.Write(ver);

            writer.Write(prj.Name);
            writer.Write(prj.ProjectProgress);
            prj.AvgMonthlyRainfallData.Serialize(writer);
            writer.Write(prj.RoofFootprint);
            writer.Write(prj.RoofRCC);
            writer.Write(prj.ImpPavementCA);
            writer.Write(prj.ImpPavementRCC);
            writer.Write(prj.LandscapeCA);
            writer.Write(prj.LandscapeRCC);

            // HarvestedRainfallCalculated comes before AvgDaysPerMonth here, the reverse of
            // BaseRWHProjectSerializer; Deserialize keeps this order.
            writer.Write(prj.HarvestedRainfallCalculated);
            writer.Write(prj.AvgDaysPerMonth);
            prj.Indoor.Serialize(writer);
            prj.Outdoor.Serialize(writer);
            writer.Write(prj.RequiredTankStorageCalculated);
            writer.Write(prj.TypeOfTank);
            writer.Write(prj.Length);
            writer.Write(prj.Width);
            writer.Write(prj.DepthRect);
            writer.Write(prj.NosRect);
            // Dtop and Dbottom precede the circular depth and count, as in the MSMA2 serializer.
            writer.Write(prj.Dtop);
            writer.Write(prj.Dbottom);
            writer.Write(prj.DepthCircular);
            writer.Write(prj.NosCircular);
        }

        internal static void Deserialize(this BaseRWHProject_MSMA2_WaterBalance prj, IMESDeserializer reader)
        {
            // Reads the leading version word so that the following read lands on Name.
            var ver = reader.ReadUInt32();
            prj.Name = reader.ReadString();
            prj.ProjectProgress = reader.ReadEnum<DALSARIO.Parameters.ProjectStateEnum>();
            prj.AvgMonthlyRainfallData = SerializerExtension.Deserialize(reader); //because monthly rainfall data class is same from ver 1
            prj.RoofFootprint = reader.ReadDouble();
            prj.RoofRCC = reader.ReadDouble();
            prj.ImpPavementCA = reader.ReadDouble();
            prj.ImpPavementRCC = reader.ReadDouble();
            prj.LandscapeCA = reader.ReadDouble();
            prj.LandscapeRCC = reader.ReadDouble();
            prj.HarvestedRainfallCalculated = reader.ReadBoolean();
            prj.AvgDaysPerMonth = reader.ReadDouble();
            // Indoor and Outdoor read their own blocks into the existing instances, so both must
            // be non-null on prj.
            prj.Indoor.Deserialize(reader);
            prj.Outdoor.Deserialize(reader);
            prj.RequiredTankStorageCalculated = reader.ReadBoolean();
            prj.TypeOfTank = reader.ReadEnum<PondCAD.Engine.RWHDetailingType>();
            prj.Length = reader.ReadDouble();
            prj.Width = reader.ReadDouble();
            prj.DepthRect = reader.ReadDouble();
            prj.NosRect = reader.ReadInt32();
            prj.Dtop = reader.ReadDouble();
            prj.Dbottom = reader.ReadDouble();
            prj.DepthCircular = reader.ReadDouble();
            prj.NosCircular = reader.ReadInt32();
        }
    }
}
