/*
 * Describes one recommended PE entry as a type label, a description and a per-unit value, and
 * stores it as two strings followed by a double.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.SewNet.Data.PE
{
    public class RecommendedPE : ObservableObject, IMESSerializable
    {
        public string Type
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Description
        {
            get => Get<string>();
            set => Set(value);
        }

        public double PEPerUnit
        {
            get => Get<double>();
            set => Set(value);
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Type);
            writer.Write(Description);
            writer.Write(PEPerUnit);
        }

        /// <summary>
        /// Version is ignored here; the three reads must match the order used in Serialize, and
        /// swapping the two string reads would load without error but exchange Type and
        /// Description.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Type = reader.ReadString();
            Description = reader.ReadString();
            PEPerUnit = reader.ReadDouble();
        }
    }
}
