/*
 * Describes one soil texture entry with a name, a permeability code, a hydrological soil group
 * string and a soil structure code, each an observable property stored through the base class's
 * Get and Set. It saves and loads these four values in one fixed order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Parameters.ESCP
{
    public class SoilTexture : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// The parameterless form gives empty strings and zero codes.
        /// </summary>
        public SoilTexture() : this(string.Empty, 0, string.Empty, 0)
        {
        }

        public SoilTexture(string name, int permeabilityCode, string hydrologicalSoilGroup, int soilStructureCode)
        {
            Name = name;
            PermeabilityCode = permeabilityCode;
            HydrologicalSoilGroup = hydrologicalSoilGroup;
            SoilStructureCode = soilStructureCode;
        }

        public string Name
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public int PermeabilityCode
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public string HydrologicalSoilGroup
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public int SoilStructureCode
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public uint Version
        {
            get { return 1; }
        }

        public void Serialize(IMESSerializer writer)
        {
            // Field order must match Deserialize exactly (string, int, string, int); swapping any
            // two would misread saved data.
            writer.Write(Name);
            writer.Write(PermeabilityCode);
            writer.Write(HydrologicalSoilGroup);
            writer.Write(SoilStructureCode);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString();
            PermeabilityCode = reader.ReadInt32();
            HydrologicalSoilGroup = reader.ReadString();
            SoilStructureCode = reader.ReadInt32();
        }
    }
}
