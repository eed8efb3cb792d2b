/*
 * Collects the per-duration results in a dictionary keyed by storm duration and picks out the
 * critical duration for each storm type: the one whose routed water level peaks highest. The
 * routing-table properties first find that duration and then return its stored table. They repeat
 * the scan on every access and yield null when nothing has been added. Callers can also fetch a
 * specific duration's table list directly by storm type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DALSARIO.PondCAD.Engine;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    /// <summary>
    /// This is where you will find the best result; including the major storm, the minor storm and the secondary storm
    /// </summary>
    public class DetPond_RountingTableAriTableList : IMESSerialize, IMESCopy<DetPond_RountingTableAriTableList>
    {
        public Dictionary<double, DetPond_RountingTableAriTable> RoutingTableList { get; }

        public DetPond_RountingTableAriTableList()
        {
            RoutingTableList = new Dictionary<double, DetPond_RountingTableAriTable>();
        }

        /// <summary>
        /// Returns null when the critical time is NaN, which CriticalTimeFunc gives for an empty
        /// dictionary, and also when the selected slot at that duration is null.
        /// </summary>
        private DetPond_RoutingTable GetRoutingTable(double criticalTime, Func<double, DetPond_RountingTableList> tableList)
        {
            if (Double.IsNaN(criticalTime))
                return null;
            return tableList.Invoke(criticalTime)?.Det_RoutingTable;
        }

        /// <summary>
        /// Maps the storm type to one of the three critical-table properties; any other enum value
        /// throws ArgumentException.
        /// </summary>
        public DetPond_RoutingTable GetRoutingTable(StormDesignType stormDesignType)
        {
            switch(stormDesignType)
            {
                case StormDesignType.Minor: return RoutingTableMinor;
                case StormDesignType.Major: return RoutingTableMajor;
                case StormDesignType.Secondary: 
                    return RoutingTableSecondary;
                default: throw new ArgumentException();
            }
        }

        public DetPond_RoutingTable RoutingTableMinor =>
            GetRoutingTable(criticalTimeMinor, (tt) => RoutingTableList[tt].Minor);

        public DetPond_RoutingTable RoutingTableMajor =>
            GetRoutingTable(criticalTimeMajor, (tt) => RoutingTableList[tt].Major);

        public DetPond_RoutingTable RoutingTableSecondary =>
            GetRoutingTable(criticalTimeSecondary, (tt) => RoutingTableList[tt].Secondary);


        /// <summary>
        /// Adding a table for a duration already present replaces the earlier one instead of
        /// throwing; keys compare as exact doubles, so 30 and 30.0000001 are separate durations.
        /// </summary>
        public void addDetPond_RountingTableAriTableList(DetPond_RountingTableAriTable table)
        {
            if(RoutingTableList.ContainsKey(table.CurrStormDuration))
                RoutingTableList.Remove(table.CurrStormDuration);
            RoutingTableList.Add(table.CurrStormDuration, table);
        }

        /// <summary>
        /// To Find Critical Time
        /// </summary>
        /// <param name="tableGetter"></param>
        /// <returns></returns>
        private double CriticalTimeFunc(Func<DetPond_RountingTableAriTable, DetPond_RountingTableList> tableGetter) =>
            RoutingTableList.Count == 0 
                ? double.NaN
                : RoutingTableList.MaxBy(keyVal => tableGetter.Invoke(keyVal.Value)?.Det_RoutingTable.WaterLevel.Max()).Key;

        /// <summary>
        /// The critical time is the key whose selected table has the highest peak water level.
        /// Example: durations 10, 30 and 60 whose minor tables peak at 1.2, 1.5 and 1.4 give 30,
        /// and RoutingTableMinor then returns the table stored under 30; every access rescans all
        /// entries.
        /// </summary>
        public double criticalTimeMinor => CriticalTimeFunc((detTable) => detTable.Minor);

        public double criticalTimeMajor => CriticalTimeFunc((detTable) => detTable.Major);

        public double criticalTimeSecondary => CriticalTimeFunc((detTable) => detTable.Secondary);

        /// <summary>
        /// Unlike the critical-time properties, this returns the whole table list for the given
        /// duration; a duration never added makes the dictionary indexer throw
        /// KeyNotFoundException, and other storm types throw NotImplementedException.
        /// </summary>
        public DetPond_RountingTableList GetRoutingTable(StormDesignType stormDsType, double currStormDuration)
        {
            switch (stormDsType)
            {
                case StormDesignType.Minor:
                    return RoutingTableList[currStormDuration].Minor;
                case StormDesignType.Major:
                    return RoutingTableList[currStormDuration].Major;
                case StormDesignType.Secondary:
                    return RoutingTableList[currStormDuration].Secondary;
                default: throw new NotImplementedException();
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            var version = 1;
            writer.Write(version);
        }

        /// <summary>
        /// Reads the version and dispatches on it; an unknown version is ignored without reading
        /// further.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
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
        }

        public void CopyTo(DetPond_RountingTableAriTableList target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetPond_RountingTableAriTableList source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
