/*
 * Holds two display flags for a cut line, ShowMark and ShowFull. Both are written and read as
 * booleans in a fixed order, without consulting the version.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Entities
{
    public class CutLineDisplay : ObservableObject, IMESSerializable
    {
        public CutLineDisplay()
        {
            // Both flags default to true, so a new cut line shows its mark and its full extent
            // until they are changed.
            ShowFull = true;
            ShowMark = true;
        }

        public bool ShowMark
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowFull
        {
            get => Get<bool>();
            set => Set(value);
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(ShowMark);
            writer.Write(ShowFull);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Read in the same order Serialize writes them, ShowMark then ShowFull.
            ShowMark = reader.ReadBoolean();
            ShowFull = reader.ReadBoolean();
        }
    }
}
