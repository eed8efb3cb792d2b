/*
 * Describes one sediment trapping setup for a phase condition: efficiency, ARI, bulk density,
 * designed capacity, whether it counts in design, and which zones feed it through ZoneInclusion
 * rows. Data looks trappings up by PhaseCondition and sums soil yields of the included zones.
 * Version 2 data adds the phase condition, design flag and zone list after the four numbers that
 * version 1 holds.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Parameters.ESCP;
using System;

namespace DALSARIO.PondCAD.Data.Entities.ESCP
{
    public class SedimentTrapping : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Without an argument the trapping is for the EWControlled phase condition.
        /// </summary>
        public SedimentTrapping(): this(new PhaseCondition(PhaseConditionStr.EWControlled))
        {
        }

        public SedimentTrapping(PhaseCondition phaseCondition)
        {
            // Starting values are efficiency 90, ARI 3 and bulk density 1600.
            TrappingEfficiency = 90;
            ARI = 3;
            BulkDensity = 1600;
            PhaseCondition = phaseCondition;
            ZoneInclusion = new ObservableCollectionEx<ZoneRowInclude>();

        }

        public ObservableCollectionEx<ZoneRowInclude> ZoneInclusion
        {
            get;
        }

        public bool IncludeInDesign
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public PhaseCondition PhaseCondition
        {
            get { return Get<PhaseCondition>(); }
            private set { Set(value); }
        }

        public double TrappingEfficiency
        {
            get { return Get<double>(); }
            set { Set(value); }
        }


        public double ARI
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double BulkDensity
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double DesignedSedimentZoneCapacity
        {
            get { return Get<double>(); }
            set { Set(value); }
        }


        #region Implementation of IMESSerializable

        public uint Version
        {
            get
            {
                return 2;
            }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(TrappingEfficiency);
            writer.Write(ARI);
            writer.Write(BulkDensity);
            writer.Write(DesignedSedimentZoneCapacity);
            writer.Write(PhaseCondition);
            writer.Write(IncludeInDesign);
            writer.Write(ZoneInclusion);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            TrappingEfficiency = reader.ReadDouble();
            ARI = reader.ReadDouble();
            BulkDensity = reader.ReadDouble();
            DesignedSedimentZoneCapacity = reader.ReadDouble();

            // Version 1 input ends after the four numbers, so the phase condition, design flag and
            // zone list keep whatever this instance already holds.
            if (version == 1)
                return;
                
            PhaseCondition = reader.ReadObject<PhaseCondition>();
            IncludeInDesign = reader.ReadBoolean();
            // The zone rows are read into the existing get-only collection.
            reader.ReadListIntoCollection(ZoneInclusion);

        }
        #endregion
    }
}
