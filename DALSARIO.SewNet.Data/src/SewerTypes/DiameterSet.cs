using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.SewNet.Data.SewerTypes
{
    /// <summary>
    /// Define manholes diameters size
    /// </summary>
    /// <seealso cref="DALSARIO.Library.Mvvm.ObservableObject" />
    public class DiameterSet : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Gets or sets the inner diameter.
        /// </summary>
        /// <value>
        /// The inner diameter.
        /// </value>
        public double InnerDiameter
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Gets the outer diameter.
        /// </summary>
        /// <value>
        /// The outer diameter.
        /// </value>
        public double OuterDiameter => InnerDiameter + 2 * Thickness;

        /// <summary>
        /// Gets or sets the thickness.
        /// </summary>
        /// <value>
        /// The thickness.
        /// </value>
        public double Thickness
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the diameter of the minimum manhole.
        /// </summary>
        /// <value>
        /// The diameter of the minimum manhole.
        /// </value>
        public double MinManholeDiameter
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the normal design pressure.
        /// </summary>
        /// <value>
        /// The normal design pressure.
        /// </value>
        public double NormalDesignPressure
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the burst design pressure.
        /// </summary>
        /// <value>
        /// The burst design pressure.
        /// </value>
        public double BurstDesignPressure
        {
            get => Get<double>();
            set => Set(value);
        }

        public override bool Equals(object obj)
        {
            // Equality and hashing use InnerDiameter alone, so sets differing only in thickness or
            // pressures are equal; keep both methods in step.
            if (!(obj is DiameterSet)) return false;
            return InnerDiameter == ((DiameterSet)obj).InnerDiameter;
        }

        public override int GetHashCode()
        {
            return this.InnerDiameter.GetHashCode();
        }

        #region IMESSerializable interface implementation

        /// <summary>
        /// The order of written fields below is the file format for version 1; Deserialize must
        /// read them in exactly this order.
        /// </summary>
        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(InnerDiameter);
            writer.Write(Thickness);
            writer.Write(MinManholeDiameter);
            writer.Write(NormalDesignPressure);
            writer.Write(BurstDesignPressure);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The version argument is ignored, so any format change needs version handling here.
            InnerDiameter = reader.ReadDouble();
            Thickness = reader.ReadDouble();
            MinManholeDiameter = reader.ReadDouble();
            NormalDesignPressure = reader.ReadDouble();
            BurstDesignPressure = reader.ReadDouble();
        }
        #endregion
    }
}
