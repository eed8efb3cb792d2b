/*
 * Wraps an ObservableCollection and re-raises its change events as its own, adding batch
 * operations that report many items in one event. Single-item calls go straight to the inner
 * collection, whose event reaches subscribers through OnInnerChanged. Batch calls detach that
 * handler, make per-item changes on the inner collection, raise one event per contiguous run
 * themselves, and reattach the handler in a finally block so later single-item events are
 * forwarded even if a batch throws. Non-generic IList members convert their object argument with
 * Convert.ChangeType and turn conversion failures into ArgumentException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace DALSARIO.Library.Mvvm.DataStructures
{
    /// <summary>
    /// Pairs an item with its index; used both as insert requests for InsertRange and as the
    /// records returned by RemoveRange.
    /// </summary>
    public struct ItemPosition<T>
    {
        public T Item { get; set; }
        public int Position { get; set; }
    }

    public class ObservableCollectionEx<T> : IObservableList<T>, IBatchUpdateCollection<T>, IList, ICollection
    {
        readonly ObservableCollection<T> _inner = new ObservableCollection<T>();

        public ObservableCollectionEx()
        {
            AttachHandler();
        }

        public ObservableCollectionEx(IEnumerable<T> items)
            : this()
        {
            AddRange(items);
        }

        public void Move(int oldIndex, int newIndex)
        {
            _inner.Move(oldIndex, newIndex);
        }

        private void AttachHandler()
        {
            _inner.CollectionChanged += OnInnerChanged;
        }

        private void DetachHandler()
        {
            _inner.CollectionChanged -= OnInnerChanged;
        }

        public int IndexOf(T item)
        {
            return _inner.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            InsertInner(index, item);
        }

        void InsertInner(int index, T item)
        {
            _inner.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            var item = _inner[index];
            RemoveInner(index);
        }

        void RemoveInner(int index)
        {
            _inner.RemoveAt(index);
        }

        public T this[int index]
        {
            get { return _inner[index]; }
            set { _inner[index] = value; }
        }
        public void Add(T item)
        {
            _inner.Add(item);
        }

        /// <summary>
        /// Appending overload used by AddRange while the handler is detached.
        /// </summary>
        void InsertInner(T item)
        {
            _inner.Add(item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            DetachHandler();

            try
            {
                // Count before adding is the index of the first appended item; 5 existing items
                // plus 3 new ones raise one Add at index 5.
                var startIndex = Count;
                var added = new List<T>();
                foreach (var item in items)
                {
                    InsertInner(item);
                    added.Add(item);
                }

                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, startIndex));
            }
            finally
            {
                AttachHandler();
            }
        }

        /// <summary>
        /// Positions are expected in ascending order, each relative to the list after earlier
        /// inserts; consecutive positions form one run with one Add event. Example: positions 2, 3,
        /// 7 insert a run of two at 2, then a run of one at 7. The sequence is enumerated several
        /// times.
        /// </summary>
        public void InsertRange(IEnumerable<ItemPosition<T>> items)
        {
            if (items.Any() == false)
            {
                return;
            }

            DetachHandler();

            try
            {
                var startIndex = items.First().Position;
                var accIndex = startIndex;
                var itemsAcc = new List<T>() { items.First().Item };
                var allInserted = new List<T>();
                foreach (var ip in items.Skip(1))
                {
                    var position = ip.Position;
                    // A gap closes the current run, which is inserted before a new run starts at
                    // this position.
                    if (position != accIndex + 1)
                    {
                        allInserted.AddRange(InsertRange(itemsAcc, startIndex));
                        itemsAcc = new List<T>();
                        startIndex = position;
                    }

                    itemsAcc.Add(ip.Item);
                    accIndex = position;
                }

                allInserted.AddRange(InsertRange(itemsAcc, startIndex));
            }
            finally
            {
                AttachHandler();
            }
        }

        List<T> InsertRange(List<T> toAdd, int start)
        {
            for (int i = 0; i < toAdd.Count; i++)
            {
                // Inserting at start + i keeps the run in its given order.
                InsertInner(start + i, toAdd[i]);
            }

            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, toAdd, start));
            return toAdd;
        }

        /// <summary>
        /// Example: start 4 and count 3 give last 6; the helper removes indices 6, 5 and 4 and
        /// raises one Remove at 4. It takes the highest index first and the lowest second.
        /// </summary>
        public void RemoveRange(int start, int count)
        {
            DetachHandler();
            try
            {
                var last = start + count - 1;
                RemoveRange(new Stack<ItemPosition<T>>(), last, start);
            }
            finally
            {
                AttachHandler();
            }
        }

        /// <summary>
        /// Scans from the end, so for an item present more than once only its last occurrence is
        /// taken, and items not present are ignored. Positions come out in descending order, and
        /// adjacent runs are removed highest first so lower indices stay valid.
        /// </summary>
        public IEnumerable<ItemPosition<T>> RemoveRange(IEnumerable<T> items)
        {
            if (items.Any() == false)
                return Enumerable.Empty<ItemPosition<T>>();

            var positions = new List<int>();
            var remainingItems = new HashSet<T>(items);
            for (int i = Count - 1; i >= 0; i--)
            {
                if (remainingItems.Remove(this[i]))
                {
                    positions.Add(i);
                    // The scan stops once every distinct item has been found.
                    if (remainingItems.Any() == false)
                        break;
                }
            }

            if (positions.Any() == false)
                return Enumerable.Empty<ItemPosition<T>>();

            var removed = new Stack<ItemPosition<T>>();
            DetachHandler();
            try
            {
                var startIndex = positions.First();
                var accIndex = startIndex;
                var removedAll = new List<T>();
                foreach (var p in positions.Skip(1))
                {
                    // Example: positions 9, 8, 5 remove the run 9 to 8 with one event at 8, then 5
                    // alone.
                    if (p != accIndex - 1)
                    {
                        removedAll.AddRange(RemoveRange(removed, startIndex, accIndex));
                        startIndex = p;
                    }

                    accIndex = p;
                }

                removedAll.AddRange(RemoveRange(removed, startIndex, accIndex));


                // A Stack enumerates the last pushed first, so the records list positions in
                // ascending order, e.g. 5, 8, 9; passed to InsertRange, they put each item back at
                // its recorded index.
                return removed;
            }
            finally
            {
                AttachHandler();
            }
        }

        private List<T> RemoveRange(Stack<ItemPosition<T>> res, int start, int prev)
        {
            // start is the highest index and prev the lowest, so start 9 and prev 8 remove 2
            // items, going downward.
            var count = start - prev + 1;
            var removed = new List<T>();
            for (int i = 0; i < count; i++)
            {
                var pos = start - i;
                var toRemove = this[pos];
                res.Push(new ItemPosition<T>
                {
                    Item = toRemove,
                    Position = pos
                });

                // Inserting at the front while removing downward leaves the list in ascending
                // index order.
                removed.Insert(0, toRemove);
                RemoveInner(pos);
            }

            // The Remove event is reported at the lowest index of the run, with the items in
            // list order.
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed, prev));

            return removed;
        }

        public void Clear()
        {
            // The hook runs before the inner Clear, whose Reset event is forwarded because the
            // handler stays attached.
            ClearItems();
            ClearInner();
        }

        private void ClearInner()
        {
            _inner.Clear();
        }

        protected virtual void ClearItems()
        {
        }

        public bool Contains(T item)
        {
            return _inner.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _inner.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _inner.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            return RemoveInner(item);
        }

        /// <summary>
        /// Matches are collected first because removing while enumerating the inner collection
        /// would invalidate the enumerator. Each removal drops the first equal element and raises
        /// its own Remove event.
        /// </summary>
        public List<T> Remove(Func<T, bool> removeFunc)
        {
            var removed = new List<T>();
            foreach (var i in this)
            {
                if (removeFunc(i))
                    removed.Add(i);
            }

            foreach (var i in removed)
            {
                RemoveInner(i);
            }

            return removed;
        }

        private bool RemoveInner(T item)
        {
            return _inner.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Args pass through unchanged; only the sender becomes this wrapper.
        /// </summary>
        void OnInnerChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            RaiseCollectionChanged(args);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged?.Invoke(this, args);
        }

        bool IList.Contains(object value)
        {
            return Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf((T)value);
        }

        object IList.this[int index]
        {
            get { return _inner[index]; }
            set { }
        }
        public int Add(object value)
        {
            try
            {
                T typedValue = (T)Convert.ChangeType(value, typeof(T));
                Add(typedValue);
                // The item was appended, so its index is Count - 1.
                return Count - 1;
            }
            catch (FormatException)
            {
                throw new ArgumentException(string.Format("Invalid format. Cannot convert {0} to {1}.", value, typeof(T)));
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException(string.Format("Invalid type. Cannot convert {0} to {1}.", value, typeof(T)));
            }
        }

        public void Insert(int index, object value)
        {
            try
            {
                T typedValue = (T)Convert.ChangeType(value, typeof(T));
                Insert(index, typedValue);
            }
            catch (FormatException)
            {
                throw new ArgumentException(string.Format("Invalid format. Cannot convert {0} to {1}.", value, typeof(T)));
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException(string.Format("Invalid type. Cannot convert {0} to {1}.", value, typeof(T)));
            }
        }

        public void Remove(object value)
        {
            try
            {
                T typedValue = (T)Convert.ChangeType(value, typeof(T));
                Remove(typedValue);
            }
            catch (FormatException)
            {
                throw new ArgumentException(string.Format("Invalid format. Cannot convert {0} to {1}.", value, typeof(T)));
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException(string.Format("Invalid type. Cannot convert {0} to {1}.", value, typeof(T)));
            }
        }

        public void CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (index < 0 || index > array.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            int itemCount = Count;
            if (itemCount > array.Length - index)
            {
                throw new ArgumentException("The number of elements in the source collection is greater than the available space from index to the end of the destination array.");
            }
            if (array.Rank != 1)
            {
                throw new ArgumentException("The destination array must be one-dimensional.");
            }
            int itemsToCopy = Math.Min(itemCount, array.Length - index);
            // Copies from a ToArray snapshot of the items.
            Array.Copy(this.ToArray(), 0, array, index, itemsToCopy);
        }

        public void Cancel()
        {
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public object SyncRoot
        {
            // Locks on this should use the inner collection's root.
            get { return ((ICollection)_inner).SyncRoot; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }
    }
}
