/*
 * Provides the base for table rows keyed by an enum, adding three flags that choose which flow
 * cases show the row. The flags are stored in a fixed order.
 */
namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    using System;
    using Library.Serialization;
    using MiTS.Common.Data.Parameters;

    public abstract class SchematicPlanTableEntry<T> : TableEntryBase<T>, IMESSerializable where T : Enum
    {
        public bool FireFlow
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool PeakFlow
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool AverageFlow
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.FireFlow);
            writer.Write(this.PeakFlow);
            writer.Write(this.AverageFlow);
        }

        /// <summary>
        /// Reads the three flags in the order Serialize writes them; the version is ignored.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            this.FireFlow = reader.ReadBoolean();
            this.PeakFlow = reader.ReadBoolean();
            this.AverageFlow = reader.ReadBoolean();
        }
    }
}
