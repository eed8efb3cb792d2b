/*
 * A drain with zero horizontal length. It writes only a version number, which Deserialize reads
 * and discards without checking it.
 */
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.EWData
{
    public class NoneDrain : ISlopeDrain, IMESSerialize
    {
        public double TotalXLength => 0.0;

        public void Deserialize(BinaryReader reader)
        {
            reader.ReadInt32();
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
        }
    }
}
