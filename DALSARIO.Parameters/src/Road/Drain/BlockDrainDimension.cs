namespace DALSARIO.Parameters.Road.Drain
{
    using DALSARIO.Parameters;
    using DALSARIO.Utilities;
    using DALSARIO.Utilities.Interface;
    using System;
    using System.IO;

    /// <summary>
    /// Block drain dimensions, stored as integers.
    /// </summary>
    public class BlockDrainDimension : IParameter<BlockDrainDimension>, IMESSerialize, IMESCopy<BlockDrainDimension>, IDrainDimension
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockDrainDimension"/> class.
        /// </summary>
        public BlockDrainDimension() { LoadDefaults(); }
        /// <summary>
        /// Parameter order is fb, h1, h2, w1, w2, r.
        /// </summary>
        public BlockDrainDimension(int fb, int h1, int h2, int w1, int w2, int r)
        {
            FB = fb;
            H1 = h1;
            H2 = h2;
            W1 = w1;
            W2 = w2;
            R = r;
        }
        /// <summary>
        /// Default dimensions. GetWidth returns W1, which is 450.
        /// </summary>
        public void LoadDefaults()
        {
            FB = 300;
            H1 = 600;
            H2 = 75;
            W1 = 450;
            W2 = 75;
            R = 75;
        }

        /// <summary>
        /// Gets or sets the fb.
        /// </summary>
        /// <value>
        /// The fb.
        /// </value>
        public int FB { get; set; }

        /// <summary>
        /// Gets or sets the h1.
        /// </summary>
        /// <value>
        /// The h1.
        /// </value>
        public int H1 { get; set; }

        /// <summary>
        /// Gets or sets the h2.
        /// </summary>
        /// <value>
        /// The h2.
        /// </value>
        public int H2 { get; set; }

        /// <summary>
        /// Gets or sets the w1.
        /// </summary>
        /// <value>
        /// The w1.
        /// </value>
        public int W1 { get; set; }

        /// <summary>
        /// Gets or sets the w2.
        /// </summary>
        /// <value>
        /// The w2.
        /// </value>
        public int W2 { get; set; }

        public int R { get; set; }

        /// <summary>
        /// Only W1 counts towards the width. W2 and R are ignored.
        /// </summary>
        public double GetWidth()
        {
            return W1;
        }

        public override string ToString()
        {
            return "FB = " + FB.ToString() + ", H1 = " + H1.ToString() + ", W1 = " + W1.ToString() + ", R = " + R.ToString() + ", H2 = " + H2.ToString() + ", W2 = " + W2.ToString();
        }

        #region Serialization
        /// <summary>
        /// Format version 1. The order FB, H1, H2, W1, W2, R must match DeserializeVer1. ToString
        /// uses a different order, so it is not a guide to the layout.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int ver = 1;
            writer.Write(ver);
            writer.Write(FB);
            writer.Write(H1);
            writer.Write(H2);
            writer.Write(W1);
            writer.Write(W2);
            writer.Write(R);
        }
        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1: { DeserializeVer1(reader); break; }
                default: throw new Exception("Invalid Version : DALSARIO.Parameters.Road.BlockDrainDimension.Deserialize");
            }
        }
        private void DeserializeVer1(BinaryReader reader)
        {
            FB = reader.ReadInt32();
            H1 = reader.ReadInt32();
            H2 = reader.ReadInt32();
            W1 = reader.ReadInt32();
            W2 = reader.ReadInt32();
            R = reader.ReadInt32();
        }
        #endregion
        #region Copy
        public void CopyTo(BlockDrainDimension target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(BlockDrainDimension source)
        {
            Copy.CopyObject(source, this);

        }


        #endregion

    }
}
