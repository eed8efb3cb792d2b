/*
 * Holds four integer drain dimensions, fb, h, w1 and w2, along with defaults, a width taken from
 * w1, a text form, a versioned binary format and copy helpers. The properties pass straight
 * through to the public fields, so a value set on a field and one set through its property are the
 * same value. The stream is an int32 version 1 followed by fb, h, w2 and w1, and Serialize and
 * DeserializeVer1 must keep that order.
 */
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
    ///     The trapezoid drain cross-section dimensions' class.
    /// </summary>

    #region Trapezoid

    public class TrapezoidDrainDimension : IParameter<TrapezoidDrainDimension>,IMESSerialize, IMESCopy<TrapezoidDrainDimension>, IDrainDimension
    {
        #region Fields

        public int fb;

        public int h;

        public int w2;

        public int w1;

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

        public int W2
        {
            get { return this.w2; }
            set { this.w2 = value; }
        }

        public int W1
        {
            get { return this.w1; }
            set { this.w1 = value; }
        }
        #endregion

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="TrapezoidDrainDimension" /> class.
        /// </summary>
        public TrapezoidDrainDimension()
        {
            // Without this call the parameterless constructor would leave all four fields at zero.
            LoadDefaults();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TrapezoidDrainDimension" /> class.
        /// </summary>
        /// <param name="fb">Free board parameter.</param>
        /// <param name="h">Drain height.</param>
        /// <param name="w2">Drain width.</param>
        public TrapezoidDrainDimension(int fb, int h,int w1, int w2)
        {
            // Values are stored as given with no range check; the argument order is fb, h, w1, w2.
            this.fb = fb;
            this.h = h;
            this.w2 = w2;
            this.w1 = w1;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Gets the drain width.
        /// </summary>
        /// <returns>Width in mm as double.</returns>
        public double GetWidth()
        {
            // Only W1 counts, so with the defaults this returns 75.0 whatever W2 holds.
            return W1;
        }

        public void LoadDefaults()
        {
            this.fb = 100;
            this.h = 150;
            this.w2 = 75;
            this.w1 = 75;
        }

        public override string ToString()
        {
            // With the defaults this gives "FB = 100, H = 150, W1 = 75, W2 = 75".
            return "FB = " + this.fb + ", H = " + this.h+", W1 = "+this.w1+", W2 = " +this.w2;
        }

        #endregion

        #region IParameter<TrapezoidDrainDimension> Members

        public void Serialize(BinaryWriter writer)
        {
            var version = 1;
            writer.Write(version);
            writer.Write(this.fb);
            writer.Write(this.h);
            // w2 is written before w1 here, unlike the constructor and ToString; DeserializeVer1
            // reads in this same order, so the two must change together.
            writer.Write(this.w2);
            writer.Write(this.w1);
        }

        /// <summary>
        ///     Deserialize the infornation in the stream for the dimension of trapezoid drain
        /// </summary>
        /// <param name="reader">The input stream</param>
        public void Deserialize(BinaryReader reader)
        {
            // The version and each field take 4 bytes, so a record is 20 bytes; any version other
            // than 1 throws a plain Exception after the version is consumed, and no field changes.
            var version = reader.ReadInt32();
            if (version == 1)
            {
                DeserializeVer1(reader);
                return;
            }

            throw new Exception("Invalid Version : DALSARIO.Parameters.Road.TrapezoidDrainDimension.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            this.fb = reader.ReadInt32();
            this.h = reader.ReadInt32();
            this.w2 = reader.ReadInt32();
            this.w1 = reader.ReadInt32();
        }

        #endregion

        #region Copy

        public void CopyTo(TrapezoidDrainDimension target)
        {
            // Copies this instance into target through Copy.CopyObject; CopyFrom runs the same
            // copy the other way.
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(TrapezoidDrainDimension source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }

    #endregion
}
