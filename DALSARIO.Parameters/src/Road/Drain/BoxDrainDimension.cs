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
    ///     The box drain cross-section dimensions' class.
    /// </summary>

    #region Box

    public class BoxDrainDimension : IParameter<BoxDrainDimension>,IMESSerialize, IMESCopy<BoxDrainDimension>, IDrainDimension
    {
        #region Fields

        /// <summary>
        /// Free board. Kept as a public field so the copy helper and the binary stream see the same
        /// value as the FB property.
        /// </summary>
        public int fb;

        public int w;

        public int h;

        #endregion

        #region Properties and Indexers

        #region General

        // General FB
        public int FB
        {
            get { return this.fb; }
            set { this.fb = value; }
        }

        public int W
        {
            get { return this.w; }
            set { this.w = value; }
        }

        public int H
        {
            get { return this.h; }
            set { this.h = value; }
        }

        #endregion

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="BoxDrainDimension" /> class.
        /// </summary>
        public BoxDrainDimension()
        {
            LoadDefaults();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BoxDrainDimension" /> class.
        /// </summary>
        /// <param name="fb">Free board parameter.</param>
        /// <param name="w">Drain width.</param>
        /// <param name="h">Drain height.</param>
        public BoxDrainDimension(int fb, int w, int h)
        {
            this.fb = fb;
            this.w = w;
            this.h = h;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Gets the drain width.
        /// </summary>
        /// <returns>Width in mm as double.</returns>
        public double GetWidth()
        {
            return W;
        }

        /// <summary>
        /// Default box section: 50 free board, 600 wide, 300 high. Called by the parameterless
        /// constructor only; the parameterized constructor leaves these untouched.
        /// </summary>
        public void LoadDefaults()
        {
            this.fb = 50;
            this.w = 600;
            this.h = 300;
        }

        public override string ToString()
        {
            return "FB = " + this.fb + ", W = " + this.w + ", H = " + this.h;
        }

        #endregion

        #region IParameter<BoxDrainDimension> Members

        /// <summary>
        /// The field order fb, w, h written here must match DeserializeVer1 exactly; any change to
        /// the layout needs a new version number.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            var version = 1;
            writer.Write(version);
            writer.Write(this.fb);
            writer.Write(this.w);
            writer.Write(this.h);
        }

        /// <summary>
        ///     Deserialize the infornation in the stream
        /// </summary>
        /// <param name="reader">The input binary stream.</param>
        public void Deserialize(BinaryReader reader)
        {
            // Only version 1 is understood; any other leading integer throws before the fields are
            // read, leaving this instance unchanged.
            var version = reader.ReadInt32();
            if (version == 1)
            {
                DeserializeVer1(reader);
                return;
            }

            throw new Exception("Invalid Version : DALSARIO.Parameters.Road.BoxDrainDimension.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            this.fb = reader.ReadInt32();
            this.w = reader.ReadInt32();
            this.h = reader.ReadInt32();
        }

        #endregion

        #region Copy

        /// <summary>
        /// The copy goes through the shared helper, so the target must already exist.
        /// </summary>
        public void CopyTo(BoxDrainDimension target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(BoxDrainDimension source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }

    #endregion
}
