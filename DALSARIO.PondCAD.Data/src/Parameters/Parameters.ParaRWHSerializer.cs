/*
 * Serializes water usage parameters held as two lists, Indoor then Outdoor. Each list is written
 * as a count followed by items, and each item carries its own version word and three fields:
 * Appliance, AverageWaterUsed and Unit. The top-level version comes first, so the reader must take
 * the version, then the Indoor list, then the Outdoor list, in that order.
 */
using System;
using System.Collections.Generic;

using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ParaRWHSerializer
    {
        private const uint CurrentVersion = 1;

        public static void Serialize(this ParaRWH prj, IMESSerializer writer)
        {
            writer.Write(CurrentVersion);

            // Indoor must precede Outdoor here and in Deserialize, since the stream has no markers
            // telling the two lists apart.
            Serialize(prj.Indoor, writer);
            Serialize(prj.Outdoor, writer);
        }

        public static void Deserialize(this ParaRWH prj, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();

            Deserialize(prj.Indoor, reader);
            Deserialize(prj.Outdoor, reader);
        }

        #region Private Methods

        private static void Serialize(this WaterUsageItem item, IMESSerializer writer)
        {
            var ver = 1u;//version
            writer.Write(ver);

            writer.Write(item.Appliance);
            writer.Write(item.AverageWaterUsed);
            writer.Write(item.Unit);
        }

        private static void Serialize(IList<WaterUsageItem> itemLIst, IMESSerializer writer)
        {
            // item count
            writer.Write(itemLIst.Count);
            for (int i = 0; i < itemLIst.Count; i++)
            {
                Serialize(itemLIst[i], writer);
            }
        }

        private static void Deserializ(this WaterUsageItem item, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();

            // WaterUsageItem
            item.Appliance = reader.ReadString();
            item.AverageWaterUsed = reader.ReadDouble();
            item.Unit = reader.ReadString();
        }

        /// <summary>
        /// Clears the list before reading, so the loaded items replace rather than extend the
        /// current ones; for a count of 2 the loop reads two version words and six fields.
        /// </summary>
        private static void Deserialize(IList<WaterUsageItem> items, IMESDeserializer reader)
        {
            // WaterUsageItem
            items.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                WaterUsageItem item = new WaterUsageItem();
                Deserializ(item, reader);

                items.Add(item);
            }
        }

        #endregion
    }
}
