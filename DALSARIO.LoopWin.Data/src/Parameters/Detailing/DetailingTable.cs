/*
 * Defines the node data table for key plans: which quantities can be shown and, for each one,
 * which flow cases and views display it. The base table is seeded with a default row set built
 * from the Keys descriptions. Loading reads the stored entries only for old streams. It then
 * repairs entry data so that files saved by earlier versions display as they did before.
 */
namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    using System.Collections.Generic;

    using Library.Serialization;
    using MiTS.Common.Data.Parameters;
    using DALSARIO.LoopWin.Data.Parameters.Detailing;
    using System.Linq;
    using Utilities.Utils;
    using System.ComponentModel;

    public class DetailingTable : TableParamsBase<DetailingTable.Keys, DetailingTableEntry>, 
                                  IMESSerializable
    {
        #region Enums
        /// <summary>
        /// Each Description text becomes an entry's Symbol through EnumUtils.Description.
        /// </summary>
        public enum Keys
        {
            [Description("Ground Level")]
            GL,
            [Description("Invert Level")]
            IL,
            [Description("Residual Pressure")]
            RP,
            [Description("Water Demand")]
            WD,
            [Description("Highest Supply Level")]
            HSL,
            [Description("Hydraulic Grade Line")]
            HGL,
            [Description("Position")]
            Position
        }
        #endregion

        /// <summary>
        /// The iterator builds fresh entries on every access, so separate callers never share
        /// instances. Six keys have rows; Position has no default row.
        /// </summary>
        private static IEnumerable<DetailingTableEntry> Defaults
        {
            get
            {
                yield return new DetailingTableEntry { Content = Keys.HSL, Symbol = EnumUtils.Description(Keys.HSL), KeyPlan = true, FireFlow = false,PeakFlow = true, AverageFlow = true };
                yield return new DetailingTableEntry { Content = Keys.GL, Symbol = EnumUtils.Description(Keys.GL), KeyPlan = false, FireFlow = true, PeakFlow = false, AverageFlow = false };
                yield return new DetailingTableEntry { Content = Keys.HGL, Symbol = EnumUtils.Description(Keys.HGL), KeyPlan = false, FireFlow = false, PeakFlow = false, AverageFlow = false };
                yield return new DetailingTableEntry { Content = Keys.WD, Symbol = EnumUtils.Description(Keys.WD), KeyPlan = true, FireFlow = true, PeakFlow = true, AverageFlow = true };
                yield return new DetailingTableEntry { Content = Keys.RP, Symbol = EnumUtils.Description(Keys.RP), KeyPlan = false, FireFlow = true, PeakFlow = true, AverageFlow = true };
                yield return new DetailingTableEntry { Content = Keys.IL, Symbol = EnumUtils.Description(Keys.IL), KeyPlan = true, FireFlow = false, PeakFlow = false, AverageFlow = false };
            }
        }

        public DetailingTable() : base(Defaults){}

        #region IMESSerializable
        uint IMESSerializable.Version => 4;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {

        }

        /// <summary>
        /// Version 1 entries get their Symbol rebuilt from Content's description. For versions up
        /// to 3, AverageFlow is overwritten with the default for the same Content: a stored HSL
        /// entry becomes true and a GL entry becomes false. Entries with no default row, such as
        /// Position, keep their value. SingleOrDefault cannot throw here because each Content
        /// appears at most once in Defaults.
        /// </summary>
        private void DataCorrection(uint version)
        {
            if (version == 1)
            { foreach (var i in Entries) i.Symbol = EnumUtils.Description(i.Content); }
            if (version <= 3)
            {
                // Sets defaults for version less than 4....
                foreach (var entry in Entries)
                {
                    var defaultT = Defaults.SingleOrDefault(ee => ee.Content == entry.Content);
                    // Set previous values so the display behaviour does not change.
                    if (defaultT != null)
                    {
                        entry.AverageFlow = defaultT.AverageFlow;
                    }
                }
            }
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // IsDeserializing stays true for the whole read. The finally block runs DataCorrection
            // and clears the flag even if reading throws. Only streams of version 2 or earlier
            // hold entries here; later versions read nothing in this method.
            IsDeserializing = true;
            try
            {
                if (version <= 2)
                    this.EntriesDeserializable(reader);
            }
            finally
            {
                DataCorrection(version);
                IsDeserializing = false;
            }
        }
        #endregion
    }
}
