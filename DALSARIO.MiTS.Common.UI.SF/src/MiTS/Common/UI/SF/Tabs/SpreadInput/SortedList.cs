/*
 * Presents an observable list in the order given by a comparable value provider, and sorts lazily.
 * Changes only mark the view stale, and the next indexer call, IndexOf or enumeration rebuilds the
 * sorted array. With no provider, the source list is read directly. Descending order is produced
 * at read time by mirroring indexes rather than by sorting again, and collection changes of the
 * source are raised again from this view.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Collections.Specialized;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    public class SortedList<T> : IWeakEventListener, INotifyCollectionChanged, IReadOnlyList<T>
    {
        private readonly DALSARIO.Library.Mvvm.DataStructures.IObservableList<T> _list;
        /// <summary>
        /// Cached sorted array, or null to read the source list in place.
        /// </summary>
        private IList<T>? _sortedList;
        /// <summary>
        /// Full means the cache is stale; starting as Full makes the first read sort.
        /// </summary>
        private UpdateType _updateType = UpdateType.None;
        private bool _ascending;
        private IComparableValueProvider<T>? _valueProvider;

        private IList<T> GetList()
        {
            return _sortedList ?? _list;
        }

        public SortedList(Library.Mvvm.DataStructures.IObservableList<T> list)
        {
            _list = list;
            _updateType = UpdateType.Full;
            CollectionChangedEventManager.AddListener(list, this);
        }

        /// <summary>
        /// Mirrors indexes only when the view is sorted and descending: with 5 items, index 0 maps
        /// to 4 and index 4 maps to 0. An unsorted view ignores Ascending.
        /// </summary>
        private int TransformIndex(int index)
        {
            return _sortedList != null && !Ascending ? (_sortedList.Count - 1 - index) : index;
        }

        public int IndexOf(T item)
        {
            EnsureSorted();
            var index = GetList().IndexOf(item);
            return TransformIndex(index);
        }

        public T this[int index]
        {
            get
            {
                EnsureSorted();
                return GetList()[TransformIndex(index)];
            }
        }

        /// <summary>
        /// Any change to the source invalidates the cache. The event args are passed on unchanged,
        /// so their indexes refer to the source list.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            _updateType = UpdateType.Full;
            RaiseCollectionChanged((NotifyCollectionChangedEventArgs)e);
            return true;
        }

        public bool Ascending
        {
            get => _ascending;
            set
            {
                // A direction change needs no re-sort, because reads mirror the indexes.
                if (_ascending == value) return;
                _ascending = value;
                OrderChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler? OrderChanged;

        public IComparableValueProvider<T>? ValueProvider
        {
            get => _valueProvider;
            // Always invalidates the cache and raises OrderChanged, even when the same provider is
            // set again.
            set
            {
                _valueProvider = value;
                _updateType = UpdateType.Full;
                OrderChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private class SortKey
        {
            public IComparable? Value { get; set; }
            public T Record { get; set; }
        }

        public int Count => _list.Count;

        private class SortComparer : IComparer<SortKey>
        {
            /// <summary>
            /// A null value compares below any non-null value and equal to another null, so in
            /// ascending order rows with no value come first.
            /// </summary>
            public int Compare(SortKey? x, SortKey? y)
            {
                var xv = x.Value;
                var yv = y.Value;
                return (xv == null) ^ (yv == null)
                    ? (xv == null ? -1 : 1)
                    : (xv == null
                        ? 0
                        : xv.CompareTo(yv)
                    );
            }
        }
        private enum UpdateType
        {
            None,
            Full
        }
        
        private void EnsureSorted()
        {
            if (_updateType == UpdateType.None) return;
            if (ValueProvider == null)
            {
                _sortedList = null;
            }
            else
            {
                // List.Sort is not stable, so rows with equal keys may change their relative order
                // from one sort to the next.
                var sorted = _list
                    .Select(i => new SortKey() { Record = i, Value = ValueProvider.GetValue(i) })
                    .ToList();
                sorted.Sort(new SortComparer());
                _sortedList = sorted.Select(o => o.Record).ToArray();
            }
            _updateType = UpdateType.None;
        }

        public event NotifyCollectionChangedEventHandler? CollectionChanged;

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs ev)
        {
            CollectionChanged?.Invoke(this, ev);
        }

        public void Update()
        {
            _updateType = UpdateType.Full;
        }

        public IEnumerator<T> GetEnumerator()
        {
            EnsureSorted();
            // Enumeration follows the same order as the indexer.
            return ValueProvider == null || Ascending
                ? GetList().GetEnumerator()
                : GetList().Reverse().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
