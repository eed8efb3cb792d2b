/*
 * A serializable start index and length along one edge, as returned by the ElementsContainer edge
 * range queries; Index is written before Length and read in that order.
 */
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Volume
{
    public class AreaElementIndex : IMESSerializable
    {
        public decimal Index { get; private set; }
        public decimal Length { get; private set; }

        public AreaElementIndex(decimal index, decimal length)
        {
            Index = index;
            Length = length;
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Index);
            writer.Write(Length);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Index = reader.ReadDecimal();
            Length = reader.ReadDecimal();
        }
    }
}
