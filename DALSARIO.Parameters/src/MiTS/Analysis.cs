/*
 * Holds one analysis setting, the interpolation technique, with a default, a versioned binary
 * format and copy helpers. Serialize writes the number from Version and then the technique as an
 * int32. Deserialize reads the leading version and picks the matching reader, so writer and reader
 * must agree on field order. The constructor calls LoadDefaults, so every new instance starts at
 * the default technique.
 */
namespace DALSARIO.Parameters.MiTS
{
    using System;
    using System.ComponentModel;
    using System.IO;

    using DALSARIO.Parameters.EW3D;
    using DALSARIO.Utilities;
    using DALSARIO.Utilities.Interface;

    using DALSARIO.Parameters.MiTS;

    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Analysis : IMESSerialize, IMESCopy<Analysis>
    {
        #region Constructors and Destructors

        /// <summary>
        /// constructer function for analysis
        /// </summary>
        public Analysis()
        {
            LoadDefaults();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Format number written by Serialize; because it is fixed at 2, every stream this class
        /// writes uses the version-2 layout, while Deserialize still accepts version 1.
        /// </summary>
        internal int Version
        {
            get
            {
                return 2; 
            }
        }
        #endregion
        #region General - DEM to 3D Model interpolation method

        /// <summary>
        /// These attributes place the property under "General" in a property grid, with one
        /// description line per option; its text display goes through
        /// InterpolationTechniqueConverter.
        /// </summary>
        [Category("General")]
        [DisplayName("Interpolate Technique")]
        [Description("Nearest : " + "Spline interpolation based on nearest control points.\r\n" +
            "Linear : " + "Linear spline interpolation.\r\n" +
            "Cubic : " + "Cubic spline interpolation.\r\n" +
            "V4 : " + "Radial basis function interpolation."
            )]
        [PropertyOrder(1)]
        [TypeConverter(typeof(InterpolationTechniqueConverter))]
        public InterpolationTechnique InterpolationTechnique { get; set; }

        /// <summary>
        /// Loads the defaults.
        /// </summary>
        public void LoadDefaults()
        {
            this.InterpolationTechnique = InterpolationTechnique.Nearest;
        }
        #endregion
        #region Serialize and Deserialize
        /// <summary>
        /// Serialize the analysis property to serialize writter
        /// </summary>
        /// <param name="writer">The input binary stream.</param>
        /// <exception cref="DALSARIO.Utilities.SerializeVersionNotFound">version</exception>
        public void Serialize(BinaryWriter writer)
        {
            // The version is written before any data so Deserialize can pick the layout; a
            // version-2 stream is 8 bytes, the number 2 followed by the technique value.
            writer.Write(this.Version);
            switch (this.Version)
            {
                case 1:
                    this.SerializeVer1(writer);
                    break;
                case 2: this.SerializeVer2(writer);
                    break;
                default:
                    throw new SerializeVersionNotFound(this.Version);
            }
        }

        private void SerializeVer1(BinaryWriter writer)
        {
            writer.Write((int)(this.InterpolationTechnique));
        }

        private void SerializeVer2(BinaryWriter writer)
        {
            writer.Write((int)(this.InterpolationTechnique));
        }

        /// <summary>
        /// Deserializes the specified reader.
        /// </summary>
        /// <param name="reader">The input binary stream.</param>
        /// <exception cref="DALSARIO.Utilities.SerializeVersionNotFound">version</exception>
        public void Deserialize(BinaryReader reader)
        {
            // An unknown version throws SerializeVersionNotFound after the 4-byte version has been
            // consumed and before any property changes.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    this.DeserializeVer1(reader);
                    break;
                case 2: this.DeserializeVer2(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            int interpolationTechnique = reader.ReadInt32();
            // The enum cast does not check that the number is a defined member, so an unexpected
            // value is stored unchanged.
            this.InterpolationTechnique = (InterpolationTechnique)interpolationTechnique;
            // The two further int32 values of this layout are read only to move the reader past
            // them; their values are dropped.
            reader.ReadInt32();
            reader.ReadInt32();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            int interpolationTechnique = reader.ReadInt32();
            this.InterpolationTechnique = (InterpolationTechnique)interpolationTechnique;
        }
        #endregion

        #region Copy
        public void CopyTo(Analysis target)
        {
            // This instance is the source and target receives its values; CopyFrom runs the copy
            // the other way.
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(Analysis source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion

    }
}
