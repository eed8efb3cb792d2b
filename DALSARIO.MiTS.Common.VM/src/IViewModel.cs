using DALSARIO.MiTS.Common.VM.SpreadInput;

namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    /// interfaces a model
    /// </summary>
    public interface IViewModel<T> : ISpreadInputItemVM
    {
        /// <summary>
        /// Because this is also an ISpreadInputItemVM, every model wrapper must meet that contract
        /// too.
        /// </summary>
        T Model { get; }
    }
}
