/*
 * Holds three drawing scales. LoadDefaults sets each to 1 on construction, and the setters ignore
 * values that are not greater than zero. Serialize always writes version 2: the plan scale, then
 * the horizontal and vertical scales. Deserialize picks a reader by version so older files still
 * load. Copying is passed to Copy.CopyObject.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.PondCAD
{
    /// <summary>
    /// Drawing scales for sediment basin detailing; every scale must be greater than zero.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaSedBasinDetailing : IMESSerialize, IMESCopy<ParaSedBasinDetailing>
    {
        public ParaSedBasinDetailing()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // The backing fields are set directly. A value of 1 would pass the setters' check
            // anyway, so the defaults are a 1:1 scale for every view.
            this.scale = 1;
            this.horizontalScale = 1;
            this.verticalScale = 1;
        }

        private double scale;
        [Category("Plan View"), DisplayName("Scale"), PropertyOrder(1), Description("Plan view drawing scale")]
        public double Scale
        {
            get { return scale; }
            // A zero or negative value is ignored and the old scale stays. For example, setting -2
            // after 1 leaves the scale at 1.
            set { if (value > 0) scale = value; }
        }

        private double horizontalScale;
        [Category("Sectional View"), DisplayName("Horizontal Scale"), PropertyOrder(1), Description("Scaling value in horizontal direction")]
        public double HorizontalScale
        {
            get { return horizontalScale; }
            set { if (value > 0) horizontalScale = value; }
        }

        private double verticalScale;
        [Category("Sectional View"), DisplayName("Vertical Scale"), PropertyOrder(2), Description("Scaling value in vertical direction")]
        public double VerticalScale
        {
            get { return verticalScale; }
            set { if (value > 0) verticalScale = value; }
        }

        #region Serialize & Deserialize
        /// <summary>
        /// Version 2 added the plan Scale in front of the two sectional scales.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // This number must match the Deserialize case that reads three doubles in this same
            // order.
            writer.Write(2);
            writer.Write(scale);
            writer.Write(horizontalScale);
            writer.Write(verticalScale);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;

                case 2:
                    DeserializeVer2(reader);
                    break;

                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaSedBasin.Detailing");
            }
        }

        /// <summary>
        /// Version 1 files have no plan scale, so Scale keeps its current value.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            // A version 1 stream holds only these two doubles after the version int.
            horizontalScale = reader.ReadDouble();
            verticalScale = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            // Fields are assigned directly, so values read from a stream skip the
            // greater-than-zero check in the setters.
            scale = reader.ReadDouble();
            horizontalScale = reader.ReadDouble();
            verticalScale = reader.ReadDouble();
        }
        #endregion Serialize & Deserialize

        #region IMESCopy

        public void CopyTo(ParaSedBasinDetailing target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaSedBasinDetailing source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion IMESCopy
    }
}
