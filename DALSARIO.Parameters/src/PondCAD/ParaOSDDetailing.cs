/*
 * Holds three drawing scales: one for the plan view, plus a horizontal and a vertical one for the
 * sectional view. Each property setter keeps its scale positive. The constructor sets all three to
 * 1.0. Serialize writes a version-2 record of the three doubles, and Deserialize also reads
 * version-1 records, which lack the plan scale. Copying goes through Copy.CopyObject.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Xml.Serialization;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities;

namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaOSDDetailing : IMESSerialize, IMESCopy<ParaOSDDetailing>
    {
        /// <summary>
        /// Backing fields for the properties below; LoadDefaults and the deserializers write them
        /// directly.
        /// </summary>
        double scale;
        double horizontalScale;
        double verticalScale;

        public ParaOSDDetailing()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            scale = 1.0;
            horizontalScale = 1.0;
            verticalScale = 1.0;
        }

        [Category("Plan View")]
        [DisplayName("Scale")]
        [PropertyOrder(1)]
        [Description("Plan view drawing scale")]
        public double Scale
        {
            get { return scale; }
            set
            {
                // Zero, negative and NaN input is ignored without error, so the previous scale
                // stays; e.g. setting -2 leaves 1.0 in place.
                if (value > 0.0)
                {
                    scale = value;
                }
            }
        }

        [Category("Sectional View")]
        [DisplayName("Horizontal Scale")]
        [PropertyOrder(1)]
        [Description("Scaling value in horizontal direction")]
        public double HorizontalScale
        {
            get { return horizontalScale; }
            set
            {
                if (value > 0.0)
                {
                    horizontalScale = value;
                }
            }
        }

        [Category("Sectional View")]
        [DisplayName("Vertical Scale")]
        [PropertyOrder(2)]
        [Description("Scaling value in vertical direction")]
        public double VerticalScale
        {
            get { return verticalScale; }
            set
            {
                if (value > 0.0)
                {
                    verticalScale = value;
                }
            }
        }

        #region Serialize and Deserialize

        public void Serialize(BinaryWriter writer)
        {
            int _VERSION_ = 2;

            writer.Write(_VERSION_);

            // Order is scale, horizontal, vertical, as DeserializeVer2 reads it.
            writer.Write(scale);
            writer.Write(horizontalScale);
            writer.Write(verticalScale);
        }


        public void Deserialize(BinaryReader reader)
        {
            int _VER_ = reader.ReadInt32();

            // Values are read straight into the fields, bypassing the setters' positive check.
            if (_VER_ == 1) DeserializeVer1(reader);
            else if (_VER_ == 2) DeserializeVer2(reader);
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaOSD.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // Version-1 records hold no plan scale, so scale keeps its current value, which is 1.0
            // on a new instance.
            horizontalScale = reader.ReadDouble();
            verticalScale = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            scale = reader.ReadDouble();
            horizontalScale = reader.ReadDouble();
            verticalScale = reader.ReadDouble();
        }

        #endregion

        #region ICopy interface
        public void CopyTo(ParaOSDDetailing target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaOSDDetailing source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
