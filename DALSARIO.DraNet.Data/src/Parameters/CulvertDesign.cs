using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.DraNet.Data.Parameters
{
    /// <summary>
    /// Design parameters applying to each culvert
    /// </summary>
    public class CulvertDesign : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Creates a new instance of <see cref="CulvertDesign"/>
        /// </summary>
        public CulvertDesign()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Resets the properties to their default values
        /// </summary>
        public void LoadDefaults()
        {
             MinCover = 1.2;
        }


        /// <summary>
        /// Minimum height of cover to support the road pavement and (possible) traffic above the culvert
        /// </summary>
        public double MinCover
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <inheritdoc />
        uint IMESSerializable.Version => 2;

        /// <inheritdoc />
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(MinCover);
        }

        /// <inheritdoc />
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Version 1 stored a second double after MinCover; it is read and discarded so the
            // stream stays aligned for whatever follows.
            if (version == 1) {
                MinCover = reader.ReadDouble();
                reader.ReadDouble();
                return;
            }
            // Version 2 onward stores MinCover alone.
            MinCover = reader.ReadDouble();
        }
    }
}
