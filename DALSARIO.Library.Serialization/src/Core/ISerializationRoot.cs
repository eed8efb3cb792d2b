/*
 * Entry point that writes one serializable object to its output.
 */
namespace DALSARIO.Library.Serialization.Core
{
    public interface ISerializationRoot
    {
        void Serialize(IMESSerializable obj);
    }
}
