/*
 * Describes one pump by its type, the level at which it starts and the pumped water level, and
 * computes its discharge for a given water level. PumpPair groups a rising and a falling PumpData.
 * It is the unit of the older Pumps list that PumpDesignData converts when loading.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Entities.RoutingData;
using DALSARIO.PondCAD.Data.Parameters.Pump;
using System;

namespace DALSARIO.PondCAD.Data.Entities.Pump
{
    public class PumpData : ObservableObject, IFlowRate, IMESSerializable
    {
        public PumpType PumpType { get; private set; }

        public double StartLevel { get; set; }

        public double PumpedWaterLevel { get; private set; }

        public PumpData()
            : this(new PumpType(), 0, 0)
        {

        }

        public PumpData(PumpType pumpType, double startIL, double pumpedWaterLevel)
        {
            PumpType = pumpType;
            StartLevel = startIL;
            PumpedWaterLevel = pumpedWaterLevel;
        }

        /// <summary>
        /// Discharge is non-zero only for il between StartLevel and PumpedWaterLevel inclusive, and
        /// it uses the remaining head PumpedWaterLevel − il. With start 10 and pumped level 15, il
        /// 12 asks the pump type for the discharge at 3, while il 16 or 9 returns 0.
        /// </summary>
        public double ComputeCharges(double il)
        {
            if (il >= StartLevel && il <= PumpedWaterLevel)
                return PumpType.ComputeDischarge(PumpedWaterLevel - il);
            return 0;
        }

        /// <summary>
        /// The same discharge multiplied by 60.
        /// </summary>
        public double ComputeChargeInMin(double il)
        {
            return ComputeCharges(il) * 60;
        }

        #region IMESSerializable

        public uint Version { get { return 2; } }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(PumpType);
            writer.Write(StartLevel);
            writer.Write(PumpedWaterLevel);
        }

        /// <summary>
        /// Version 1 stored an extra double between StartLevel and PumpedWaterLevel; it is read and
        /// discarded to keep the stream aligned.
        /// </summary>
        private void DeserializeVer1(IMESDeserializer reader)
        {
            PumpType = reader.ReadObject<PumpType>();
            StartLevel = reader.ReadDouble();
            reader.ReadDouble();
            PumpedWaterLevel = reader.ReadDouble();
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            if (version == 1)
            {
                DeserializeVer1(reader);
                return;
            }

            PumpType = reader.ReadObject<PumpType>();
            StartLevel = reader.ReadDouble();
            PumpedWaterLevel = reader.ReadDouble();
        }

        #endregion IMESSerializable
    }

    public class PumpPair : IMESSerializable
    {
        public PumpData Rising { get; private set; }

        public PumpData Falling { get; private set; }

        /// <summary>
        /// Both sides stay null until Deserialize or the two-argument constructor sets them.
        /// </summary>
        public PumpPair()
            : this(null, null)
        {

        }

        public PumpPair(PumpData rising, PumpData falling)
        {
            Rising = rising;
            Falling = falling;
        }

        #region IMESSerializable

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Rising);
            writer.Write(Falling);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Rising = reader.ReadObject<PumpData>();
            Falling = reader.ReadObject<PumpData>();
        }

        public uint Version { get { return 1; } }

        #endregion IMESSerializable
    }
}
