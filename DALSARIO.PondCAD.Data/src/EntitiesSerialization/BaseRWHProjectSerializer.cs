/*
 * Persists a BaseRWHProject as a fixed-order binary record. The record holds a version word, the
 * name and progress state, rainfall data, catchment areas and their coefficients, calculation
 * flags, the nested indoor and outdoor demand blocks, and tank dimensions. Deserialize mirrors
 * Serialize read for write, so adding, removing or reordering a field in one method needs the same
 * change in the other.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Project;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    internal static class BaseRWHProjectSerializer
    {
        internal static void Serialize(this BaseRWHProject prj, IMESSerializer writer)
        {
            uint ver = 1;
            writer.Write(ver);

            writer.Write(prj.Name);
            writer.Write(prj.ProjectProgress);
            prj.AvgMonthlyRainfallData.Serialize(writer);
            writer.Write(prj.RoofFootprint);
            // The six doubles from RoofFootprint to LandscapeRCC are read back in this same order.
            writer.Write(prj.RoofRCC);
            writer.Write(prj.ImpPavementCA);
            writer.Write(prj.ImpPavementRCC);
            writer.Write(prj.LandscapeCA);
            writer.Write(prj.LandscapeRCC);

            writer.Write(prj.AvgDaysPerMonth);
            writer.Write(prj.HarvestedRainfallCalculated);
            prj.Indoor.Serialize(writer);
            prj.Outdoor.Serialize(writer);
            writer.Write(prj.RequiredTankStorageCalculated);
            writer.Write(prj.TypeOfTank);
            writer.Write(prj.Length);
            writer.Write(prj.Width);
            writer.Write(prj.DepthRect);
            writer.Write(prj.NosRect);
           
            // Here the circular depth and count come before Dtop and Dbottom, unlike the MSMA2 and
            // water-balance serializers, so a stream written by one of those cannot be read by
            // this Deserialize.
            writer.Write(prj.DepthCircular);
            writer.Write(prj.NosCircular);
            writer.Write(prj.Dtop);
            writer.Write(prj.Dbottom);
        }

        internal static void Deserialize(this BaseRWHProject prj, IMESDeserializer reader)
        {
            // Consumes the version word written by Serialize so the next read starts at Name.
            var ver = reader.ReadUInt32();
            prj.Name = reader.ReadString();
            prj.ProjectProgress = reader.ReadEnum<DALSARIO.Parameters.ProjectStateEnum>();
            prj.AvgMonthlyRainfallData = SerializerExtension.Deserialize(reader);
            prj.RoofFootprint = reader.ReadDouble();
            prj.RoofRCC = reader.ReadDouble();
            prj.ImpPavementCA = reader.ReadDouble();
            prj.ImpPavementRCC = reader.ReadDouble();
            prj.LandscapeCA = reader.ReadDouble();
            prj.LandscapeRCC = reader.ReadDouble();
                       
            prj.AvgDaysPerMonth = reader.ReadDouble();
            prj.HarvestedRainfallCalculated = reader.ReadBoolean();
            // Indoor and Outdoor are deserialized into their existing instances, so both must be
            // non-null on prj.
            prj.Indoor.Deserialize(reader);
            prj.Outdoor.Deserialize(reader);
            prj.RequiredTankStorageCalculated = reader.ReadBoolean();
            prj.TypeOfTank = reader.ReadEnum<PondCAD.Engine.RWHDetailingType>();
            prj.Length = reader.ReadDouble();
            prj.Width = reader.ReadDouble();
            prj.DepthRect = reader.ReadDouble();
            prj.NosRect = reader.ReadInt32();
            prj.DepthCircular = reader.ReadDouble();
            prj.NosCircular = reader.ReadInt32();
            prj.Dtop = reader.ReadDouble();
            prj.Dbottom = reader.ReadDouble();
        }
    }
}
