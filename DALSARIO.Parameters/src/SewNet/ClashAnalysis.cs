/*
 * Holds the two vertical clearance settings in millimetres used for pipe clash checks and persists
 * them as a versioned binary record. Serialize writes the version int and then both doubles, and
 * Deserialize reads them back in the same order.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.SewNet
{
    /// <summary>
    /// Clash analysis settings are shown in a property grid through PropertiesDeluxeTypeConverter.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ClashAnalysis: IParameter<ClashAnalysis>, IMESSerialize, IMESCopy<ClashAnalysis>
    {
        public ClashAnalysis()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // The default thickness is 150 / 2, which is 75 mm; the minimum clearance defaults to
            // 300 mm.
            this.MaterialThickness = 150.00/2;
            this.Minimum = 300.00;
        }

        /// <summary>
        /// The format version that Serialize writes; it is fixed at 1 and must match a case in
        /// Deserialize.
        /// </summary>
        internal int Version
        {
            get
            {
                return 1;
            }
        }

        [Category("Vertical Clearance")]
        [DisplayName("Material Thickness, mm")]
        [PropertyOrder(1)]
        [Description("Total material thickness of drain and sewer pipe.")]
        public double MaterialThickness { get; set; }

        /// <summary>
        /// The description gives the clearance formula; for example, a drain IL of 2000 mm, a sewer
        /// IL of 1200 mm and a 450 mm sewer diameter give a clearance of 350 mm, which is at least
        /// the 300 mm default.
        /// </summary>
        [Category("Vertical Clearance")]
        [DisplayName("Minimum, mm")]
        [PropertyOrder(2)]
        [Description("Example: Drain above sewer pipe. Clearance = Drain IL - Sewer IL - Sewer pipe diameter.")]
        public double Minimum { get; set; }

        /// <summary>
        /// Writes the version first so that Deserialize can pick the matching reader.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(this.Version);

            if (this.Version == 1)
            {
                this.Serialize1(writer);
            }
            else
            { 
                // default to version 1
                this.Serialize1(writer);
            }
        }

        private void Serialize1(BinaryWriter writer)
        { 
            writer.Write(this.MaterialThickness);
            writer.Write(this.Minimum);
        }

        /// <summary>
        /// Versions other than 1 raise SerializeVersionNotFound carrying the version that was read,
        /// and no values are changed.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        { 
            int version = reader.ReadInt32();
            if (version == 1)
            {
                this.DeserializeVer1(reader);
            }
            else
            {
                throw new SerializeVersionNotFound(version);
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            this.MaterialThickness = reader.ReadDouble();
            this.Minimum = reader.ReadDouble();
        }

        #region IMESCopy Members

        /// <summary>
        /// Copying in both directions is done by Copy.CopyObject with the source first and the
        /// target second.
        /// </summary>
        public void CopyTo(ClashAnalysis target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(ClashAnalysis source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion
    }
}
