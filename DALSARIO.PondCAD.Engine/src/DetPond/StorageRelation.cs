/*
 * Represents one row of a stage, depth, area and storage table for a storage basin. Each row
 * carries the per-interval and cumulative volumes from the trapezoidal estimate, plus the basin
 * length and width at that stage. The class computes nothing itself: callers fill the values, and
 * Serialize and Deserialize carry them as a version 1 binary record.
 */
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    /// <summary>
    /// 儲存體中容量與深度關係(m^3, m)
    /// </summary>
    public class StorageRelation : IMESSerialize, IMESCopy<StorageRelation>
    {
        /// <summary>
        /// 高程
        /// </summary>
        public double Stage { get; set; }

        /// <summary>
        /// 水深
        /// </summary>
        public double Depth { get; set; }

        /// <summary>
        /// 兩高程差距
        /// </summary>
        public double Deltad { get; set; }

        /// <summary>
        /// 該高程底面積
        /// </summary>
        public double Area { get; set; }

        /// <summary>
        /// 該高程上下兩高程底面積的平均(用於梯型估算體積)
        /// </summary>
        public double MiddleArea { get; set; }

        /// <summary>
        /// 前一高程的底面積
        /// </summary>
        public double PreviousArea { get; set; }

        /// <summary>
        /// 梯型估算容量
        /// </summary>
        public double Storage { get; set; }

        /// <summary>
        /// 梯型估算累計容量
        /// </summary>
        public double TotalStorage { get; set; }

        /// <summary>
        /// 梯型估算有效累計容量
        /// </summary>
        public double EffectiveTotalStorage { get; set; }

        /// <summary>
        /// 池長(沿水流方向)
        /// </summary>
        public double Length { get; set; }

        /// <summary>
        /// 池寬(垂直水流方向)
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 把物件內容編碼
        /// </summary>
        /// <param name="writer"></param>
        public void Serialize(BinaryWriter writer)
        {
            // PreviousArea and EffectiveTotalStorage are not part of the record, so after
            // Deserialize they keep whatever the object held before.
            int VERSION = 1;
            writer.Write(VERSION);

            writer.Write(Stage);
            writer.Write(Depth);
            writer.Write(Deltad);
            writer.Write(Area);
            writer.Write(MiddleArea);
            // The written order differs from the declaration order: TotalStorage comes before
            // Length and Width, and Storage comes last. Deserialize reads the same sequence, so
            // the two methods must change together.
            writer.Write(TotalStorage);
            writer.Write(Length);
            writer.Write(Width);
            writer.Write(Storage);
        }

        /// <summary>
        /// 把編碼的內容還原回物件內容
        /// </summary>
        /// <param name="reader"></param>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // Only version 1 is read; any other version consumes just the version number and
            // leaves every property as it was.
            if (version == 1)
            {
                Stage = reader.ReadDouble();
                Depth = reader.ReadDouble();
                Deltad = reader.ReadDouble();
                Area = reader.ReadDouble();
                MiddleArea = reader.ReadDouble();
                TotalStorage = reader.ReadDouble();
                Length = reader.ReadDouble();
                Width = reader.ReadDouble();
                Storage = reader.ReadDouble();
            }
        }

        /// <summary>
        /// 複製內容至target物件
        /// </summary>
        /// <param name="target">儲存到這個物件</param>
        public void CopyTo(StorageRelation target)
        {
            // Delegates to Copy.CopyObject with this instance as the source; CopyFrom swaps the
            // roles.
            Copy.CopyObject<StorageRelation>(this, target);
        }

        public void CopyFrom(StorageRelation source)
        {
            Copy.CopyObject<StorageRelation>(source, this);
        }
    }
}
