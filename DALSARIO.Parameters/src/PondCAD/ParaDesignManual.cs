/*
 * Records which MSMA edition the design follows, defaulting to _2nd_Edition, and stores it as
 * version 1 followed by the enum value as an int. MSMA_Edition pairs a display Name with an MSMA
 * value.
 */
using DALSARIO.Parameters.Converter;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.Parameters.PondCAD
{
    public class MSMA_Edition
    {
        #region Properties
        public string Name { get; set; }
        public MSMA edition { get; set; }
        #endregion
        #region Constructor
        public MSMA_Edition()
        {
        }
        #endregion
    }

    public class ParaDesignManual : IMESSerialize, IMESCopy<ParaDesignManual>
    {
        string[] editionString = new string[] { "2nd Edition", "1st Edition" };

        #region Properties
        [Category("Design Manual")]
        [DisplayName("MSMA")]
        [PropertyOrder(1)]
        [Description("Urban Stormwater Management Manual for Malaysia")]
        [TypeConverter(typeof(MSMA_EditionConverter))]
        public MSMA Edition { get; set; }

        #endregion
        #region Constructor
        public ParaDesignManual()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // The constructor calls this, so a new object always starts on the second edition
            // until a load or a setter changes it.
            Edition = MSMA._2nd_Edition; //version 1            
        }
        #endregion
        #region Methods
        public void Serialize(BinaryWriter writer)
        {
            int version;

            version = 1;
            writer.Write(version);

            // The edition is written as its int value, so changing the numeric values of MSMA
            // members changes what older streams load as.
            writer.Write((int)Edition); //version 1

        }

        public void Deserialize(BinaryReader reader)
        {
            int version;
            version = reader.ReadInt32();

            // Only version 1 is understood; any other number throws without touching Edition.
            if (version == 1)
                DeserializeVer1(reader);
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaIDF.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // The int is cast without a range check, so an undefined value is stored unchanged.
            Edition = (MSMA)reader.ReadInt32(); //version 1
        }
        #endregion
        #region DALSARIO Utilities Interface Members
        /// <summary>
        /// CopyTo and CopyFrom both delegate to Copy.CopyObject, differing only in which side is
        /// the source.
        /// </summary>
        public void CopyTo(ParaDesignManual target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaDesignManual source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion
    }
}
