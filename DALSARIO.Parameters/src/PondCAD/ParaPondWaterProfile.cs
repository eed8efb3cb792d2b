/*
 * Holds the background color of the water level profile detailing, white by default. Serialize
 * writes a version number and then the color as a string produced by ColorConverter. Deserialize
 * turns that string back into a Color with the same converter, and leaves the color unchanged when
 * the string is empty.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaPondWaterProfile : IMESSerialize, IMESCopy<ParaPondWaterProfile>
    {
        public ParaPondWaterProfile()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            BgColor = Color.White;
        }

        /// <summary>
        /// Gets or sets the background color of the water level profile detailing.
        /// </summary>
        [DisplayName("Background Color")]
        [PropertyOrder(1)]
        [Description("Sets the background color of water level profile detailing. It will not affect the output.")]
        public Color BgColor { get; set; }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern that component-model tools look up by
        /// reflection. It returns false for white, the value LoadDefaults sets, so only a changed
        /// color counts as non-default.
        /// </summary>
        public bool ShouldSerializeBgColor()
        {
            return BgColor != Color.White;
        }

        #region Serialize and Deserialize

        public void Serialize(BinaryWriter writer)
        {
            const int _VERSION_ = 1;

            writer.Write(_VERSION_);

            var color = new ColorConverter();

            writer.Write(color.ConvertToString(BgColor));
        }

        public void Deserialize(BinaryReader reader)
        {
            int _VER_ = reader.ReadInt32();

            if (_VER_ == 1) DeserializeVer1(reader);
            else
                throw new System.Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaPondWaterProfile.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            string bgColorAsString = reader.ReadString();

            if (!string.IsNullOrEmpty(bgColorAsString))
            {
                var colorConvert = new ColorConverter();

                // The cast back to Color relies on the string having been written by
                // ConvertToString in Serialize.
                BgColor = (Color)colorConvert.ConvertFromString(bgColorAsString);
            }
        }

        #endregion

        #region ICopy interface
        public void CopyTo(ParaPondWaterProfile target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaPondWaterProfile source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
