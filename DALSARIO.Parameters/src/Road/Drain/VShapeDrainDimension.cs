namespace DALSARIO.Parameters.Road.Drain
{
    #region

    using System;
    using System.IO;
    using System.Xml.Serialization;

    using DALSARIO.Utilities;
    using DALSARIO.Utilities.Interface;

    #endregion

    /// <summary>
    ///     The triangle drain cross-section dimensions' class.
    /// </summary>

    #region VShape

    public class VShapeDrainDimension : IParameter<VShapeDrainDimension>,IMESSerialize, IMESCopy<VShapeDrainDimension>, IDrainDimension
    {
        #region Fields

        public int fb;

        public int h;

        public int w1;

        public int w2;

        #endregion

        #region Properties and Indexers

        #region General

        // General FB
        public int FB
        {
            get { return this.fb; }
            set { this.fb = value; }
        }

        public int H
        {
            get { return this.h; }
            set { this.h = value; }
        }

        public int W1
        {
            get { return this.w1; }
            set { this.w1 = value; }
        }

        public int W2
        {
            get { return this.w2; }
            set { this.w2 = value; }
        }

        #endregion

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="VShapeDrainDimension" /> class.
        /// </summary>
        public VShapeDrainDimension()
        {
            LoadDefaults();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="VShapeDrainDimension" /> class.
        /// </summary>
        /// <param name="fb">Free board parameter.</param>
        /// <param name="h">Drain height.</param>
        /// <param name="w1">Top left triangular drain width.</param>
        /// <param name="w2">Top right triangular drain width.</param>
        public VShapeDrainDimension(int fb, int h, int w1, int w2)
        {
            this.fb = fb;
            this.h = h;
            this.w1 = w1;
            this.w2 = w2;
        }

        #endregion

        #region Methods

        public void LoadDefaults()
        {
            this.fb = 100;
            this.h = 150;
            this.w1 = 75;
            this.w2 = 75;
        }

        /// <summary>
        ///     Gets the drain width.
        /// </summary>
        /// <returns>Width in mm as double.</returns>
        public double GetWidth()
        {
            return W1 + W2;
        }

        public override string ToString()
        {
            return "FB = " + this.fb + ", H = " + this.h+", W1 = "+this.w1+", W2 = " +this.w2;
        }

        #endregion

        #region IParameter<VShapeDrainDimension> Members

        /// <summary>
        /// The order fb, h, w1, w2 must match DeserializeVer1.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            var version = 1;
            writer.Write(version);
            writer.Write(this.fb);
            writer.Write(this.h);
            writer.Write(this.w1);
            writer.Write(this.w2);
        }

        /// <summary>
        ///     Deserialize the infornation in the stream for dimension of v-shape.
        /// </summary>
        /// <param name="reader">The input stream.</param>
        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            if (version == 1)
            {
                DeserializeVer1(reader);
                return;
            }

            throw new Exception("Invalid Version : DALSARIO.Parameters.Road.VShapeDrainDimension.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            this.fb = reader.ReadInt32();
            this.h = reader.ReadInt32();
            this.w1 = reader.ReadInt32();
            this.w2 = reader.ReadInt32();
        }

        #endregion

        #region Copy

        public void CopyTo(VShapeDrainDimension target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(VShapeDrainDimension source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }

    #endregion
}
