namespace DALSARIO.Road.Data.Parameters
{
    using DALSARIO.Library.Mvvm;
    using DALSARIO.Library.Serialization;

    /// <summary>
    /// Settings that control formation of a Platform surface on import
    /// </summary>
    public class PlatformSettings : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Thicknesses are in metres.
        /// </summary>
        public PlatformSettings()
        {
            this.CurveApproximation = 5.0;
            this.VerticalCurveApproximation = 10.0;
            this.CarriagewayThickness = 0.4;
            this.ShoulderThickness = 0.2;
        }


        /// <summary>
        /// Gets or sets approximation of lines in curves letter x Cell size
        /// </summary>
        public double CurveApproximation
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets VerticalCurveApproximation
        /// </summary>
        public double VerticalCurveApproximation
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets carriageway thickness in metres
        /// </summary>
        public double CarriagewayThickness
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets shoulder thickness in metres
        /// </summary>
        public double ShoulderThickness
        {
            get { return Get<double>(); }
            set { Set(value); }
        }


        /// <summary>
        /// There is no version branching in Deserialize. Adding a field needs a version bump and a
        /// guarded read there.
        /// </summary>
        uint IMESSerializable.Version => 1;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(CurveApproximation);
            writer.Write(VerticalCurveApproximation);
            writer.Write(CarriagewayThickness);
            writer.Write(ShoulderThickness);
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Read in the same fixed order that Serialize writes.
            CurveApproximation = reader.ReadDouble();
            VerticalCurveApproximation = reader.ReadDouble();
            CarriagewayThickness = reader.ReadDouble();
            ShoulderThickness = reader.ReadDouble();
        }
    }
}
