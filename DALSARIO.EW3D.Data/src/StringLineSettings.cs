/*
 * Observable flags for showing string lines, their boundary and their face indices, all false by
 * default, stored at format version 2. The stream holds Show, ShowBoundary and then ShowFaceIndex;
 * version 1 data lacks the last flag, so reading it leaves ShowFaceIndex as it was.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data
{
    public class StringLineSettings : ObservableObject, IMESSerializable
    {
        public StringLineSettings()
        {
            Show = false;
            ShowBoundary = false;
            ShowFaceIndex = false;
        }

        public bool Show
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowFaceIndex
        {
            get => Get<bool>();
            set => Set(value);
        }
        public bool ShowBoundary
        {
            get => Get<bool>();
            set => Set(value);
        }

        uint IMESSerializable.Version
        {
            get => 2;
        }

        /// <summary>
        /// The write order differs from the declaration order, and Deserialize must read in this
        /// same order.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Show);
            writer.Write(ShowBoundary);
            writer.Write(ShowFaceIndex);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Show = reader.ReadBoolean();
            ShowBoundary = reader.ReadBoolean();
            if (version == 1)
            {
                return;
            }

            ShowFaceIndex = reader.ReadBoolean();
        }
    }
}
