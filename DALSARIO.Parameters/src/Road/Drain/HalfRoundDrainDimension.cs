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
    ///     The half-round drain cross-section dimensions' class.
    /// </summary>
    public class HalfRoundDrainDimension : IParameter<HalfRoundDrainDimension>, IMESSerialize, IMESCopy<HalfRoundDrainDimension>, IDrainDimension
    {
        #region Fields

        /// <summary>
        /// Public fields hold the values; the properties just wrap them.
        /// </summary>
        public int fb;

        public int h1;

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

        // General Half Round Upper Height
        public int H1
        {
            get { return this.h1; }
            set { this.h1 = value; }
        }

        // General Half Round Lower Height
        public double H2 => this.w2 / 2.0;

        // General Half Round Upper Width
        public int W1
        {
            get { return this.w1; }
            set { this.w1 = value; }
        }

        // General Half Round Lower Width
        public int W2
        {
            get { return this.w2; }
            set { this.w2 = value; }
        }

        #endregion

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="HalfRoundDrainDimension" /> class.
        /// </summary>
        public HalfRoundDrainDimension()
        {
            LoadDefaults();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="HalfRoundDrainDimension" /> class.
        /// </summary>
        /// <param name="fb">Free board parameter.</param>
        /// <param name="h1">The height of the upper drain.</param>
        /// <param name="w1">The diameter of the upper drain cylinder.</param>
        /// <param name="w2">The diameter of the lower drain half-sphere.</param>
        public HalfRoundDrainDimension(int fb, int h1, int w1, int w2)
        {
            this.fb = fb;
            this.h1 = h1;
            this.w1 = w1;
            this.w2 = w2;
        }

        #endregion

        #region IParameter<HalfRoundDrainDimension> Members

        /// <summary>
        /// Defaults: 300 free board, 450 upper height, 450 upper width, 225 lower width, which
        /// gives H2 = 112.5.
        /// </summary>
        public void LoadDefaults()
        {
            this.fb = 300;
            this.h1 = 450;
            this.w1 = 450;
            this.w2 = 225;
        }

        /// <summary>
        ///     Gets the drain width.
        /// </summary>
        /// <returns>Width in mm as double.</returns>
        public double GetWidth()
        {
            return W1;
        }

        /// <summary>
        ///     Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        ///     A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "FB = " + this.fb + ", H1 = " + this.h1 + ", H2 = " + this.H2.ToString("0.0") + ", W1 = " + this.w1 + ", w2 = " + this.w2;
        }

        /// <summary>
        /// The order fb, h1, w1, w2 must match DeserializeVer1. H2 is not written because it is
        /// computed from w2.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            var version = 1;
            writer.Write(version);
            writer.Write(this.fb);
            writer.Write(this.h1);
            writer.Write(this.w1);
            writer.Write(this.w2);
        }

        /// <summary>
        ///     Deserialize the information into this HalfRoundDrainDimension
        /// </summary>
        /// <param name="reader">An input binary stream.</param>
        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            if (version == 1)
            {
                DeserializeVer1(reader);
                return;
            }

            throw new Exception("Invalid Version : DALSARIO.Parameters.Road.HalfRoundDrainDimension.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            this.fb = reader.ReadInt32();
            this.h1 = reader.ReadInt32();
            this.w1 = reader.ReadInt32();
            this.w2 = reader.ReadInt32();
        }

        #endregion

        #region Copy

        public void CopyTo(HalfRoundDrainDimension target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(HalfRoundDrainDimension source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
