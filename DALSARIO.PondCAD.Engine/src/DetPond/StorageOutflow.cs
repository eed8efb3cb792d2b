/*
 * Holds the outflow settings of a weir and writes or reads them as a version-tagged binary record.
 * The settings are the crest level, the design head Ho, the drain time Ta in minutes and a
 * discharge coefficient K.
 */
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    /// <summary>
    /// 堰體出流的設定
    /// </summary>
    public class StorageOutflow : IMESSerialize, IMESCopy<StorageOutflow>
    {
        /// <summary>
        /// 堰頂高度(公尺)
        /// </summary>
        public double WaterLevel { get; set; }

        /// <summary>
        /// 生態池設定的堰頂水深Ho(公尺)
        /// </summary>
        public double Ho { get; set; }

        /// <summary>
        /// 生態池設定的排空時間Ta(分)
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// 生態設定的排空時間Ta(秒)
        /// </summary>
        public double TimeInSeconds
        {
            get
            {
                // Time is stored in minutes, so 30 gives 1800 seconds.
                return this.Time * 60;
            }
        }

        /// <summary>
        /// 無特定類別出流量係數
        /// </summary>
        public double K { get; set; }

        /// <summary>
        /// 物件的編碼
        /// </summary>
        /// <param name="writer"></param>
        public void Serialize(BinaryWriter writer)
        {
            // The four doubles follow the version number in this order, and Deserialize must read
            // them in the same order.
            int VERSION = 1;
            writer.Write(VERSION);

            writer.Write(WaterLevel);
            writer.Write(Ho);
            writer.Write(Time);
            writer.Write(K);
        }

        /// <summary>
        /// 物件的解碼
        /// </summary>
        /// <param name="reader"></param>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // Any version other than 1 consumes only the version number and leaves all four
            // properties unchanged.
            if (version == 1)
            {
                WaterLevel = reader.ReadDouble();
                Ho = reader.ReadDouble();
                Time = reader.ReadDouble();
                K = reader.ReadDouble();
            }
        }

        public void CopyTo(StorageOutflow target)
        {
            // Delegates to Copy.CopyObject with this instance as the source; CopyFrom runs the
            // same copy the other way.
            Copy.CopyObject<StorageOutflow>(this, target);
        }

        public void CopyFrom(StorageOutflow source)
        {
            Copy.CopyObject<StorageOutflow>(source, this);
        }
    }
}
