/*
 * Holds the key plan settings: the node table, the summary table and its sort option. They are
 * serialized in that order, and the reader fills the existing instances.
 */
namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    using System;

    using Library.Serialization;
    using MiTS.Common.Data.Parameters;

    using DALSARIO.LoopWin.Data.Parameters.Detailing;
    using Utilities.Utils;

    public class KeyPlanParams : IMESSerializable
    {
        public DetailingTable                            NodeTable                 { get; }

        public KeyPlanSummaryTable KeyPlanSummaryTable { get; }

        public SortableTableOption<KeyPlanSummaryTableEnum> KeyPlanSummaryTableOption { get; }

        public KeyPlanParams()
        {
            this.NodeTable                 = new DetailingTable();
            this.KeyPlanSummaryTable              = new KeyPlanSummaryTable();
            this.KeyPlanSummaryTableOption = new SortableTableOption<KeyPlanSummaryTableEnum>();
        }

        public uint Version => 2;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.NodeTable);
            writer.Write(this.KeyPlanSummaryTableOption);
            writer.Write(this.KeyPlanSummaryTable);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(this.NodeTable);
            reader.ReadObject(this.KeyPlanSummaryTableOption);
            // Version 1 streams end before the summary table, which keeps its defaults. The option
            // is read before the table, matching the order in Serialize.
            if (version <= 1)
                return;
            reader.ReadObject(this.KeyPlanSummaryTable);
        }
    }
}
