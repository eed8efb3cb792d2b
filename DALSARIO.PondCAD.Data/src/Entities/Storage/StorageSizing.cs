/*
 * Holds the sizing inputs and the pass flag for a pond storage: a StorageBase, a freeboard and
 * ResultOK. Water levels come from the storage: the maximum is InvertLevel plus Depth, and the
 * usable level sits one freeboard below it. VolumeWithoutFreeBoard asks the storage for its volume
 * at that usable level. Serialize writes Storage, FreeBoard and ResultOK in that order, and
 * Deserialize must read them back in the same order.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
namespace DALSARIO.PondCAD.Data.Entities.Storage
{
    public class StorageSizing : ObservableObject, IMESSerializable
    {
        public StorageSizing()
        { 
            // Assigns a CircularStorage as the default, so the derived levels can read Storage
            // right after construction.
            Storage = new CircularStorage();
        }
        #region Basic input properties
        public double FreeBoard { get { return Get<double>(); } set { Set(value); } }

        [Delegator(nameof(Storage))]
        [Delegator(nameof(Storage), nameof(StorageBase.FullVolume))]
        [Delegator(nameof(MaxWaterLevelMinusFreeBoard))]
        public double VolumeWithoutFreeBoard => Storage.Volume(MaxWaterLevelMinusFreeBoard);
        #endregion
        #region Storage Definition
        /// <summary>
        /// The storage capacity of the basin, for detention systems, only including the normal wave area
        /// </summary>
        public StorageBase Storage { get { return Get<StorageBase>(); } set { Set(value); } }
        #endregion
        #region Storage Sizing results
        /// <summary>
        /// Indicate whether this result passes the sizing requirements
        /// </summary>
		public bool ResultOK {get { return Get<bool>(); } set { Set(value); } }

        /// <summary>
        /// This property uses Storage.InvertLevel
        /// </summary>
        [Delegator(new string[] { nameof(Storage), nameof(Storage.InvertLevel)})]
        public double MinWaterLevel => Storage.InvertLevel;
        /// <summary>
        /// This property uses the Depth and the InvertLevel
        /// </summary>
        [Delegator(new string[] { nameof(Storage), nameof(Storage.InvertLevel)})]
        [Delegator(new string[] { nameof(Storage), nameof(Storage.Depth)})]
        public double MaxWaterLevel => Storage.InvertLevel + Storage.Depth;
        #endregion

        /// <summary>
        /// For example, InvertLevel 10, Depth 2 and FreeBoard 0.3 give a usable level of 11.7.
        /// </summary>
        [Delegator(nameof(MaxWaterLevel))]
        [Delegator(nameof(FreeBoard))]
        public double MaxWaterLevelMinusFreeBoard => MaxWaterLevel - FreeBoard;

        public uint Version => 2;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Storage);
            writer.Write(FreeBoard);
            writer.Write(ResultOK);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Storage = reader.ReadObject<StorageBase>();
            FreeBoard = reader.ReadDouble();
            // Version 1 data ends after FreeBoard, so ResultOK keeps its current value when
            // reading it.
            if(version == 1)
            {
                return;
            }
            ResultOK = reader.ReadBoolean();
        }
    }
}
