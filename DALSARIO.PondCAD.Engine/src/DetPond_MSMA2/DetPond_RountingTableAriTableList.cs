/*
 * Gathers the per-duration routing tables of one pond and picks, for each storm class, the
 * critical duration, the one whose routed water level peaks highest. Tables are added keyed by
 * their storm duration, and the critical-time properties scan all stored durations again on every
 * read. The RoutingTable properties use that critical time to return the matching table. The
 * helper extensions instead take the largest water level or outflow over every duration, whichever
 * duration it comes from.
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
    public static class DetPondTableListHelper
    {
        /// <summary>
        /// Finds the largest value of one quantity over all durations of one storm class. Example:
        /// with Minor peaks of 2.1 at 30 minutes and 2.4 at 60 minutes, the result is 2.4.
        /// </summary>
        public static double MaxQuantityFunc(this DetPond_RountingTableAriTableList routingTableList
            , Func<DetPond_RountingTableAriTable, DetPond_RountingTableList> tableGetter
            , Func<DetPond_RoutingTable, List<double>> quantityGetter)
        {
            var table = routingTableList.RoutingTableList;

            // No durations gives NaN instead of throwing.
            if (table.Count == 0)
            {
                return Double.NaN;
            }

            var maxQuantity = table.Max(dt =>
            {
                var tableList = tableGetter(dt.Value);
                // The quantity getter receives null when the duration has no table of this storm
                // class, so it must tolerate a null argument.
                var quantities = quantityGetter(tableList?.Det_RoutingTable);
                // A missing storm table contributes NaN. The later code takes the largest value,
                // and how NaN ranks in that ordering decides the result.
                return quantities == null ? Double.NaN : quantities.Max();
            });

            return maxQuantity;
        }

        public static double MaxWaterLevelFunc(this DetPond_RountingTableAriTableList routingTableList
            , Func<DetPond_RountingTableAriTable, DetPond_RountingTableList> tableGetter)
        {
            // The null-conditional access turns a missing table into a null list, which
            // MaxQuantityFunc maps to NaN.
            var maxWaterLevel = routingTableList.MaxQuantityFunc(
                tableGetter,
                qGetter => qGetter?.WaterLevel);

            return maxWaterLevel;
        }

        public static double PeakOutflowFunc(this DetPond_RountingTableAriTableList routingTableList
            , Func<DetPond_RountingTableAriTable, DetPond_RountingTableList> tableGetter)
        {
            // Same scan as MaxWaterLevelFunc, but over Outflow, so the result is the highest
            // outflow over all durations.
            var maxWaterLevel = routingTableList.MaxQuantityFunc(
                tableGetter,
                qGetter => qGetter?.Outflow);

            return maxWaterLevel;
        }
    }

    public class DetPond_RountingTableAriTableList : IMESSerialize, IMESCopy<DetPond_RountingTableAriTableList>
    {
        /// <summary>
        /// Keyed by storm duration. The exact double value must be reused for lookups.
        /// </summary>
        public Dictionary<Double, DetPond_RountingTableAriTable> RoutingTableList { get; }

        public DetPond_RountingTableAriTableList()
        {
            // The property has no setter, so this dictionary instance is kept for the object's
            // lifetime; only its contents change.
            this.RoutingTableList = new Dictionary<Double, DetPond_RountingTableAriTable>();
        }

        private DetPond_RoutingTable GetRoutingTable(double criticalTime, Func<double, DetPond_RountingTableList> tableList)
        {
            // NaN means no durations are stored, so there is no critical table.
            if (Double.IsNaN(criticalTime))
            {
                return null;
            }
            // A null storm table at the critical duration also yields null.
            return tableList(criticalTime)?.Det_RoutingTable;
        }

        public DetPond_RoutingTable RoutingTableMinor
        {
            get
            {
                // Each read recomputes the critical time by scanning every duration before the
                // lookup.
                return GetRoutingTable(this.criticalTimeMinor, tt =>
                {
                    // The indexer is safe here because the critical time was taken from the
                    // dictionary's own keys.
                    return this.RoutingTableList[tt].Minor;
                });
            }
        }
        public DetPond_RoutingTable RoutingTableMajor
        {
            get
            {
                return GetRoutingTable(this.criticalTimeMajor, tt =>
                {
                    return this.RoutingTableList[tt].Major;
                });
            }
        }
        public DetPond_RoutingTable RoutingTableSecondary
        {
            get
            {
                return GetRoutingTable(this.criticalTimeSecondary, tt =>
                {
                    return this.RoutingTableList[tt].Secondary;
                });
            }
        }

        public void addDetPond_RountingTableAriTableList(DetPond_RountingTableAriTable table)
        {
            // Adding a duration that already exists replaces the table instead of throwing.
            if (this.RoutingTableList.ContainsKey(table.CurrStormDuration))
            {
                this.RoutingTableList.Remove(table.CurrStormDuration);
            }
            // Keying by the table's own CurrStormDuration keeps the key and the stored duration
            // equal; since that property has a private setter, the pair stays in step.
            this.RoutingTableList.Add(table.CurrStormDuration, table);
        }

        /// <summary>
        /// Returns the key whose storm table has the highest peak water level. Example: durations
        /// 30 and 60 with Minor peaks 10.2 and 10.5 give 60. A null storm table yields a null
        /// Double? for that entry rather than a level.
        /// </summary>
        private double CriticalTimeFunc(Func<DetPond_RountingTableAriTable, DetPond_RountingTableList> tableGetter)
        {
            if (this.RoutingTableList.Count == 0)
            {
                return Double.NaN;
            }

            //选择最高水位对应的历时
            var maxWaterLevelKeyVal = this.RoutingTableList.MaxBy(keyVal =>
            {
                var tableList = tableGetter(keyVal.Value);
                if(tableList==null)
                {
                    return default(Double?);
                }
                // Max throws if a present table has an empty WaterLevel list.
                return tableList.Det_RoutingTable.WaterLevel.Max();
            });
            // The returned duration is an existing dictionary key, which lets the RoutingTable
            // properties index without a check.
            return maxWaterLevelKeyVal.Key;
        }

        public Double criticalTimeMinor
        {
            get
            {
                return this.CriticalTimeFunc(detTable =>
                {
                    return detTable.Minor;
                });
            }
        }

        public Double criticalTimeMajor
        {
            get
            {
                return this.CriticalTimeFunc(detTable =>
                {
                    return detTable.Major;
                });
            }
        }

        public Double criticalTimeSecondary
        {
            get
            {
                return this.CriticalTimeFunc(detTable =>
                {
                    return detTable.Secondary;
                });
            }
        }
        /// <summary>
        /// Unlike the RoutingTable properties, this returns the whole routing list for a
        /// caller-chosen duration, not the critical one.
        /// </summary>
        public DetPond_RountingTableList GetRoutingTable(StormDesignType stormDsType, double currStormDuration)
        {
            switch (stormDsType)
            {
                case StormDesignType.Minor:
                    // Throws KeyNotFoundException for a duration that was never added.
                    return this.RoutingTableList[currStormDuration].Minor;
                case StormDesignType.Major:
                    return this.RoutingTableList[currStormDuration].Major;
                case StormDesignType.Secondary:
                    return this.RoutingTableList[currStormDuration].Secondary;
            }
            // Reached only for StormDesignType values outside the three handled cases.
            throw new ArgumentOutOfRangeException(nameof(stormDsType));
        }


        /// <summary>
        /// Only the format number is written; the routing tables are not persisted, so a load
        /// yields an empty list.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            Int32 serializeType = 1;
            // Together with deserialize1 this keeps the stream position consistent: exactly one
            // Int32 is written and read.
            writer.Write(serializeType);
        }

        public void Deserialize(BinaryReader reader)
        {
            var serializeType = reader.ReadInt32();
            switch (serializeType)
            {
                case 1:
                    this.deserialize1(reader);
                    break;
            }
        }
        /// <summary>
        /// Format 1 carries no payload after the number, so nothing more is read and the dictionary
        /// keeps whatever it already held.
        /// </summary>
        private void deserialize1(BinaryReader reader)
        {

        }

        public void CopyTo(DetPond_RountingTableAriTableList target)
        {
            // Field handling is left to Copy.CopyObject; RoutingTableList has no setter, so how
            // the dictionary transfers depends on that helper.
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetPond_RountingTableAriTableList source)
        {
            Copy.CopyObject(source, this);
        }

    }
}
