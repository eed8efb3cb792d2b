/*
 * Holds a single display flag for boundaries, ShowMark, written and read as one boolean; the
 * version argument is not consulted when reading.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Entities
{
    public class BoundaryDisplay : ObservableObject, IMESSerializable
    {
        public bool ShowMark
        {
            get => Get<bool>();
            set => Set(value);
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(ShowMark);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            ShowMark = reader.ReadBoolean();
        }
    }
}
