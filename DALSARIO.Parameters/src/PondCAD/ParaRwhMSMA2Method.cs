/*
 * Holds the single design-method choice for RWH MSMA2, shown in a property grid and stored as a
 * version number followed by the method as an Int32.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Parameters.Converter;

namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaRwhMSMA2Method : IMESSerialize, IMESCopy<ParaRwhMSMA2Method>
    {
        public ParaRwhMSMA2Method()
        {
            LoadDefaults();
        }

        /// <summary>
        /// A new instance starts with the simplified method selected.
        /// </summary>
        public void LoadDefaults()
        {
            this.DesignMethod = rwh_MSMA2_Method._Simplified_Method;
        }

        [Category("Design Method"), DisplayName("Method"), PropertyOrder(1)]
        [Description("Design method for RWH MSMA2.")]
        [TypeConverter(typeof(rwh_MSMA2_MethodConverter))]
        public rwh_MSMA2_Method DesignMethod { get; set; }

        #region Serialize & Deserialize

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(1);
            writer.Write((int)DesignMethod);
        }

        /// <summary>
        /// Only version 1 exists; any other leading Int32 throws before the method is read.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;

                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaRWH_MSMA2_Method.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // The integer is cast without a range check, so an unknown value becomes an enum value
            // with no named member.
            DesignMethod = (rwh_MSMA2_Method)reader.ReadInt32();
        }

        #endregion Serialize & Deserialize

        #region IMESCopy

        /// <summary>
        /// Both directions delegate to Copy.CopyObject, swapping source and target.
        /// </summary>
        public void CopyTo(ParaRwhMSMA2Method target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaRwhMSMA2Method source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }

        #endregion IMESCopy
    }
}
