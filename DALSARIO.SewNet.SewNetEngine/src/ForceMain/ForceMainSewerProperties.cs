/*
 * Holds the user-set pump, storage-well and valve inputs for one force main and reads or writes
 * them as a versioned binary record. Serialize writes a version number followed by the fields in a
 * fixed order. Deserialize reads that number and dispatches to the reader for its layout, so
 * writer and reader must keep the same field order and types.
 */
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities;
using System.IO;

namespace DALSARIO.SewNet.SewNetEngine.ForceMain
{
    public class ForceMainSewerProperties : IMESSerialize
    {
        public bool UseStorageWell { get; set; }
        public double StorageWellArea { get; set; }
        public double StorageWellOperatingVolumeDepth { get; set; }
        public double StorageWellExtraDepthForPump { get; set; }
        public double StorageWellExtraDepthForAlarm { get; set; }
        public double PumpedFlow { get; set; }
        public double PumpHead { get; set; }
        public bool UseValve { get; set; }
        public double PressureReducingValveLimit { get; set; }
        public double CoefficientForSumOfMinorLosses { get; set; }
        public int ForceMainSupportCondition { get; set; }
        /// <summary>
        /// Operating volume of the well, area times operating depth; for example, 3 × 1 = 3.
        /// </summary>
        public double StorageWellVolume => StorageWellArea * StorageWellOperatingVolumeDepth;

        /// <summary>
        /// Besides these defaults, numbers start at 0 and the valve starts off.
        /// </summary>
        public ForceMainSewerProperties()
        {
            ForceMainSupportCondition = 1;
            UseStorageWell = true;
        }

        public ForceMainSewerProperties(ForceMainSewerProperties copyFrom)
        {
            this.CopyFrom(copyFrom);
        }

        public void Serialize(BinaryWriter writer)
        {
            // Layout version 1; a changed layout needs a new number here and a matching case in
            // Deserialize.
            writer.Write(1);
            writer.Write(UseStorageWell);
            writer.Write(StorageWellArea);
            writer.Write(StorageWellOperatingVolumeDepth);
            writer.Write(StorageWellExtraDepthForPump);
            writer.Write(StorageWellExtraDepthForAlarm);
            writer.Write(PumpedFlow);
            writer.Write(PumpHead);
            writer.Write(UseValve);
            writer.Write(PressureReducingValveLimit);
            writer.Write(CoefficientForSumOfMinorLosses);
            writer.Write(ForceMainSupportCondition);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Any version other than 1 throws SerializeVersionNotFound.
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        /// <summary>
        /// Reads the fields in exactly the order Serialize writes them.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            UseStorageWell = reader.ReadBoolean();
            StorageWellArea = reader.ReadDouble();
            StorageWellOperatingVolumeDepth = reader.ReadDouble();
            StorageWellExtraDepthForPump = reader.ReadDouble();
            StorageWellExtraDepthForAlarm = reader.ReadDouble();
            PumpedFlow = reader.ReadDouble();
            PumpHead = reader.ReadDouble();
            UseValve = reader.ReadBoolean();
            PressureReducingValveLimit= reader.ReadDouble();
            CoefficientForSumOfMinorLosses = reader.ReadDouble();
            ForceMainSupportCondition = reader.ReadInt32();
            // A stored 0 becomes 1, because PipeSupportCoefficient throws for anything but 1, 2 or
            // 3.
            if (ForceMainSupportCondition == 0)
            {
                ForceMainSupportCondition = 1;
            }
        }
    }
}
