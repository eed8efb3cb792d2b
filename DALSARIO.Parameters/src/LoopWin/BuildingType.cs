/*
 * Holds one building category with a code, a text description and a daily water demand in a stated
 * unit, saved in a small versioned binary form. The constructor sets empty strings, zero demand
 * and litres per day, so fields missing from an older stream keep those values.
 */
using System;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.LoopWin
{
    public class BuildingType : IMESSerialize, IMESCopy<BuildingType>
    {
        #region constructor(s)
        public BuildingType()
        {
            LoadDefaults();
        }
        #endregion

        #region public methods

        public void LoadDefaults()
        {
            Type = String.Empty;
            Description = String.Empty;
            WaterDemand = 0.0;
            Unit = WaterDemandUnit.LiterPerDay; 
        }

        /// <summary>
        /// Writes version 3 and then the four fields. BinaryWriter rejects a null string, so Type
        /// and Description must not be null; LoadDefaults sets both to empty strings.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 3;
            writer.Write(version);
            writer.Write(Type);
            writer.Write(Description);
            writer.Write(WaterDemand);
            writer.Write((int)Unit);
        }

        /// <summary>
        /// Any version other than 1, 2 or 3 throws before further data is read.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
           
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
                    throw new Exception("Invalid Version : DALSARIO.Parameters.LoopWin.BuildingType.Deserialize");
            }
        }

        /// <summary>
        /// Version 1 had no description and no unit, so both keep their current values.
        /// </summary>
        void DeserializeVer1(BinaryReader reader)
        {
            Type = reader.ReadString();
            WaterDemand = reader.ReadDouble();
        }

        void DeserializeVer2(BinaryReader reader)
        {
            Type = reader.ReadString();
            Description = reader.ReadString();
            WaterDemand = reader.ReadDouble();
        }

        /// <summary>
        /// Reuses the version 2 layout and appends the unit as an integer. Earlier streams leave
        /// Unit unchanged.
        /// </summary>
        void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            Unit = (WaterDemandUnit)reader.ReadInt32();
        }
        #endregion

        #region public properties
        public String Type { get; set; }
        public String Description { get; set; }
        public Double WaterDemand { get; set; }
        public WaterDemandUnit Unit { get; set; }
        #endregion

        #region public methods
        public void CopyTo(BuildingType target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(BuildingType source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
