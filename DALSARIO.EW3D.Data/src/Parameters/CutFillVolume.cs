/*
 * Observable design parameter that selects the area topsoil removal applies to; it defaults to
 * Boundary and is stored as a single enum value.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Parameters
{
    public class CutFillVolume : ObservableObject, IMESSerializable, IDesignParameter
    {
        public CutFillVolume()
        {
            LoadDefaults();
        }

        public TopSoilRemovalArea TopSoilRemovalArea
        {
            get { return Get<TopSoilRemovalArea>(); }
            set { Set(value); }
        }
        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(TopSoilRemovalArea);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads the single enum that Serialize writes. Version is 1, so the version argument
            // is not checked.
            TopSoilRemovalArea = reader.ReadEnum<TopSoilRemovalArea>();
        }  

        public void LoadDefaults()
        {
            TopSoilRemovalArea = TopSoilRemovalArea.Boundary;
        }
    }
}
