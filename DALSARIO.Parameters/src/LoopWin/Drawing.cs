/*
 * Holds a single drawing option, whether the water demand border is shown. The option defaults to
 * true and is kept out of the property grid by Browsable(false). It is saved as version 1 followed
 * by one boolean, and loading any other version throws an exception.
 */
using System;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.Parameters.LoopWin
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Drawing : IMESSerialize, IMESCopy<Drawing>
    {
        public Drawing()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            this.ShowWaterDemandBorder = true;
        }

        [Category("General")]
        [DisplayName("Water Demand Border")]
        [PropertyOrder(1)]
        [Description("True to show water demand border; False to hide water demand border.")]
        [Browsable(false)]
        public bool ShowWaterDemandBorder { get; set; }

        #region Save/Load
        public void Serialize(BinaryWriter writer)
        {
            // Version number checked by Deserialize; only 1 is accepted.
            int iValue = 1;
            writer.Write(iValue);

            writer.Write(ShowWaterDemandBorder);
        }

        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            if (ver == 1)
            {
                DeserializeVer1(reader);
            }
            else
            {
                throw new Exception("Invalid Version : DALSARIO.Parameters.LoopWin.Drawing.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // In version 1 the version number is followed only by this boolean.
            ShowWaterDemandBorder = reader.ReadBoolean();
        }
        #endregion

        public void CopyTo(Drawing target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(Drawing source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
