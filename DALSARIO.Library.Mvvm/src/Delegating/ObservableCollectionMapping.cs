using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.Library.Mvvm.Delegating
{
    public static partial class ObservableCollectionMapping
    {
        /// <summary>
        /// A read-only collection holding constructor(item) for each item of source, in the same
        /// order, kept in step as source changes.
        /// </summary>
        public static IReadOnlyObservableCollectionMapping<VM> Create<T, VM>(IObservableList<T> source, Func<T, VM> constructor)
        {
            return new ReadOnlyMapping<T, VM>(source, constructor);
        }

        private class ReadOnlyMapping<T, VM> : IReadOnlyObservableCollectionMapping<VM>
        {
            private readonly IObservableList<T> _source;
            private readonly Func<T, VM> _constructor;
            /// <summary>
            /// This is the writable list behind Collection. Only changes of source alter it.
            /// </summary>
            private readonly ObservableCollection<VM> _items;

            public ReadOnlyMapping(IObservableList<T> source, Func<T, VM> constructor)
            {
                _source = source;
                _constructor = constructor;
                _items = new ObservableCollection<VM>(source.Select(constructor));
                // Consumers get a read-only wrapper and cannot edit the mapped items.
                Collection = new ReadOnlyObservableCollection<VM>(_items);
                source.CollectionChanged += OnSourceChanged;
            }

            public ReadOnlyObservableCollection<VM> Collection { get; }

            private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        Insert(e.NewStartingIndex, e.NewItems);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Each RemoveAt shifts the later items down, so the same index is removed
                        // count times.
                        RemoveAt(e.OldStartingIndex, e.OldItems.Count);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        // A replace is applied as a removal followed by an insertion. Collection
                        // raises two changes, not one Replace.
                        RemoveAt(e.OldStartingIndex, e.OldItems.Count);
                        Insert(e.NewStartingIndex, e.NewItems);
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // Each item keeps its offset. Moving two items from 1 to 4 moves index 1
                        // to 4, then index 2 to 5.
                        for (int i = 0; i < e.OldItems.Count; i++)
                            _items.Move(e.OldStartingIndex + i, e.NewStartingIndex + i);
                        break;
                    default:
                        // A reset carries no items, so the collection is rebuilt from source with
                        // new view models.
                        _items.Clear();
                        foreach (var item in _source)
                            _items.Add(_constructor(item));
                        break;
                }
            }

            private void Insert(int index, System.Collections.IList newItems)
            {
                // Every item is cast to T, so an item of another type throws InvalidCastException.
                // Incrementing the index keeps the new items in source order.
                foreach (T item in newItems)
                    _items.Insert(index++, _constructor(item));
            }

            private void RemoveAt(int index, int count)
            {
                for (int i = 0; i < count; i++)
                    _items.RemoveAt(index);
            }
        }
    }
}
