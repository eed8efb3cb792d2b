/*
 * Bundles the key plan, long section, display and layer settings for detailing into one
 * serializable object. Each part is created in the constructor and then serialized in a fixed
 * order. Streams from versions 3 and below follow an older layout, which is handled by a separate
 * method.
 */
namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    using Library.Serialization;
    using MiTS.Common.Data.Layers;
    using MiTS.Common.Data.Parameters;
    using DALSARIO.LoopWin.Data.Parameters.Detailing;
    using DALSARIO.Networks.Data;

    public class DetailingParams : IMESSerializable
    {
        public DetailingLayers       KeyplanLayers { get; }
        public KeyPlanParams           KeyPlan           { get; }
        public LongSectionParams     LongSection       { get; }
        public DisplaySettings      Display           { get; }
        public DetailingParams()
        {
            this.KeyplanLayers = new DetailingLayers();
            this.KeyPlan       = new KeyPlanParams();
            this.LongSection   = new LongSectionParams();
            this.Display       = new DisplaySettings();
        }

        uint IMESSerializable.Version => 4;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.KeyplanLayers);
            writer.Write(this.KeyPlan);
            writer.Write(this.LongSection);
            writer.Write(this.Display);
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Versions 1 to 3 all go through DeserializeVerLessThan3, including version 3.
            if (version <= 3)
            {
                this.DeserializeVerLessThan3(reader, version);
                return;
            }
            reader.ReadObject(this.KeyplanLayers);
            reader.ReadObject(this.KeyPlan);
            reader.ReadObject(this.LongSection);
            reader.ReadObject(this.Display);
        }

        private void DeserializeVerLessThan3(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(this.KeyplanLayers);

            // Old streams carried a node table in this slot. It is read into a throwaway
            // DetailingTable only to advance the reader, so KeyPlan keeps its constructor defaults
            // for all three old versions.
            var table = new DetailingTable();
            reader.ReadObject(table);
            if (version == 1)
                return;
            reader.ReadObject(this.LongSection);
            if (version == 2)
                return;
            reader.ReadObject(this.Display);

            // KeyPlanSummaryTable was not provide at this version therefore we cannot really do a conversion.
        }
    }
}
