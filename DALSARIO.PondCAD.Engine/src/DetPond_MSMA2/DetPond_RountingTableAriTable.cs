/*
 * Groups the routing results for one storm duration: pond depth, volume, detailing type and up to
 * three routing-table lists for the minor, major and secondary storms. Each generate method builds
 * its list with the stored storm duration and calls calculate straight away, so a list is either
 * null or has been calculated by that call. Minor and major use the orifice discharge type, with
 * one overload taking a diameter and one taking width and depth. Secondary uses the weir type.
 * Serialize writes format 1 with a presence flag before each list, and deserialize1 uses those
 * flags to recreate only the lists that were written. DetPondTableHelper adds extension methods
 * that find a peak value and its time in a routing table.
 */
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    /// <summary>
    /// routing tables of one storm duration for the minor, major and secondary storms
    /// </summary>
    public class DetPond_RountingTableAriTable : IMESSerialize, IMESCopy<DetPond_RountingTableAriTable>
    {
        public Double PondDepth;

        public Double PondVolume;

        /// <summary>
        /// Set only by the constructor and deserialize1, and passed to every list this object
        /// builds.
        /// </summary>
        public Double CurrStormDuration
        {
            get;
            private set;
        }

        public PondDetailingType PondType;
        public DetPond_RountingTableList Minor;
        public DetPond_RountingTableList Major;
        public DetPond_RountingTableList Secondary;
        public List<double> RationalDurationList;

        /// <summary>
        /// Leaves all three lists and RationalDurationList null. It is the form Deserialize starts
        /// from, and deserialize1 does not set RationalDurationList either.
        /// </summary>
        public DetPond_RountingTableAriTable()
        {

        }

        /// <summary>
        /// Time becomes CurrStormDuration. The lists stay null until a generate method runs.
        /// </summary>
        public DetPond_RountingTableAriTable(PondDetailingType pondType, double pondDepth, double pondVolume, double Time)
        {
            this.Minor = null;
            this.Major = null;
            this.Secondary = null;
            this.CurrStormDuration = Time;
            this.PondType = pondType;
            this.PondDepth = pondDepth;
            this.PondVolume = pondVolume;
            this.RationalDurationList = new List<double>();
        }

        /// <summary>
        /// Replaces any earlier Minor list with a new orifice-type list for the current duration
        /// and calculates it with the given method flag and time step.
        /// </summary>
        public void generateMinorTable(ARIValues ari,
            InflowHydrograph hydroTable,
            IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations,
            IList<StorageOutflow> outflows,
          double initialWaterLevel, double invertLevel, int diameter, int nos, bool RationalMethod, int timeStep)
        {
            this.Minor = new DetPond_RountingTableList(ari,
                hydroTable, storageRelations, dischargeRelations,
                outflows, initialWaterLevel, invertLevel, diameter, nos, DischargeRelationType.Orifice, this.CurrStormDuration);
            this.Minor.calculate(RationalMethod, timeStep);
        }
        /// <summary>
        /// Overload that passes width and depth instead of a diameter; otherwise it behaves the
        /// same as the diameter version.
        /// </summary>
        public void generateMinorTable(ARIValues ari,
            InflowHydrograph hydroTable,
            IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations,
            IList<StorageOutflow> outflows,
          double initialWaterLevel, double invertLevel, int width, int depth, int nos, bool RationalMethod, int timeStep)
        {
            this.Minor = new DetPond_RountingTableList(ari,
                hydroTable, storageRelations, dischargeRelations,
                outflows, initialWaterLevel, invertLevel, width, depth, nos, DischargeRelationType.Orifice, this.CurrStormDuration);
            this.Minor.calculate(RationalMethod, timeStep);
        }

        /// <summary>
        /// Same as the minor version but stores the result in Major.
        /// </summary>
        public void generateMajorTable(ARIValues ari,
            InflowHydrograph hydroTable,
            IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations,
            IList<StorageOutflow> outflows,
          double initialWaterLevel, double invertLevel, int diameter, int nos, bool RationalMethod, int timeStep)
        {
            this.Major = new DetPond_RountingTableList(ari,
                hydroTable, storageRelations, dischargeRelations,
                outflows, initialWaterLevel, invertLevel, diameter, nos, DischargeRelationType.Orifice, this.CurrStormDuration);
            this.Major.calculate(RationalMethod, timeStep);
        }
        /// <summary>
        /// Width-and-depth overload for Major.
        /// </summary>
        public void generateMajorTable(ARIValues ari,
            InflowHydrograph hydroTable,
            IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations,
            IList<StorageOutflow> outflows,
          double initialWaterLevel, double invertLevel, int width, int depth, int nos, bool RationalMethod, int timeStep)
        {
            this.Major = new DetPond_RountingTableList(ari,
                hydroTable, storageRelations, dischargeRelations,
                outflows, initialWaterLevel, invertLevel, width, depth, nos, DischargeRelationType.Orifice, this.CurrStormDuration);
            this.Major.calculate(RationalMethod, timeStep);
        }

        /// <summary>
        /// The only list built with the weir discharge type, and it has only a diameter overload.
        /// </summary>
        public void generateSecondaryTable(ARIValues ari,
            InflowHydrograph hydroTable,
            IList<StorageRelation> storageRelations,
            IList<IDischargeRelation> dischargeRelations,
            IList<StorageOutflow> outflows,
          double initialWaterLevel, double invertLevel, int diameter, int nos, bool RationalMethod, int timeStep)
        {
            this.Secondary = new DetPond_RountingTableList(ari,
                hydroTable, storageRelations, dischargeRelations,
                outflows, initialWaterLevel, invertLevel, diameter, nos, DischargeRelationType.Weir, this.CurrStormDuration);
            this.Secondary.calculate(RationalMethod, timeStep);
        }

        /// <summary>
        /// Writes format 1 in the order deserialize1 reads it. RationalDurationList is not written.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            Int32 serializeType = 1;
            writer.Write(serializeType);
            writer.Write(this.PondDepth);
            writer.Write(this.PondVolume);
            writer.Write(this.CurrStormDuration);
            // The enum is stored by member name and read back with Enum.Parse, so renaming a
            // member stops older saved data from loading.
            writer.Write(this.PondType.ToString());
            // The presence flag lets a null list be skipped; deserialize1 reads the same flag
            // before deciding whether to read a list.
            writer.Write(this.Minor != null);
            this.Minor?.Serialize(writer);
            writer.Write(this.Major != null);
            this.Major?.Serialize(writer);
            writer.Write(this.Secondary != null);
            this.Secondary?.Serialize(writer);

        }

        public void Deserialize(BinaryReader reader)
        {
            var serializeType = reader.ReadInt32();
            // Only format 1 is read. Any other tag reads nothing further and leaves the fields
            // unchanged.
            switch (serializeType)
            {
                case 1:
                    this.deserialize1(reader);
                    break;
            }
        }

        private void deserialize1(BinaryReader reader)
        {
            this.PondDepth = reader.ReadDouble();
            this.PondVolume = reader.ReadDouble();
            CurrStormDuration = reader.ReadDouble();
            this.PondType = (PondDetailingType)Enum.Parse(typeof(PondDetailingType), reader.ReadString());
            // A false flag leaves the existing Minor as it is rather than setting it to null.
            if (reader.ReadBoolean())
            {
                this.Minor = new DetPond_RountingTableList();
                this.Minor.Deserialize(reader);
            }
            if (reader.ReadBoolean())
            {
                this.Major = new DetPond_RountingTableList();
                this.Major.Deserialize(reader);
            }
            if (reader.ReadBoolean())
            {
                this.Secondary = new DetPond_RountingTableList();
                this.Secondary.Deserialize(reader);
            }
        }



        public void CopyTo(DetPond_RountingTableAriTable target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetPond_RountingTableAriTable source)
        {
            Copy.CopyObject(source, this);
        }
    }

    public static class DetPondTableHelper
    {
        /// <summary>
        /// The selector picks one column of the table. LINQ Max throws InvalidOperationException
        /// when that list is empty.
        /// </summary>
        public static double GetMaxQuantity(this DetPond_RoutingTable table, Func<DetPond_RoutingTable, List<double>> selector)
        {
            return selector(table).Max();
        }

        /// <summary>
        /// The peak's index is used to read table.Time, so the selected list must line up with
        /// Time. For example, values [0.2, 0.9, 0.5] with Time [0, 5, 10] give index 1 and return
        /// 5.
        /// </summary>
        public static double GetMaxQuantityTime(this DetPond_RoutingTable table, Func<DetPond_RoutingTable, List<double>> selector)
        {
            var maxTime = selector(table).IndexOfMaxBy(element => element);
            return table.Time[maxTime];
        }
    }
}
