/*
 * Holds, for one storm duration, the pond depth, volume and detailing type, together with up to
 * three routed results. The minor and major tables are built with orifice discharge and the
 * secondary table with weir discharge. Each generate call builds a new DetPond_RountingTableList
 * from the caller's hydrograph, storage, discharge and outflow data plus the stored duration. It
 * runs calculate on it at once and replaces whatever was in that slot. The object round-trips
 * through a versioned binary stream in which each table is preceded by a flag saying whether it is
 * present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public class DetPond_RountingTableAriTable : IMESSerialize, IMESCopy<DetPond_RountingTableAriTable>
    {
        /// <summary>
        /// Time Duration of current storm
        /// </summary>
        public double CurrStormDuration { get; private set; }
        public double PondDepth;
        public double PondVolume;
        public PondDetailingType PondType;

        /// <summary>
        /// Stays null until the matching generate method or deserialization fills it; Serialize
        /// writes a false flag for a null slot, and the list class's critical-time lookups use
        /// null-conditional access on it.
        /// </summary>
        public DetPond_RountingTableList Minor;
        public DetPond_RountingTableList Major;

        public DetPond_RountingTableList Secondary;


        public DetPond_RountingTableAriTable()
        {
        }

        /// <summary>
        /// The duration is captured once here and is passed into every table generated later, so it
        /// must be right before any generate call; only this constructor and deserialization can
        /// set it.
        /// </summary>
        public DetPond_RountingTableAriTable(PondDetailingType pondType, double pondDepth, double pondVolume, double Time)
        {
            this.Minor = null;
            this.Major = null;
            this.Secondary = null;

            this.PondType = pondType;
            this.PondDepth = pondDepth;
            this.PondVolume = pondVolume;
            CurrStormDuration = Time;
        }


        /// <summary>
        /// Builds the minor result for an outlet described by a diameter and a count, using orifice
        /// discharge; calculate runs immediately, so Minor holds finished results when this
        /// returns.
        /// </summary>
        public void generateMinorTable(ARIValues ari, InflowHydrograph hydroTable, IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations, IList<StorageOutflow> outflows,
            double initialWaterLevel, double invertLevel, int diameter, int nos)
        {
            this.Minor = new DetPond_RountingTableList(ari, hydroTable, storageRelations, dischargeRelations, outflows,
                initialWaterLevel, invertLevel, diameter, nos, DischargeRelationType.Orifice, CurrStormDuration);
            this.Minor.calculate();
        }

        /// <summary>
        /// Same as the diameter overload except that a width and a depth are handed to the table
        /// constructor instead of a single diameter.
        /// </summary>
        public void generateMinorTable(ARIValues ari, InflowHydrograph hydroTable, IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations, IList<StorageOutflow> outflows,
            double initialWaterLevel, double invertLevel, int width, int depth, int nos)
        {
            this.Minor = new DetPond_RountingTableList(ari, hydroTable, storageRelations, dischargeRelations, outflows,
                initialWaterLevel, invertLevel, width, depth, nos, DischargeRelationType.Orifice, CurrStormDuration);
            this.Minor.calculate();
        }

        /// <summary>
        /// Major tables use the same orifice discharge type as minor ones; only the slot they fill
        /// differs.
        /// </summary>
        public void generateMajorTable(ARIValues ari, InflowHydrograph hydroTable, IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations, IList<StorageOutflow> outflows,
            double initialWaterLevel, double invertLevel, int diameter, int nos)
        {
            this.Major = new DetPond_RountingTableList(ari, hydroTable, storageRelations, dischargeRelations, outflows,
                initialWaterLevel, invertLevel, diameter, nos, DischargeRelationType.Orifice, CurrStormDuration);
            this.Major.calculate();
        }

        public void generateMajorTable(ARIValues ari, InflowHydrograph hydroTable, IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations, IList<StorageOutflow> outflows,
            double initialWaterLevel, double invertLevel, int width, int depth, int nos)
        {
            this.Major = new DetPond_RountingTableList(ari, hydroTable, storageRelations, dischargeRelations, outflows,
                initialWaterLevel, invertLevel, width, depth, nos, DischargeRelationType.Orifice, CurrStormDuration);
            this.Major.calculate();
        }

        /// <summary>
        /// Secondary is the only table built with weir discharge, and it has just the diameter
        /// form.
        /// </summary>
        public void generateSecondaryTable(ARIValues ari, InflowHydrograph hydroTable, IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations, IList<StorageOutflow> outflows,
            double initialWaterLevel, double invertLevel, int diameter, int nos)
        {
            this.Secondary = new DetPond_RountingTableList(ari, hydroTable, storageRelations, dischargeRelations, outflows,
                initialWaterLevel, invertLevel, diameter, nos, DischargeRelationType.Weir, CurrStormDuration);
            this.Secondary.calculate();
        }

        /// <summary>
        /// Field order here is the stream format and must match deserialize1 exactly: version,
        /// depth, volume, duration, type name, then for each table a presence flag followed by its
        /// own data when the flag is true.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            var version = 1;
            writer.Write(version);
            
            writer.Write(this.PondDepth);
            writer.Write(this.PondVolume);
            writer.Write(CurrStormDuration);

            // The enum is stored by name rather than by number, so renaming a PondDetailingType
            // member breaks reading streams written before the rename, while reordering members
            // does not.
            writer.Write(this.PondType.ToString());


            writer.Write(Minor != null);
            Minor?.Serialize(writer);
            writer.Write(Major != null);
            Major?.Serialize(writer);
            writer.Write(Secondary != null);
            Secondary?.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            // An unrecognized version leaves every field unchanged and reads nothing beyond the
            // version number.
            var version = reader.ReadInt32();
            switch(version)
            { 
                case 1:
                    deserialize1(reader);
                    break;
                default:
                    break;
            }
        }

        private void deserialize1(BinaryReader reader)
        {
            this.PondDepth = reader.ReadDouble();
            this.PondVolume = reader.ReadDouble();
            CurrStormDuration = reader.ReadDouble();

            string pondType = reader.ReadString();
            // Enum.Parse throws ArgumentException when the stored name matches no current member.
            this.PondType = (PondDetailingType)Enum.Parse(typeof(PondDetailingType), pondType);

            // Each flag decides whether table data follows; a false flag leaves that slot as it
            // was, which is null on a freshly constructed instance.
            if (reader.ReadBoolean()) 
            {
                Minor = new DetPond_RountingTableList();
                Minor.Deserialize(reader);
            }

            if (reader.ReadBoolean()) 
            {
                Major = new DetPond_RountingTableList();
                Major.Deserialize(reader);
            }

            if (reader.ReadBoolean()) 
            {
                Secondary = new DetPond_RountingTableList();
                Secondary.Deserialize(reader);
            }
        }

        /// <summary>
        /// Field copying is delegated to the shared Copy helper; CopyFrom uses the same helper with
        /// source and target swapped.
        /// </summary>
        public void CopyTo(DetPond_RountingTableAriTable target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetPond_RountingTableAriTable source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
