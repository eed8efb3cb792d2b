/*
 * Stores the one QComparison choice for the OSD and pond module, defaulting to UseQpre100. It
 * writes a version number of 1 and then the choice as an int, and it reads back only that version.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaData : IMESSerialize, IMESCopy<ParaData>
    {
        #region Properties

        [Category("OSD and Pond Module")]
        [DisplayName("Q Comparison")]
        [PropertyOrder(1)]
        [Description("Option to choose to use compare Qpost against 100% or 70% of Qpre")]
        public QComparison QComparison { get; set; }

        #endregion

        #region Constructor
        public ParaData()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            QComparison = QComparison.UseQpre100;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The layout is an int version followed by the QComparison value as an int, which is
        /// exactly what DeserializeVer1 expects.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version;
            version = 1;

            writer.Write(version);

            writer.Write((int)QComparison); //version 1
        }

        public void Deserialize(BinaryReader reader)
        {
            int version;
            version = reader.ReadInt32();

            // Any version other than 1 throws and leaves QComparison unchanged.
            if (version == 1)
                DeserializeVer1(reader);
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaData.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // The cast does not check the range, so an int with no matching QComparison member is
            // kept as read.
            QComparison = (QComparison)reader.ReadInt32();  //version 1
        }
        #endregion

        #region DALSARIO Utilities Interface Members
        /// <summary>
        /// Both copy methods hand the work to Copy.CopyObject, with this object as the source or
        /// the target.
        /// </summary>
        public void CopyTo(ParaData target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaData source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
