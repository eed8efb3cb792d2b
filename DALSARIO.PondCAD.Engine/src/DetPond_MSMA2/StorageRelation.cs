/*
 * Holds one row of a pond stage–storage table, with versioned binary persistence and copy support.
 */
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    public class StorageRelation : IMESSerialize, IMESCopy<StorageRelation>
    {
        #region IMESData Members
      
        public double Stage { get; set; }
        public double Deltad { get; set; }
        public double Area { get; set; }
        public double MiddleArea { get; set; }
        public double PreviousArea { get; set; }
        public double  Storage { get; set; }
        public double TotalStorage { get; set; }
        public double EffectiveTotalStorage { get; set; }

        //for keeping the other info
        public double Depth { get; set; }
        public double Length { get; set; }
        public double Width { get; set; }

        private const int VERSION = 1;

        /// <summary>
        /// The write order differs from the declaration order, and Deserialize must mirror it
        /// exactly. PreviousArea and EffectiveTotalStorage are not written, so after a read they
        /// keep whatever values the object already had.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(VERSION);
            writer.Write(Stage);
            writer.Write(Depth);
            writer.Write(Deltad);
            writer.Write(Area);
            writer.Write(MiddleArea);
            writer.Write(TotalStorage);
            writer.Write(Length);
            writer.Write(Width);
            writer.Write(Storage);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // A version other than 1 reads nothing after the version number and leaves every
            // property as it was.
            if (version == VERSION)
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

        #endregion

        #region IMESCopy<StorageRelation> Members

        public void CopyTo(StorageRelation target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(StorageRelation source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
