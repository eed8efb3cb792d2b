/*
 * Holds a single drawing-format setting and stores it as one enum value under version 1.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;

namespace DALSARIO.MiTS.Common.Data.UserSettings
{
    /// <summary>
    /// Kept only so older saved data can still be read. Default export format is Dwg2013.
    /// </summary>
    [System.Obsolete("Only maintained for deserialization purpose")]
    public class Export : ObservableObject, IMESSerializable
    {
        public Export()
        {
            ExportFormat = DrawingFormatVersion.Dwg2013;
        }

        public DrawingFormatVersion ExportFormat
        {
            get { return Get<DrawingFormatVersion>("ExportFormat"); }
            set { Set(value, "ExportFormat"); }
        }

        uint IMESSerializable.Version { get { return 1; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(ExportFormat);
        }

        /// <summary>
        /// The version argument is not checked, so any stored record is read as exactly one enum
        /// value. That value overwrites the constructor's default.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            ExportFormat = reader.ReadEnum<DrawingFormatVersion>();
        }
    }
}
