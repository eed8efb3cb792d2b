namespace DALSARIO.Utilities.Interface
{
    /// <summary>
    /// Marks an object whose state can be copied to and from another object; the members are those
    /// of <see cref="IMESCopy{T}"/>.
    /// </summary>
    public interface IMESCopy
    {
    }

    /// <summary>
    /// An object that copies its state to another object of type T, or takes it from one.
    /// </summary>
    public interface IMESCopy<T>
    {
        void CopyTo(T target);

        void CopyFrom(T source);
    }
}
