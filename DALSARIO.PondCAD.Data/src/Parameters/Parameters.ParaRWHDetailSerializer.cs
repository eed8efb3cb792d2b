/*
 * Serializes the list of rainfall detail records: a list-level version word, then an item count,
 * then each RainfallDetailItems entry with its own version word and seven fields. The public
 * Serialize and Deserialize on ParaRWHDetailList call the private list overloads, which in turn
 * call the per-item overloads. Versions therefore sit at two levels, and each must be consumed
 * where it was written.
 */
using System;
using System.Collections.Generic;

using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaRWHDetailListSerializer
    {
        private const uint CurrentVersion = 1;

        public static void Serialize(this ParaRWHDetailList prj, IMESSerializer writer)
        {
            writer.Write(CurrentVersion);

            // Resolves to the private IList overload below, which writes the count before the
            // items.
            Serialize(prj.Details, writer);
        }

        public static void Deserialize(this ParaRWHDetailList prj, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();

            Deserialize(prj.Details, reader);
        }

        #region Private Methods

        private static void Serialize(IList<RainfallDetailItems> items, IMESSerializer writer)
        {
            // item count
            writer.Write(items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                Serialize(items[i], writer);
            }
        }

        /// <summary>
        /// Clears the target list first, so the stream replaces any existing entries rather than
        /// appending; a stored count of 0 leaves the list empty.
        /// </summary>
        private static void Deserialize(IList<RainfallDetailItems> items, IMESDeserializer reader)
        {
            // RainfallDetailItems
            items.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each record gets its own new instance, which is filled from the stream and then
                // added.
                var rainFall = new RainfallDetailItems();
                Deserialize(rainFall, reader);

                items.Add(rainFall);
            }
        }

        private static void Deserialize(this RainfallDetailItems wui, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();

            //RainfallDetailItems
            wui.Name = reader.ReadString();
            wui.RainfallStation = reader.ReadString();
            wui.PeriodOfRecord = reader.ReadString();
            wui.MeanAnnualRainfall = reader.ReadDouble();
            wui.NumberOfAnnualRainDay = reader.ReadInt32();
            wui.YearsOfRecord = reader.ReadInt32();
            wui.AverageAnnualRainfallYield = reader.ReadDouble();
        }

        private static void Serialize(this RainfallDetailItems item, IMESSerializer writer)
        {
            // Per-item version 1; the reader consumes it before the seven fields.
            var ver = 1u;//version
            writer.Write(ver);

            writer.Write(item.Name);
            writer.Write(item.RainfallStation);
            writer.Write(item.PeriodOfRecord);
            writer.Write(item.MeanAnnualRainfall);
            writer.Write(item.NumberOfAnnualRainDay);
            writer.Write(item.YearsOfRecord);
            writer.Write(item.AverageAnnualRainfallYield);
        }

        #endregion
    }
}
