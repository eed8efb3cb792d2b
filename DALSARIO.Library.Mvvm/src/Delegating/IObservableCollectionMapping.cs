/*
 * Mapping that exposes an ObservableCollection of VM items and can be cancelled.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace DALSARIO.Library.Mvvm.Delegating
{
    public interface IObservableCollectionMapping<VM>
    {
        ObservableCollection<VM> Collection { get; }
        void Cancel();
    }
}
