/*
 * Mapping that exposes its items as a read-only observable collection.
 */
using System.Collections.ObjectModel;

namespace DALSARIO.Library.Mvvm.Delegating
{
    public interface IReadOnlyObservableCollectionMapping<VM>
    {
        ReadOnlyObservableCollection<VM> Collection { get; }
    }
}
