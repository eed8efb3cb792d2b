/*
 * Holds options for the recent files list: a maximum count that defaults to 10, and a flag for
 * dropping missing files that defaults to true. It stores them as an int followed by a bool under
 * version 1.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.Data.UserSettings
{
    public class RecentFiles : ObservableObject, IMESSerializable
    {
        public RecentFiles()
        {
            MaxFiles = 10;
            RemoveMissingFiles = true;
        }

        public int MaxFiles
        {
            get { return Get<int>("MaxFiles"); }
            set { Set(value, "MaxFiles"); }
        }

        public bool RemoveMissingFiles
        {
            get { return Get<bool>("RemoveMissingFiles"); }
            set { Set(value, "RemoveMissingFiles"); }
        }

        uint IMESSerializable.Version { get { return 1; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(MaxFiles);
            writer.Write(RemoveMissingFiles);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads must follow the write order, the int first and then the bool.
            MaxFiles = reader.ReadInt32();
            RemoveMissingFiles = reader.ReadBoolean();
        }
    }
}
