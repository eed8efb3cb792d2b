/*
 * Groups the long-section, key-plan, sump and display parameters, created once in the constructor,
 * and streams them in that order. Older streams lack the later parts. Version 1 has no separate
 * sump, so its values are copied from the legacy sump read inside LongSection, and Display is read
 * only from version 3 on.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Parameters.Detailing;
using DALSARIO.Parameters;

namespace DALSARIO.DraNet.Data.Parameters.Detailing
{
    public class OutputParams : IMESSerializable
    {
        public OutputParams()
        {
            LongSection = new LongSectionParams();
            KeyPlan = new KeyPlanParams();
            Sump = new SumpParams();
            Display = new DisplaySettings();
        }
        public KeyPlanParams KeyPlan { get; }
        
        public LongSectionParams LongSection { get; }
        
        public SumpParams Sump { get; }
        
        public DisplaySettings Display { get; }
        #region IMESSerializable Interface Implementation

        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(LongSection);
            writer.Write(KeyPlan);
            writer.Write(Sump);
            writer.Write(Display);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(LongSection);
            reader.ReadObject(KeyPlan);
            // LongSection must be read first, because for version 1 the sump values come from
            // LongSection.Sump, which LongSection's own deserializer fills.
            if (version > 1) reader.ReadObject(Sump);
            else Sump.CopyFrom(LongSection.Sump);
            if(version > 2) reader.ReadObject(Display);
        }
        #endregion
    }
}
