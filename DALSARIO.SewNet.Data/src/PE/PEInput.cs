/*
 * Holds a chosen RecommendedPE entry and a unit count, and writes and reads both through the IMES
 * serializer in one fixed order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.SewNet.Data.PE
{
    public class PEInput : ObservableObject, IMESSerializable
    {
        public RecommendedPE Type
        {
            get => Get<RecommendedPE>();
            set => Set(value);
        }

        public double NrOfUnits
        {
            get => Get<double>();
            set => Set(value);
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Type is written as a nested object and read back with ReadObject, so both methods must
        /// keep Type ahead of NrOfUnits for a stream to load.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Type);
            writer.Write(NrOfUnits);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Type = reader.ReadObject<RecommendedPE>();
            NrOfUnits = reader.ReadDouble();
        }
    }
}
