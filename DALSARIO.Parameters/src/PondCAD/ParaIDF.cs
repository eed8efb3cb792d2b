/*
 * Holds the IDF settings: a catchment area, an areal-reduction switch and two climate-change
 * enums, shown in a property grid through the attributed properties. The constructor fills every
 * property from LoadDefaults. Serialize writes a version-4 binary record. Deserialize accepts
 * versions 1 to 4 by chaining the per-version readers, so each newer reader reads the older layout
 * first and then its own field. CopyTo and CopyFrom hand the whole object to Copy.CopyObject.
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
    public class ParaIDF : IMESSerialize, IMESCopy<ParaIDF>
    {
        /// <summary>
        /// Initializes an instance with default values.
        /// </summary>
        public ParaIDF()
        {
            LoadDefaults();
        }


        #region Properties

        /// <summary>
        /// Gets or sets the catchment area.
        /// </summary>
        [Category("Soil")]
        [DisplayName("Catchment Area (km²)")]
        [PropertyOrder(1)]
        [Description("")]
        public double CatchmentArea
        {
            // No range check: any double, negative included, is stored as given.
            get;
            set;
        }

        [Category("\t\tIDF")]
        [DisplayName("Include Areal Reduction Factor for huge catchment")]
        [PropertyOrder(2)]
        public bool IncludeArealReductor
        {
            get;
            set;
        }

        /// <summary>
        /// Include climate change factor
        /// </summary>
        public CCFEnum IncludeCCF
        {
            get;
            set;
        }

        public CCFApplicabilityEnum CCFApplicability
        {
            get;
            set;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets all the properties to default
        /// </summary>
        public void LoadDefaults()
        {
            CatchmentArea = 0.0;
            IncludeArealReductor = true;
            IncludeCCF = CCFEnum.NotInclude;
            CCFApplicability = CCFApplicabilityEnum.ApplyToPrePost;
        }
        #endregion

        #region File Read/Write functions

        public void Serialize(BinaryWriter writer)
        {
            // Must equal the highest version Deserialize accepts, since the field order written
            // below is exactly what DeserializeVer4 reads back.
            const int _VERSION_ = 4;

            writer.Write(_VERSION_);

            writer.Write(CatchmentArea);
            writer.Write(IncludeArealReductor);
            // Stored as the enum's Int32 value, which DeserializeVer3 casts back, so renumbering
            // or reordering CCFEnum members changes what old records map to.
            writer.Write((Int32)IncludeCCF);

            IMESSerializeHelper.WriteEnum<CCFApplicabilityEnum>(writer, CCFApplicability);
        }


        public void Deserialize(BinaryReader reader)
        {
            int _VER_ = reader.ReadInt32();

            // A field absent from an older version is left untouched and keeps its current value,
            // which is the LoadDefaults value on a fresh instance; e.g. a version-2 record sets
            // only CatchmentArea and IncludeArealReductor.
            if (_VER_ == 1) DeserializeVer1(reader);
            else if (_VER_ == 2) DeserializeVer2(reader);
            else if (_VER_ == 3) DeserializeVer3(reader);
            else if (_VER_ == 4) DeserializeVer4(reader);
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaIDF.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            CatchmentArea = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            // Each reader calls the previous one first, so version N reads all version N-1 fields
            // in the same order before its own.
            DeserializeVer1(reader);
            IncludeArealReductor = reader.ReadBoolean();
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            IncludeCCF = (CCFEnum)reader.ReadInt32();
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer3(reader);
            CCFApplicability = IMESSerializeHelper.ReadEnum<CCFApplicabilityEnum>(reader);
        }
        #endregion

        #region ICopy interface
        public void CopyTo(ParaIDF target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaIDF source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
