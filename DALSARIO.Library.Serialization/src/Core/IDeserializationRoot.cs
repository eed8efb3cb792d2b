/*
 * Entry point that reads an object, either as a new object or into a given prototype.
 */
namespace DALSARIO.Library.Serialization.Core
{
    public interface IDeserializationRoot
    {
        T Read<T>() where T : IMESSerializable;

        T Read<T>(T prototype) where T : IMESSerializable;
    }
}
