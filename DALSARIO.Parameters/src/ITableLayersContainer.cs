/*
 * Declares a container of table layers reachable by position or by key, plus an ordered
 * enumeration.
 */
using System.Collections.Generic;

namespace DALSARIO.Parameters
{
    public interface ITableLayersContainer<T>
    {
        IEnumerable<TableLayer> OrderedList();
        int Count { get; }
        T this[int index] { set; get; }
        TableLayer this[T key] { get; }
    }
}
