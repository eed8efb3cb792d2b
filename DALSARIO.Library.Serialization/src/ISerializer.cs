/*
 * High-level serializer API: the base form works with file paths, and the generic form adds
 * writing to a given writer and reading from a given reader.
 */
namespace DALSARIO.Library.Serialization
{
    public interface ISerializer
    {
        void Write(IMESSerializable obj, string file);

        T Read<T>(string file) where T : IMESSerializable;
    }

    public interface ISerializer<TW, TR> : ISerializer
    {
        void Serialize(IMESSerializable obj, TW writer);

        T Deserialize<T>(TR reader) where T : IMESSerializable;

        T Deserialize<T>(TR reader, T prototype) where T : IMESSerializable;
    }
}
