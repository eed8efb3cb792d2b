/*
 * Holds one observable Show flag and persists it as a single boolean in format version 1;
 * Deserialize reads that boolean whatever version it is given.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Entities
{
    public class SoilProfileSettings : ObservableObject, IMESSerializable
    {
        public bool Show
        {
            get { return Get<bool>("Show"); }
            set { Set(value, "Show"); }
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Show);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Show = reader.ReadBoolean();
        }
    }
}
