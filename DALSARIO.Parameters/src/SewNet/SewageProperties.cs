/*
 * Holds three physical properties of sewage (kinematic viscosity, density and bulk modulus) with
 * defaults of 1.13E-06 m²/s, 1000 kg/m³ and 2200 MPa. The attributes expose them in a property
 * grid in that order, with units in the display names. Serialize writes a version and then the
 * three doubles, and Deserialize accepts only version 1 and reads them back in the same order.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.Parameters.SewNet
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class SewageProperties : IMESSerialize
    {
        public SewageProperties()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // Units follow the display names below: square metres per second for viscosity,
            // kilograms per cubic metre for density and megapascals for bulk modulus.
            Viscosity = 1.13E-06;
            SewageDensity = 1000.0;
            BulkModulus = 2200.0;
        }

        [Category("General")]
        [DisplayName("Kinematic Viscosity, m²/s")]
        [Description("Viscosity of sewage flow within the sewer; Used in colebrook-white equation for calculation of velocity and capacity (gravity pipes)")]
        [PropertyOrder(1)]
        public double Viscosity { get; set; }
        [Category("General")]
        [DisplayName("Sewage Density (kg/m³)")]
        [Description("Density of sewage fluid flowing within sewer pipes")]
        [PropertyOrder(2)]
        public double SewageDensity { get; set; }
        [Category("General")]
        [DisplayName("Bulk modulus of sewage (MPa)")]
        [Description("Bulk of modulus of sewage fluid flowing within sewer pipes")]
        [PropertyOrder(3)]
        public double BulkModulus { get; set; }

        #region File I/O
        /// <summary>
        /// The write order of viscosity, density, then bulk modulus is the stream layout that
        /// Deserialize1 depends on.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            const int currentVersion = 1;
            writer.Write(currentVersion);
            writer.Write(this.Viscosity);
            writer.Write(this.SewageDensity);
            writer.Write(this.BulkModulus);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Any other version throws SerializeVersionNotFound before any property is changed.
            var version = reader.ReadInt32();
            if (version == 1)
                this.Deserialize1(reader);
            else
                throw new SerializeVersionNotFound(version);
        }

        private void Deserialize1(BinaryReader reader)
        {
            this.Viscosity = reader.ReadDouble();
            this.SewageDensity = reader.ReadDouble();
            this.BulkModulus = reader.ReadDouble();
        }
        #endregion File I/O
    }
}
