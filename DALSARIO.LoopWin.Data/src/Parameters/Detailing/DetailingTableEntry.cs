/*
 * Defines a node table row that adds a key plan visibility flag to the shared flow flags. The
 * current layout stores only that flag, while the older layouts are decoded field by field.
 */
namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    using Library.Serialization;
    using MiTS.Common.Data.Parameters;

    public class DetailingTableEntry : SchematicPlanTableEntry<DetailingTable.Keys>,
                                       IMESSerializable
    {
        #region Properties

        public bool KeyPlan
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        #endregion

        #region IMESSerializable
        uint IMESSerializable.Version => 4;

        /// <summary>
        /// Because the class re-implements IMESSerializable, calls through the interface reach
        /// these members rather than the base class's, so version 4 writes only KeyPlan.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.KeyPlan);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version <= 3)
            {
                this.DeserializeVerLessThan3(reader, version);
                return;
            }
            this.KeyPlan = reader.ReadBoolean();
        }

        private void DeserializeVerLessThan3(IMESDeserializer reader, uint version)
        {
            // Version 1 reads Content, Symbol, KeyPlan, FireFlow and PeakFlow. Version 2 drops
            // Content and Symbol, and version 3 adds AverageFlow. Where AverageFlow is absent from
            // the stream, it is left untouched here.
            if (version == 1)
            {
                this.Content = reader.ReadEnum<DetailingTable.Keys>();
                this.Symbol  = reader.ReadString();
                this.KeyPlan    = reader.ReadBoolean();
                this.FireFlow   = reader.ReadBoolean();
                this.PeakFlow   = reader.ReadBoolean();
            }
            else
            {
                this.KeyPlan    = reader.ReadBoolean();
                this.FireFlow   = reader.ReadBoolean();
                this.PeakFlow   = reader.ReadBoolean();
                if (version == 2) return;
                this.AverageFlow = reader.ReadBoolean();
            }
        }
        #endregion
    }
}
