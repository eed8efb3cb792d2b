/*
 * Stores plotting scales for the keyplan, long section and cross section, together with the
 * auto-slope symbol and its cut and fill colours. The scales live in private fields whose setters
 * ignore zero or negative values, so each keeps its last positive value. The fields start at the
 * same numbers LoadDefaults assigns. Serialize always writes version 3, while Deserialize also
 * reads versions 1 and 2 through chained readers that leave later-added settings unchanged. CopyTo
 * and CopyFrom both hand the work to Copy.CopyObject and differ only in which side is the source.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.IO;

namespace DALSARIO.Parameters.Road
{
    [System.ComponentModel.TypeConverterAttribute(typeof(DALSARIO.Utilities.PropertiesDeluxeTypeConverter))]
    public class ParaRoadDetailing : DALSARIO.Utilities.Interface.IMESSerialize,
        DALSARIO.Utilities.Interface.IMESCopy<ParaRoadDetailing>
    {
        /// <summary>
        /// Backing values for the five scale properties. Serialize writes these fields rather than
        /// the properties, so a value rejected by a setter never reaches the stream.
        /// </summary>
        double scaleKeyplan = 1000;
        double scaleHLongSect = 1000;
        double scaleVLongSect = 200;
        double scaleHXSect = 200;
        double scaleVXSect = 200;

        /// <summary>
        /// Reapplies the same values as the field initializers. It also sets the slope symbol and
        /// colours, which have no initializers.
        /// </summary>
        public ParaRoadDetailing() { LoadDefaults(); }

        /// <summary>
        /// Load default.
        /// </summary>
        public void LoadDefaults()
        {
            scaleKeyplan = 1000;
            scaleHLongSect = 1000;
            scaleVLongSect = 200;
            scaleHXSect = 200;
            scaleVXSect = 200;
            SlopeSymbol = SlopeSymbolType.Tadpole;
            CutSlopeColor = Color.Red;
            FillSlopeColor = Color.Green;
        }

        /// <summary>
        /// Gets or sets the scale value.
        /// </summary>
        [System.ComponentModel.Category("Keyplan Output")]
        [System.ComponentModel.DisplayName("Scale")]
        [DALSARIO.Utilities.PropertyOrderAttribute(1)]
        [System.ComponentModel.Description("Plan view drawing scale")]
        [System.ComponentModel.Browsable(false)]
        public double Scale
        {
            get { return scaleKeyplan; }
            // Values of zero or below are dropped without notice, so setting -1 after construction
            // leaves 1000 in place.
            set
            { if (value > 0) { scaleKeyplan = value; } }
        }

        /// <summary>
        /// Gets or sets the horizontal scale for long section.
        /// </summary>
        /// <value>
        /// The double.
        /// </value>
        [System.ComponentModel.Category("Long. Section (Vertical Profile)")]
        [System.ComponentModel.DisplayName("Horizontal Scale")]
        [DALSARIO.Utilities.PropertyOrderAttribute(1)]
        [System.ComponentModel.Description("Scaling value in horizontal direction")]
        [System.ComponentModel.Browsable(false)]
        public double HorizontalScale_Long
        {
            get { return scaleHLongSect; }
            // Same positive-only guard as Scale. Deserialization writes the field directly and
            // bypasses this check.
            set { if (value > 0) { scaleHLongSect = value; } }
        }

        /// <summary>
        /// Gets or sets the vertical scale for long section.
        /// </summary>
        /// <value>
        /// The double.
        /// </value>
        [System.ComponentModel.Category("Long. Section (Vertical Profile)")]
        [System.ComponentModel.DisplayName("Vertical Scale")]
        [DALSARIO.Utilities.PropertyOrderAttribute(2)]
        [System.ComponentModel.Description("Scaling value in vertical direction")]
        [System.ComponentModel.Browsable(false)]
        public double VerticalScale_Long
        {
            get { return scaleVLongSect; }
            set { if (value > 0) { scaleVLongSect = value; } }
        }

        /// <summary>
        /// Gets or sets the horizontal scale for cross section.
        /// </summary>
        /// <value>
        /// The double.
        /// </value>
        [System.ComponentModel.Category("Cross Section")]
        [System.ComponentModel.DisplayName("Horizontal Scale")]
        [DALSARIO.Utilities.PropertyOrderAttribute(1)]
        [System.ComponentModel.Description("Scaling value in horizontal direction")]
        [System.ComponentModel.Browsable(false)]
        public double HorizontalScale_Cross
        {
            get { return scaleHXSect; }
            set { if (value > 0) { scaleHXSect = value; } }
        }

        /// <summary>
        /// Gets or sets the vertical scale for cross section.
        /// </summary>
        /// <value>
        /// The double.
        /// </value>
        [System.ComponentModel.Category("Cross Section")]
        [System.ComponentModel.DisplayName("Vertical Scale")]
        [DALSARIO.Utilities.PropertyOrderAttribute(2)]
        [System.ComponentModel.Description("Scaling value in vertical direction")]
        [System.ComponentModel.Browsable(false)]
        public double VerticalScale_Cross
        {
            get { return scaleVXSect; }
            set { if (value > 0) { scaleVXSect = value; } }
        }

        /// <summary>
        /// Gets or sets the slope pattern.
        /// </summary>
        /// <value>
        /// The type of the slope symbol.
        /// </value>
        [System.ComponentModel.Category("Auto Slope")]
        [System.ComponentModel.DisplayName("Slope Pattern")]
        [DALSARIO.Utilities.PropertyOrderAttribute(0)]
        [System.ComponentModel.Description("Slope pattern")]
        [System.ComponentModel.TypeConverter(typeof(SlopeSymbolTypeConverter))]
        public SlopeSymbolType SlopeSymbol { get; set; }

        /// <summary>
        /// Gets or sets the cut slope color.
        /// </summary>
        /// <value>
        /// The cut slope color.
        /// </value>
        [System.ComponentModel.Category("Auto Slope")]
        [System.ComponentModel.DisplayName("Cut Slope Colour")]
        [DALSARIO.Utilities.PropertyOrderAttribute(1)]
        [System.ComponentModel.Description("Cut slope pattern colour")]
        [System.ComponentModel.Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        [System.ComponentModel.TypeConverter(typeof(ColorTypeConverter))]
        public Color CutSlopeColor { get; set; }

        /// <summary>
        /// Gets or sets the fill slope color.
        /// </summary>
        /// <value>
        /// The fill slope color.
        /// </value>
        [System.ComponentModel.Category("Auto Slope")]
        [System.ComponentModel.DisplayName("Fill Slope Colour")]
        [DALSARIO.Utilities.PropertyOrderAttribute(2)]
        [System.ComponentModel.Description("Fill slope pattern colour")]
        [System.ComponentModel.Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        [System.ComponentModel.TypeConverter(typeof(ColorTypeConverter))]
        public Color FillSlopeColor { get; set; }

        /// <summary>
        /// Serializes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Serialize(BinaryWriter writer)
        {
            // The version is fixed at 3, so every save contains all five scales, the slope symbol
            // and both colours, in that order.
            int version = 3;
            writer.Write(version);

            writer.Write(scaleKeyplan);
            writer.Write(scaleHLongSect);
            writer.Write(scaleVLongSect);
            writer.Write(scaleHXSect);
            writer.Write(scaleVXSect);
            // Colours are stored as the text ColorConverter produces, and DeserializeVer3 turns
            // that text back into colours with the same converter.
            var converter = new ColorConverter();

            // Stored as an int; the enum's numeric values must stay stable for saved files to load
            // as the same symbol.
            writer.Write((int)SlopeSymbol);
            writer.Write(converter.ConvertToString(CutSlopeColor));
            writer.Write(converter.ConvertToString(FillSlopeColor));
        }

        /// <summary>
        /// Deserializes the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <exception cref="System.Exception">Invalid Version : DALSARIO.Parameters.Road.ParaRoadDetailing.Deserialize</exception>
        public void Deserialize(BinaryReader reader)
        {
            // A version-1 stream restores only the scales, and a version-2 stream adds the symbol.
            // Settings not present in the stream keep whatever this instance already holds.
            int version = reader.ReadInt32();

            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
                default:
                    // Any other version ends loading with a general Exception after the version
                    // int has been read.
                    throw new Exception("Invalid Version : DALSARIO.Parameters.Road.ParaRoadDetailing.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // Read straight into the fields, so zero or negative values from the stream are
            // accepted even though the setters would refuse them.
            scaleKeyplan = reader.ReadDouble();
            scaleHLongSect = reader.ReadDouble();
            scaleVLongSect = reader.ReadDouble();
            scaleHXSect = reader.ReadDouble();
            scaleVXSect = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);
            // The int is cast to SlopeSymbolType without checking that it is a defined member.
            SlopeSymbol = (SlopeSymbolType)reader.ReadInt32();
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            var converter = new ColorConverter();
            // Read in the same order Serialize writes them: the cut colour first, then the fill
            // colour.
            CutSlopeColor = (Color)converter.ConvertFromString(reader.ReadString());
            FillSlopeColor = (Color)converter.ConvertFromString(reader.ReadString());
        }


        public void CopyTo(ParaRoadDetailing target)
        {
            // Copy.CopyObject does the copying itself, so which members are transferred is decided
            // there, not in this class.
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaRoadDetailing source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
