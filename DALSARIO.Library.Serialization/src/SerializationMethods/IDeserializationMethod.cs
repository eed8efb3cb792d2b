/*
 * Reads one value from the deserializer and returns it boxed as an object.
 */
namespace DALSARIO.Library.Serialization.SerializationMethods
{
    public interface IDeserializationMethod
    {
        object Deserialize(IMESDeserializer reader);
    }
}
