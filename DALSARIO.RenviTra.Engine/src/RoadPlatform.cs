/*
 * RoadPlatform pairs a 3D polygon with a platform type and a thickness, and round-trips them in a
 * versioned binary form. Version 1 data holds no type; version 2 appends it.
 */
namespace DALSARIO.RenviTra.Engine
{
    using System.IO;
    using Geometry;
    using DALSARIO.Utilities.Interface;
    using Point = DALSARIO.Geometry.PointD;

    public class RoadPlatform : IMESSerialize
    {
        /// <summary>
        /// Values are implicit and start from 0, and they are stored as integers, so reordering
        /// members changes the meaning of saved data.
        /// </summary>
        public enum Type : int
        {
            Median,
            CarriageWay,
            Shoulder,
            Verge,
            DrainReserve,
            Junction,
            CutDrain,
            FillVerge
        }

        public Type PlatformType { get; private set; }

        public Polygon3D Polygon { get; set; }

        public double Thickness { get; set; }

        public RoadPlatform(Polygon3D polygon, Type type, double thickness = 0)
        {
            Polygon = polygon;
            PlatformType = type;
            Thickness = thickness;
        }

        public RoadPlatform()
        {
        }

        public void Serialize(BinaryWriter writer)
        {
            // Always writes version 2, so the type is included.
            writer.Write(2);
            Polygon.Serialize(writer);
            writer.Write(Thickness);
            writer.Write((int)PlatformType);
        }

        public void Deserialize(BinaryReader reader)
        {
            var iversion = reader.ReadInt32();
            Polygon = new Polygon3D();
            Polygon.Deserialize(reader);
            Thickness = reader.ReadDouble();
            // Version 1 data carries no type, so PlatformType keeps its current value: Median on a
            // freshly constructed instance.
            if (iversion > 1)
            {
                PlatformType = (Type)reader.ReadInt32();
            }
        }
    }
}
