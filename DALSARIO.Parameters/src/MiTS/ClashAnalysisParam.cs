namespace DALSARIO.Parameters.MiTS
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;

    using DALSARIO.Utilities;
    using DALSARIO.Utilities.Interface;

    /// <summary>
    /// Clash analysis parameters
    /// </summary>
    public class ClashAnalysisParam : IMESSerialize, IMESCopy<ClashAnalysisParam>
    {
        #region Constructors and Destructors
        public ClashAnalysisParam()
        {
            this.LoadDefaults();
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets or sets the drain thickness.
        /// </summary>
        /// <value>
        /// The drain thickness.
        /// </value>
        public double DrainThickness
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the sewer thickness.
        /// </summary>
        /// <value>
        /// The sewer thickness.
        /// </value>
        public double SewerThickness
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the water thickness.
        /// </summary>
        /// <value>
        /// The water thickness.
        /// </value>
        public double WaterThickness
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the minimum vertical clearance.
        /// </summary>
        /// <value>
        /// The minimum vertical clearance.
        /// </value>
        public double MinVerticalClearance
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the min horizontal clearance.
        /// </summary>
        /// <value>
        /// The min horizontal clearance.
        /// </value>
        public double MinHorizontalClearance
        {
            get; set;
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        internal int Version
        {
            get
            {
                return 1;
            }
        }
        #endregion//properties

        #region Methods

        /// <summary>
        /// Loads the defaults.
        /// </summary>
        public void LoadDefaults()
        {
            // Defaults: 50 for each thickness, 300 minimum vertical clearance and 600 minimum
            // horizontal clearance.
            this.DrainThickness = 50;
            this.SewerThickness = 50;
            this.WaterThickness = 50;
            this.MinVerticalClearance = 300;
            this.MinHorizontalClearance = 600;
        }
        #endregion

        #region Serialize and Deserialize

        /// <summary>
        /// Serializes the specified clash analysis instance to the writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <exception cref="DALSARIO.Utilities.SerializeVersionNotFound"><c>SerializeVersionNotFound</c>.</exception>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(this.Version);

            if (this.Version == 1)
                this.SerializeVer1(writer);
            else
                throw new SerializeVersionNotFound(this.Version);
        }

        /// <summary>
        /// Values are written as doubles in this order; DeserializeVer1 must read them in the same
        /// order.
        /// </summary>
        private void SerializeVer1(BinaryWriter writer)
        {
            writer.Write(this.DrainThickness);
            writer.Write(this.SewerThickness);
            writer.Write(this.WaterThickness);
            writer.Write(this.MinVerticalClearance);
            writer.Write(this.MinHorizontalClearance);
        }

        /// <summary>
        /// Deserializes the specified clash analysis instance from the reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <exception cref="DALSARIO.Utilities.SerializeVersionNotFound"><c>SerializeVersionNotFound</c>.</exception>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            if (version == 1)
                this.DeserializeVer1(reader);
            else
                throw new SerializeVersionNotFound(version);
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            this.DrainThickness = reader.ReadDouble();
            this.SewerThickness = reader.ReadDouble();
            this.WaterThickness = reader.ReadDouble();
            this.MinVerticalClearance = reader.ReadDouble();
            this.MinHorizontalClearance = reader.ReadDouble();
        }
        #endregion

        #region Copy
        public void CopyTo(ClashAnalysisParam target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ClashAnalysisParam source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
