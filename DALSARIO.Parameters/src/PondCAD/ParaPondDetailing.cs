/*
 * Holds the plan-view scale and the horizontal and vertical sectional-view scales for pond
 * detailing drawings. Each scale is kept positive by its setter and defaults to 1. Serialize and
 * Deserialize use a single version-1 layout of three doubles in the order scale, horizontal,
 * vertical. Copying goes through Copy.CopyObject.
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
    public class ParaPondDetailing : IMESSerialize, IMESCopy<ParaPondDetailing>
    {
        double scale;
        double horizontalScale;
        double verticalScale;

        public ParaPondDetailing()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            scale = 1;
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
                // Zero, negative and NaN input is ignored and the previous value is kept; e.g. 0
                // leaves the default 1 in place.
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
            // Only version 1 exists, so any change to the layout needs a new number here and a
            // matching branch in Deserialize, which throws on any other number.
            int _VERSION_ = 1;

            writer.Write(_VERSION_);

            writer.Write(scale);
            writer.Write(horizontalScale);
            writer.Write(verticalScale);
        }


        public void Deserialize(BinaryReader reader)
        {
            int _VER_ = reader.ReadInt32();

            // Any version other than 1 throws before more is read. The fields are assigned
            // directly, so stored non-positive scales are not filtered out by the setters.
            if (_VER_ == 1) DeserializeVer1(reader);
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaOSD.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            scale = reader.ReadDouble();
            horizontalScale = reader.ReadDouble();
            verticalScale = reader.ReadDouble();
        }

        #endregion

        #region ICopy interface
        public void CopyTo(ParaPondDetailing target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaPondDetailing source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
