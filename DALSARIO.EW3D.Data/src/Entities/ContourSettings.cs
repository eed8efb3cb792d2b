/*
 * Holds contour display settings: a visibility flag plus minor and major intervals, which start as
 * hidden, 2000 and 10,000.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Entities
{
    public class ContourSettings : ObservableObject, IMESSerializable
    {
        public ContourSettings()
        {
            Show = false;
            MinorInterval = 2000;
            MajorInterval = 10_000;
        }
        public bool Show { get => Get<bool>(nameof(Show)); set => Set(value, nameof(Show)); }
        public double MinorInterval { get => Get<double>(nameof(MinorInterval)); set => Set(value, nameof(MinorInterval)); }
        public double MajorInterval { get => Get<double>(nameof(MajorInterval)); set => Set(value, nameof(MajorInterval)); }

        #region Serialization
        uint IMESSerializable.Version
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Writes both intervals before the flag; Deserialize reads them back in that same order,
        /// so the two must change together.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(MinorInterval);            
            writer.Write(MajorInterval);
            writer.Write(Show);
        }


        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {            
            MinorInterval = reader.ReadDouble();
            MajorInterval = reader.ReadDouble();
            Show = reader.ReadBoolean();

            // A stored zero falls back to the constructor default, so a file holding 0 for
            // MinorInterval loads it as 2000, and 0 for MajorInterval as 10,000.
            if (MinorInterval == 0)
                MinorInterval = 2000;
            if (MajorInterval == 0)
                MajorInterval = 10_000;
        }
        #endregion
    }
}
