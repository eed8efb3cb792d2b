/*
 * Gathers the detailing output settings and writes them as one versioned block: layers, node
 * table, long section, QS, display, and the key-plan summary table with its options. Each later
 * version appends one or more members to the end of the stream. Deserialize returns early for
 * older data, so members missing from the stream keep their constructor defaults. A finally block
 * then repairs node-table symbols in data older than version 4.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;
using DALSARIO.Library.Serialization;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.SewNet.Data.Parameters.Detailing
{
    public class DetailingParams: IMESSerializable
    {
        public DetailingParams()
        {
            Layers = new DetailingLayers();
            NodeTable = new DetailingTable();
            LongSection = new LongSectionParams();
            KeyPlanSummaryTableOption = new SortableTableOption<KeyPlanSummaryTableEnum>();
            KeyPlanSummaryTable = new KeyPlanSummaryTable();
        }

        public KeyPlanSummaryTable KeyPlanSummaryTable { get; }

        public SortableTableOption<KeyPlanSummaryTableEnum> KeyPlanSummaryTableOption { get; }

        public DetailingLayers Layers { get; }

        public DetailingTable NodeTable { get; }

        public LongSectionParams LongSection { get; }

        public QSParams QS { get; } = new QSParams();

        public DisplaySettings Display { get; } = new DisplaySettings();

        #region IMESSerializable Members

        /// <summary>
        /// Raising this number requires a matching early return in Deserialize for the previous
        /// version's stream length.
        /// </summary>
        uint IMESSerializable.Version { get { return 6; } }

        /// <summary>
        /// Same order as Deserialize; changing one without the other misaligns every member that
        /// follows.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Layers);
            writer.Write(NodeTable);
            writer.Write(LongSection);
            writer.Write(QS);
            writer.Write(Display);
            writer.Write(KeyPlanSummaryTableOption);
            writer.Write(KeyPlanSummaryTable);
        }

        /// <summary>
        /// For data older than version 4, every node-table entry's Symbol is overwritten with the
        /// result of Description() on its Content key. Newer data keeps its stored symbols.
        /// </summary>
        private void TableKeyValueCorrection(uint version)
        {
            if (version < 4)
            {
                foreach (TableEntry<DetailingTable.Keys> entry in NodeTable.Entries)
                {
                    entry.Symbol = entry.Content.Description();
                }
            }   
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The try/finally lets the symbol correction run after any of the early returns below.
            try
            {
                reader.ReadObject(Layers);
                reader.ReadObject(NodeTable);
                reader.ReadObject(LongSection);
                reader.ReadObject(QS);
                // Version 1 ends after QS, so Display and the summary-table members keep their
                // defaults.
                if (version == 1)
                    return;
                reader.ReadObject(Display);
                // Versions 2 to 4 end after Display.
                if (version <= 4)
                    return;
                reader.ReadObject(KeyPlanSummaryTableOption);
                // Version 5 has the table options but not KeyPlanSummaryTable itself.
                if (version <= 5)
                    return;
                reader.ReadObject(KeyPlanSummaryTable);
            }

            finally
            {
                // Runs on every exit path, including a read that throws; in that case the
                // exception still propagates after the correction.
                TableKeyValueCorrection(version);   
            }
        }

        #endregion
    }
}
