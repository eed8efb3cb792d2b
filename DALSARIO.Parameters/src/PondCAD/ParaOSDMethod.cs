/*
 * Holds the OSD MSMA2 design method choice, defaulting to _Simplified_Method, and saves it as an
 * int version of 1 followed by the method as an int. Deserialize accepts only that version and
 * throws on any other.
 */
using DALSARIO.Parameters.Converter;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.Parameters.PondCAD
{    
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaOSDMethod : IMESSerialize, IMESCopy<ParaOSDMethod>
    {
        #region Properties
        [Category("Design Method")]
        [DisplayName("Method")]
        [PropertyOrder(1)]
        [Description("Design method for OSD MSMA2.")]
        [TypeConverter(typeof(OSD_MSMA2_MethodConverter))]
        public OSD_MSMA2_Method DesignMethod { get; set; }


        #endregion

        #region Constructor
        public ParaOSDMethod()
        {
            LoadDefaults();
        }
        public void LoadDefaults()
        {
            // The constructor calls this, so every new instance starts on the simplified method.
            DesignMethod = OSD_MSMA2_Method._Simplified_Method;
        }
        #endregion

        #region Methods

        public void Serialize(BinaryWriter writer)
        {
            int version;
            version = 1;

            writer.Write(version);
            // The enum is stored by its numeric value, so reordering or renumbering
            // OSD_MSMA2_Method members changes how existing streams load.
            writer.Write((int)DesignMethod); //version 1
        }

        public void Deserialize(BinaryReader reader)
        {
            int version;
            version = reader.ReadInt32();

            // An unknown version throws and leaves DesignMethod unchanged.
            if (version == 1)
                DeserializeVer1(reader);
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaOSD.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // The int is cast with no range check, so a value outside the enum is kept as read.
            DesignMethod = (OSD_MSMA2_Method)reader.ReadInt32();//version 1
        }
        #endregion
        #region DALSARIO Utilities Interface Members
        /// <summary>
        /// Both directions delegate to Copy.CopyObject, swapping source and target.
        /// </summary>
        public void CopyTo(ParaOSDMethod target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaOSDMethod source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
