/*
 * Pipe detailing records: an abstract base stores length and pipe count, and circular and
 * rectangular subclasses add their cross-section sizes. Each subclass writes its own version and
 * sizes, then calls the base, which writes a second version, the length and the count. The stream
 * therefore carries two headers, and reading follows the same nesting.
 */
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project.OSD
{
    public abstract class PipeDetailingData : IMESSerialize 
    {
        public double Length { get; set; }
        /// <summary>
        /// The count starts at 1, and reading a circular layout-1 record leaves it unchanged.
        /// </summary>
        public uint Number { get; set; } = 1;  

        public virtual void Serialize(BinaryWriter writer)
        {
            int ver = 1;
            writer.Write(ver);
            writer.Write(Length);
            writer.Write(Number);
        }

        public virtual void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            Length = reader.ReadDouble();
            Number = reader.ReadUInt32();
        }
    }

    public class CircularPipeDetailingData : PipeDetailingData
    {
        public double Diameter { get; set; }

        public override void Serialize(BinaryWriter writer)
        {
            int ver = 2;
            writer.Write(ver);
            writer.Write(Diameter);
            base.Serialize(writer);
        }

        public override void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            // Circular layout 1 stored length then diameter, with no base header or count. Version
            // 2 and any other value read the nested layout.
            if (ver == 1)
            {
                Length = reader.ReadDouble();
                Diameter = reader.ReadDouble();
            }
            else
            {
                Diameter = reader.ReadDouble();
                base.Deserialize(reader);
            }
        }
    }

    public class RectPipeDetailingData : PipeDetailingData
    {
        public double Width { get; set; }
        public double Height { get; set; }

        public override void Serialize(BinaryWriter writer)
        {
            int ver = 1;
            writer.Write(ver);
            writer.Write(Width);
            writer.Write(Height);
            base.Serialize(writer);
        }

        public override void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            Width = reader.ReadDouble();
            Height = reader.ReadDouble();
            base.Deserialize(reader);
        }
    }
}
