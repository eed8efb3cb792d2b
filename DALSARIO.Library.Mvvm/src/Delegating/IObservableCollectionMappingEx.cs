/*
 * Mapping that exposes its items as an ObservableCollectionEx.
 */
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.Library.Mvvm.Delegating
{
    public interface IObservableCollectionMappingEx<VM>
    {
        ObservableCollectionEx<VM> Collection { get; }
    }
}
