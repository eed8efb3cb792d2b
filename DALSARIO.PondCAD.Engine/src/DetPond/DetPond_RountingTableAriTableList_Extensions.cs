/*
 * Pulls peak values out of routed results. One pair of helpers works on a single routing table.
 * The other scans every storm duration held in a DetPond_RountingTableAriTableList and returns the
 * highest peak of a chosen quantity, with wrappers for water level and outflow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public static class DetPondTableHelper
    {
        /// <summary>
        /// Enumerable.Max throws InvalidOperationException when the selected series is empty.
        /// </summary>
        public static double GetMaxQuantity(this DetPond_RoutingTable table, Func<DetPond_RoutingTable, List<double>> selector)
        {
            return selector.Invoke(table).Max(); ;
        }

        /// <summary>
        /// The peak's position in the selected series is used to index Time, so the series must
        /// line up with Time and be no longer than it.
        /// </summary>
        public static double GetMaxQuantityTime(this DetPond_RoutingTable table, Func<DetPond_RoutingTable, List<double>> selector)
        {
            var maxIndex = selector.Invoke(table).IndexOfMaxBy(element => element);
            return table.Time[maxIndex];
        }
    }
    public static class DetPondTableListHelper
    {
        /// <summary>
        /// Each duration contributes the peak of its selected table, or NaN when the table or its
        /// routing table is absent. Enumerable.Max on doubles ranks NaN below every number, so
        /// absent tables decide the result only when all are absent. Example: outflow peaks of 0.8
        /// at duration 10 and 1.1 at duration 30 give 1.1.
        /// </summary>
        public static double MaxQuantityFunc(this DetPond_RountingTableAriTableList routingTableList,
            Func<DetPond_RountingTableAriTable, DetPond_RountingTableList> tableGetter,
            Func<DetPond_RoutingTable, List<double>> quantityGetter)
        {
            var tables = routingTableList.RoutingTableList;
            if (tables.Count == 0)
                return double.NaN;

            return tables.Max(dt => quantityGetter.Invoke(tableGetter.Invoke(dt.Value)?.Det_RoutingTable)?.Max() ?? double.NaN);
        }

        public static double MaxWaterLevelFunc(this DetPond_RountingTableAriTableList routingTableList,
            Func<DetPond_RountingTableAriTable, DetPond_RountingTableList> tableGetter) =>
                routingTableList.MaxQuantityFunc(tableGetter, qGetter => qGetter?.WaterLevel);

        public static double PeakOutflowFunc(this DetPond_RountingTableAriTableList routingTableList,
            Func<DetPond_RountingTableAriTable, DetPond_RountingTableList> tableGetter) =>
                routingTableList.MaxQuantityFunc(tableGetter, qGetter => qGetter?.Outflow);

    }
}
