/*
 * Holds model settings: a contour interval, which defaults to 2000, and the maximum and minimum Z
 * levels, which start at the type default. Serialize writes these three doubles. Deserialize reads
 * the same three for every version, and for version 2 streams it also consumes one trailing Int32.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Parameters
{
    public class Model : ObservableObject, IMESSerializable
    {
        public Model()
        {
            
            this.ContourInterval = 2000;
        }

        public double ContourInterval
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// This value is not set in the constructor, so it starts at zero.
        /// </summary>
        public double MaximumZLevel
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double MinimumZLevel
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        #region Serialization

        public uint Version { get { return 3; } }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.ContourInterval);
            writer.Write(this.MaximumZLevel);
            writer.Write(this.MinimumZLevel);

        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.ContourInterval = reader.ReadDouble();
            this.MaximumZLevel = reader.ReadDouble();
            this.MinimumZLevel = reader.ReadDouble();

            if (version == 1)
            {
                return;
            }

            // Only version 2 streams carry this extra Int32. It is read and discarded so that the
            // reader stays aligned; versions 1 and 3 have no such value.
            if (version == 2)
            {
                reader.ReadInt32(); //legacy SoilPointsLayer
            }

        }

        #endregion
    }
}
