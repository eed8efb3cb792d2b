namespace DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors
{
    /// <summary>
    /// A value that a property editor shows in its own way.
    /// </summary>
    public interface IWrapper<T>
    {
        T Value { get; }
    }
}
