/*
 * Holds one drain run's levels and size, derives the end invert and the depth at each end, and
 * writes the six inputs to a binary stream after a version number, in the same order Deserialize
 * reads them.
 */
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project.OSD
{
    public class DrainDetailingData : IMESSerialize
    {
        public double TDLStart { get; set; }
        public double TDLEnd { get; set; }
        public double ILStart { get; set; }
        public int Gradient { get; set; }
        public double DrainWidth { get; set; }
        public double DrainLength { get; set; }

        /// <summary>
        /// Falls from ILStart by DrainLength / Gradient, a 1-in-N slope: ILStart 10, length 50 and
        /// gradient 250 give 9.8. Gradient 0 gives infinity or NaN, and dEnd inherits that value.
        /// </summary>
        public double ILEnd { get { return ILStart - DrainLength / Gradient; } }
        public double dStart { get { return TDLStart - ILStart; } }
        public double dEnd { get { return TDLEnd - ILEnd; } }

        public void Serialize(BinaryWriter writer)
        {
            int ver = 1;
            writer.Write(ver);
            writer.Write(TDLStart); //Source: TDL Start
            writer.Write(TDLEnd); //Source: TDL End
            writer.Write(ILStart);
            writer.Write(Gradient);
            writer.Write(DrainWidth);
            writer.Write(DrainLength);
        }

        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            TDLStart = reader.ReadDouble();
            TDLEnd = reader.ReadDouble();
            ILStart = reader.ReadDouble();
            Gradient = reader.ReadInt32();
            DrainWidth = reader.ReadDouble();
            DrainLength = reader.ReadDouble();
        }
    }
}
