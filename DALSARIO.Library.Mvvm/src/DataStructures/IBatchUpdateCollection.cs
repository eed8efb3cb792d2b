/*
 * Collection that adds, inserts and removes items in batches, by item, by position or by index
 * range; removing by item returns ItemPosition values.
 */
using System.Collections.Generic;

namespace DALSARIO.Library.Mvvm.DataStructures
{
    public interface IBatchUpdateCollection<T> : IEnumerable<T>
    {
        void AddRange(IEnumerable<T> items);
        void InsertRange(IEnumerable<ItemPosition<T>> items);
        IEnumerable<ItemPosition<T>> RemoveRange(IEnumerable<T> items);
        void RemoveRange(int start, int count);
    }
}
