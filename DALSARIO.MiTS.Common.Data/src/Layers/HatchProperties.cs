/*
 * Holds a hatch pattern and its scale as change-notifying properties and stores both in a
 * versioned binary form. Whether the scale is available is kept alongside but is not stored.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;

namespace DALSARIO.MiTS.Common.Data.Layers;

public class HatchProperties : ObservableObject, IMESSerializable
{
        /// <summary>
        /// Defaults are the zero pattern value, a scale of 100, and the scale marked as available.
        /// </summary>
        public HatchProperties()
        {
                Pattern = default;
                Scale = 100;
                IsScaleAvailable = true;
        }

        /// <summary>
        /// This flag is not serialized. LayerBaseChangedMonitor recomputes it when Pattern changes,
        /// and SerializationHelper.EnsureProperties copies it from a default layer.
        /// </summary>
        public bool IsScaleAvailable
        {
                get => Get<bool>();
                set => Set(value);
        }

        public SolidEnum.HatchPattern Pattern
        {
                get => Get<SolidEnum.HatchPattern>();
                set => Set(value);
        }

        public double Scale
        {
                get => Get<double>();
                set => Set(value);
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Pattern is written before Scale, matching the read order in Deserialize.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
                writer.Write(Pattern);
                writer.Write(Scale);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
                Pattern = reader.ReadEnum<SolidEnum.HatchPattern>();
                Scale = reader.ReadDouble();
        }
}
