/*
 * Data that can emit itself to a writer of type TW.
 */
namespace DALSARIO.Library.Serialization.Core
{
    public interface ISerializedData<TW>
    {
        void Serialize(TW writer);
    }
}
