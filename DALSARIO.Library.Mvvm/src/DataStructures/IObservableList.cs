using System.Collections.Generic;
using System.Collections.Specialized;

namespace DALSARIO.Library.Mvvm.DataStructures
{
    /// <summary>
    /// A list that reports its changes through CollectionChanged.
    /// </summary>
    public interface IObservableList<T> : IList<T>, INotifyCollectionChanged
    {
    }
}
