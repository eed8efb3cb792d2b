/*
 * Carries the DEM cell size, the threshold and two flags. It reads streams of versions 1 to 3 and
 * always writes the version 3 layout.
 */
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Parameters
{
    public class DEM : IMESSerializable
    {
        public double DEMCellSize { get; set; }
        public double TauDEMThreshold { get; set; }
        public bool NcFlag { get; set; }
        public bool UseInputWeightGrid { get; set; }

        public DEM()
        {
            DEMCellSize = 3000;
            TauDEMThreshold = 50;
            UseInputWeightGrid = true;
        }

        public uint Version => 3;

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            DEMCellSize = reader.ReadDouble();
            TauDEMThreshold = reader.ReadDouble();
            // Version 1 streams hold only the two doubles, so NcFlag and UseInputWeightGrid keep
            // their current values. After the constructor these are false and true.
            if (version == 1) return;
            NcFlag = reader.ReadBoolean();
            // Version 2 streams add NcFlag only; UseInputWeightGrid is present only from version
            // 3.
            if (version == 2) return;
            UseInputWeightGrid = reader.ReadBoolean();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(DEMCellSize);
            writer.Write(TauDEMThreshold);
            writer.Write(NcFlag);
            writer.Write(UseInputWeightGrid);
        }
    }   
}
