/*
 * Holds three on/off display settings, all true after construction, stored through the base
 * class's Get/Set with change notification. The settings are written to a versioned stream and
 * read back; version 1 data lacks the last flag.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Entities
{
    public class PlatformDisplay : ObservableObject, IMESSerializable
    {

        public PlatformDisplay()
        {
            ShowMark = true;
            ShowHeight = true;
            AlwaysShowPlatformMarkHeight = true;
        }

        public bool AlwaysShowPlatformMarkHeight { get { return Get<bool>(); } set { Set(value); } }
        public bool ShowHeight { get { return Get<bool>(); } set { Set(value); } }
        public bool ShowMark { get { return Get<bool>(); } set { Set(value); } }

        #region IMESSerializable Members

        /// <summary>
        /// Version 2 adds AlwaysShowPlatformMarkHeight after the two version 1 flags.
        /// </summary>
        uint IMESSerializable.Version { get { return 2; } }

        /// <summary>
        /// The write order must match DeserializeVer1 followed by the extra read in
        /// DeserializeVer2.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(ShowHeight);
            writer.Write(ShowMark);
            writer.Write(AlwaysShowPlatformMarkHeight);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                default:
                    throw new NotImplementedException($"{version} not found");
            }
        }

        /// <summary>
        /// Reads the shared version 1 prefix first; with version 1 data,
        /// AlwaysShowPlatformMarkHeight keeps its constructor default of true.
        /// </summary>
        void DeserializeVer2(IMESDeserializer reader)
        {
            DeserializeVer1(reader);
            AlwaysShowPlatformMarkHeight = reader.ReadBoolean();
        }

        void DeserializeVer1(IMESDeserializer reader)
        {
            ShowHeight = reader.ReadBoolean();
            ShowMark = reader.ReadBoolean();
        }
        #endregion
    }
}
