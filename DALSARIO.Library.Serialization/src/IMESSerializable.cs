/*
 * Contract for objects that write themselves out and read themselves back for a given version
 * number.
 */
namespace DALSARIO.Library.Serialization
{
    public interface IMESSerializable
    {
        uint Version { get; }
        void Serialize(IMESSerializer writer);
        void Deserialize(IMESDeserializer reader, uint version);
    }
}
