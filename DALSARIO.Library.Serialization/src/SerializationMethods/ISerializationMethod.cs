namespace DALSARIO.Library.Serialization.SerializationMethods
{
    /// <summary>
    /// Writes one value of a type that has no serialize methods of its own.
    /// </summary>
    public interface ISerializationMethod
    {
        void Serialize(IMESSerializer writer, object obj);
    }
}
