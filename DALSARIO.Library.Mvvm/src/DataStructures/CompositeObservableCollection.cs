/*
 * Presents several observable lists as one read-only flattened list, in the order the lists were
 * added, and re-raises their change events with indices shifted into the combined sequence. Each
 * added list is held in _myList for reading and in an IndexLookup that caches its item count and
 * starting offset. Adding or removing a whole list raises one event covering all of its items.
 * OnCollectionChanged updates the changed list's cached count and forwards the child's event with
 * that list's starting offset added. Offsets are rebuilt lazily: count changes only mark later
 * entries stale, and the next lookup recomputes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace DALSARIO.Library.Mvvm.DataStructures
{
    /// <summary>
    /// Item-level mutators throw NotSupportedException; contents change only through the child
    /// lists or by adding and removing whole lists.
    /// </summary>
    public class CompositeObservableCollection<T> : IObservableList<T>
    {
        /// <summary>
        /// Each call builds a new wrapper around the source, so adding the same source twice yields
        /// two separate entries.
        /// </summary>
        public void Add<L>(L collection) where L : IList<T>, INotifyCollectionChanged
        {
            Add(collection.Wrap<L,T>());
        }

        public void Add(IObservableList<T> collection)
        {
            // The list is appended to both stores before the event, so Count already includes it
            // and Count - collection.Count is the old total, which is the new list's start.
            // Example: lists of 3 and 2 items plus a new list of 4 gives Count 9 and an Add at
            // index 5.
            _myList.Add(collection);
            // OrderedDictionary rejects a duplicate key, so adding the same instance twice throws
            // ArgumentException here.
            _indexLookup.Add(collection, collection.Count);
            collection.CollectionChanged += OnCollectionChanged;

            // An empty list adds no items, so no event is raised.
            if (collection.Any())
            {
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, collection.ToArray(), Count - collection.Count));
            }
        }

        public void Remove(IObservableList<T> collection)
        {
            // The start must be read while the entry still exists in the lookup; it becomes the
            // reported index of the first removed item.
            var startingIndex = StartingIndex(collection);
            _myList.Remove(collection);
            _indexLookup.Remove(collection);

            collection.CollectionChanged -= OnCollectionChanged;

            if (collection.Any())
            {
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, collection.ToArray(), startingIndex));
            }
        }

        public void ClearCollections()
        {
            // Iterates over a copy because Remove takes entries out of _myList during the loop.
            foreach (var col in new List<IObservableList<T>>(_myList))
            {
                Remove(col);
            }
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var collection = (IObservableList<T>)sender;
            // Read before the count update below; a list's own start depends only on the lists
            // before it, so its own size change does not affect it.
            var accStartIndex = StartingIndex(collection);

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Example: lists A(3) and B(2); B adding one item at its index 2 raises an Add
                    // at 3 + 2 = 5, and B's count becomes 3, which marks B and every later list
                    // stale.
                    _indexLookup.AddCount(collection, e.NewItems.Count);
                    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, accStartIndex + e.NewStartingIndex));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    _indexLookup.RemoveCount(collection, e.OldItems.Count);
                    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.OldItems, accStartIndex + e.OldStartingIndex));
                    break;

                case NotifyCollectionChangedAction.Reset:
                    _indexLookup.Replace(collection, collection.Count);
                    // The forwarded Reset carries no items or index, and the cached count is
                    // replaced with the list's current size.
                    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action));
                    break;

                case NotifyCollectionChangedAction.Replace:
                    // The index is shifted like the others. Counts are unchanged by a replace.
                    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, e.OldItems, accStartIndex + e.NewStartingIndex));
                    break;

                case NotifyCollectionChangedAction.Move:
                    // Both indices are shifted by the same offset, as a move stays within one
                    // child list.
                    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.OldItems, accStartIndex + e.NewStartingIndex, accStartIndex + e.OldStartingIndex));
                    break;
            }
        }

        private int StartingIndex(IObservableList<T> item)
        {
            return _indexLookup.GetStartingIndex(item);
        }

        /// <summary>
        /// Keeps, in insertion order, an ID, a cached start Index and a Count for each key.
        /// _invalidFrom is the lowest ID whose Index may be stale; it starts at 0, so the first
        /// lookup computes every entry it passes.
        /// </summary>
        class IndexLookup<E> where E : class
        {
            readonly OrderedDictionary _data = new OrderedDictionary();
            int _invalidFrom;

            struct Entry
            {
                public int ID { get; }
                public int Index { get; }
                public int Count { get; }

                public Entry(int id, int index, int count)
                {
                    ID = id;
                    Index = index;
                    Count = count;
                }
            }

            Entry Get(E item)
            {
                return (Entry)_data[item];
            }

            IEnumerable<KeyValuePair<E, Entry>> GetEnumerator()
            {
                return _data.Cast<DictionaryEntry>().Select(p => new KeyValuePair<E, Entry>((E)p.Key, (Entry)p.Value));
            }

            public int GetStartingIndex(E item)
            {
                var entry = Get(item);

                // A valid entry returns its cached Index without walking the earlier entries.
                if (_invalidFrom <= entry.ID)
                {
                    bool first = true;
                    Entry prev = default(Entry);

                    // Walks the entries before the item in insertion order. The first entry starts
                    // at 0, as prev is still default. Each later entry at or past _invalidFrom gets
                    // the previous Index plus the previous Count.
                    foreach (var e in GetEnumerator().TakeWhile(e => e.Key != item).ToArray())
                    {
                        if (first || e.Value.ID >= _invalidFrom)
                        {
                            prev = new Entry(e.Value.ID, prev.Index + prev.Count, e.Value.Count);
                            _data[e.Key] = prev;
                        }
                        else
                        {
                            // A still-valid entry is kept as is and serves as the base for the
                            // next one.
                            prev = e.Value;
                        }

                        first = false;
                    }

                    // Entries up to and including this one are now valid. Example: A(3), B(2),
                    // C(4) with B grown to 3 sets _invalidFrom to B's ID 1; looking up C gives A
                    // 0, B 0 + 3 = 3 and C 3 + 3 = 6, then sets _invalidFrom to 3.
                    _invalidFrom = entry.ID + 1;
                    entry = new Entry(entry.ID, prev.Index + prev.Count, entry.Count);
                    _data[item] = entry;
                }

                return entry.Index;
            }

            public void Add(E item, int count)
            {
                int id = 0;
                if (_data.Count > 0)
                {
                    // IDs rise with insertion order: each new ID is the last entry's ID plus one,
                    // or 0 for an empty lookup.
                    id = ((Entry)_data[_data.Count - 1]).ID + 1;
                }

                // Index 0 is a placeholder until a lookup computes the real start.
                var entry = new Entry(id, 0, count);
                _data.Add(item, entry);
            }

            public void AddCount(E item, int count)
            {
                var entry = Get(item);
                _data[item] = new Entry(entry.ID, entry.Index, entry.Count + count);
                // Lowering _invalidFrom to this ID marks this entry and all later ones for
                // recomputation.
                _invalidFrom = Math.Min(entry.ID, _invalidFrom);
            }

            public void Remove(E item)
            {
                var entry = Get(item);
                _data.Remove(item);
                // Later entries lose this entry's items from their starts, so they are marked
                // stale.
                _invalidFrom = Math.Min(entry.ID, _invalidFrom);
            }

            public void RemoveCount(E item, int count)
            {
                var entry = Get(item);
                _data[item] = new Entry(entry.ID, entry.Index, entry.Count - count);
                _invalidFrom = Math.Min(entry.ID, _invalidFrom);
            }

            public void Replace(E item, int newCount)
            {
                var entry = Get(item);
                _data[item] = new Entry(entry.ID, entry.Index, newCount);
                _invalidFrom = Math.Min(entry.ID, _invalidFrom);
            }
        }

        /// <summary>
        /// The order of _myList defines the flattened order and matches the lookup's insertion
        /// order.
        /// </summary>
        readonly IList<IObservableList<T>> _myList;
        readonly IndexLookup<IObservableList<T>> _indexLookup = new IndexLookup<IObservableList<T>>();

        public CompositeObservableCollection()
        {
            _myList = new List<IObservableList<T>>();
        }

        public int IndexOf(T item)
        {
            return IndexOf(this, item);
        }

        /// <summary>
        /// Linear scan of the flattened sequence that returns the position of the first element
        /// equal to item, or -1 when none matches.
        /// </summary>
        public static int IndexOf(IEnumerable<T> source, T item)
        {
            var i = 0;
            foreach (var e in source)
            {
                if (e.Equals(item))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public T this[int index]
        {
            // Each read enumerates from the first list up to index; an out-of-range index makes
            // ElementAt throw ArgumentOutOfRangeException.
            get { return _myList.SelectMany(s => s).ElementAt(index); }
            set { throw new NotSupportedException(); }
        }
        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(T item)
        {
            return _myList.Any(l => l.Contains(item));
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Each this[i] restarts the flattened enumeration, and Count is summed again on every
            // iteration.
            for (int i = 0; i < Count; i++)
            {
                array[arrayIndex + i] = this[i];
            }
        }

        public int Count
        {
            // Summed from the children's live counts, not from the cached counts in the lookup.
            get { return _myList.Sum(l => l.Count); }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _myList.SelectMany(s => s).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
    }
}
