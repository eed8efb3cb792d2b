/*
 * Represents one point by its 3D position and exposes the coordinates singly and as a 2D position
 * for IPointEntity. Setters are internal, and each axis setter replaces the whole Point3D with one
 * coordinate changed. Points serialize as three doubles in version 2.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Entities;

namespace DALSARIO.EW3D.Data.Entities
{
    public class SurveyPoint : IMESSerializable, IPointEntity
    {
        public SurveyPoint()
        {
            Position = default(Point3D);
        }
        /// <summary>
        /// With every parameter optional, a call with no arguments still binds to the parameterless
        /// constructor, because C# prefers the overload that needs no defaults.
        /// </summary>
        public SurveyPoint(double x = 0, double y = 0, double z = 0) : this(new Point3D( x, y, z ))
        {
        }

        public SurveyPoint(Point3D position) : this()
        {
            Position = position;
        }

        public Point3D Position { get; internal set; }
        PointD IPointEntity.Position => Position.ToPointD();
        public double X { get { return Position.X; } internal set { Position = new Point3D(value, Y, Z); } }
        public double Y { get { return Position.Y; } internal set { Position = new Point3D(X, value, Z); } }
        public double Z { get { return Position.Z; } internal set { Position = new Point3D(X, Y, value); } }
        public uint Version => 2;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(X);
            writer.Write(Y);
            writer.Write(Z);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            var x = reader.ReadDouble();
            var y = reader.ReadDouble();
            var z = reader.ReadDouble();
            Position = new Point3D(x, y, z);
            if (version == 1)
            {
                // Version 1 data has a string dictionary after the coordinates; it is read only to
                // move the stream past it, and its content is dropped.
                reader.ReadDictionary<string, string>();
            }
        }
    }
}
