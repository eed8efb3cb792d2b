/*
 * Holds one row of a storage–outflow table (water level, Ho, time and K), with versioned binary
 * persistence and copy support.
 */
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    public class StorageOutflow : IMESSerialize, IMESCopy<StorageOutflow>
    {
        #region IMESData Members

        public double WaterLevel { get; set; }
        public double Ho { get; set; }
        public double Time { get; set; }
        /// <summary>
        /// Time is held in minutes and converted on each read, so 2.5 becomes 150 seconds.
        /// </summary>
        public double TimeInSeconds { get { return Time * 60; } }
        public double K { get; set; }

        private const int VERSION = 1;

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(VERSION);
            writer.Write(WaterLevel);
            writer.Write(Ho);
            writer.Write(Time);
            writer.Write(K);
        }

        /// <summary>
        /// Only version 1 is read. Any other version leaves all four properties unchanged after
        /// consuming the version number.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            if (version == VERSION)
            {
                WaterLevel = reader.ReadDouble();
                Ho = reader.ReadDouble();
                Time = reader.ReadDouble();
                K = reader.ReadDouble();
            }
        }
        #endregion

        #region IMESCopy<StorageOutflow> Members

        public void CopyTo(StorageOutflow target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(StorageOutflow source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
