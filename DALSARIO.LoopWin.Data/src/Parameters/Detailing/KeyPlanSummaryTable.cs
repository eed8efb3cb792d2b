/*
 * Defines the key plan summary table, seeding one row for every summary enum value, and persists
 * only how running pipe results are displayed.
 */
namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    using System.Collections.Generic;
    using Library.Serialization;
    using MiTS.Common.Data.Parameters;
    using Utilities.Utils;

    public class KeyPlanSummaryTable : TableParamsBase<KeyPlanSummaryTableEnum, SummaryDetailingTableEntry>,
                                         IMESSerializable
    {
        #region Properties

        /// <summary>
        /// Yields one entry per KeyPlanSummaryTableEnum value, with every flag on and the Symbol
        /// taken from the value's description. New instances are built on each access.
        /// </summary>
        private static IEnumerable<SummaryDetailingTableEntry> Defaults
        {
            get
            {
                // Value is the default settings
                foreach (KeyPlanSummaryTableEnum d in EnumUtils.GetValues<KeyPlanSummaryTableEnum>())
                    yield return new SummaryDetailingTableEntry
                                 {
                                     AverageFlow = true,
                                     Content = d,
                                     FireFlow = true,
                                     PeakFlow = true,
                                     Symbol = EnumUtils.Description(d)
                                 };
            }
        }

        public RunningPipeResultDisplay ResultDisplay
        {
            get => this.Get<RunningPipeResultDisplay>();
            set => this.Set(value);
        }

        #endregion

        #region Constructors

        public KeyPlanSummaryTable() : base(Defaults){}

        #endregion

        #region IMESSerializable

        uint IMESSerializable.Version => 2;

        /// <summary>
        /// Only ResultDisplay is persisted by this method. The entries passed to the base
        /// constructor are not written here.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.ResultDisplay);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Version 1 streams carry nothing for this class, so ResultDisplay keeps its current
            // value.
            if (version == 1)
                return;
            this.ResultDisplay = reader.ReadEnum<RunningPipeResultDisplay>();
        }

        #endregion
    }
}
