/*
 * Gives an IObservableList view of an observable enumerable by keeping a List snapshot of its
 * items. The constructor registers through WPF's CollectionChangedEventManager, a weak event, so
 * the source holds no strong reference to the wrapper. On each change the snapshot is rebuilt in
 * full and the source's event args are forwarded with the wrapper as sender. Index, Count,
 * Contains and CopyTo read the snapshot, while enumeration reads the source directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;

namespace DALSARIO.Library.Mvvm.DataStructures
{
    public class EnumerableCollectionWrapper<T, I> : IObservableList<I>, IWeakEventListener where T : IEnumerable<I>, INotifyCollectionChanged
    {
        readonly T _collection;
        List<I> _list;

        public EnumerableCollectionWrapper(T collection)
        {
            this._collection = collection;
            CollectionChangedEventManager.AddListener(collection, this);
            _list = new List<I>(collection);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // The snapshot is rebuilt before raising, so handlers reading Count or the indexer see
            // the post-change contents; each change copies the whole source.
            _list = new List<I>(_collection);
            CollectionChanged?.Invoke(this, (NotifyCollectionChangedEventArgs)e);
            return true;
        }

        public int IndexOf(I item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, I item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public I this[int index]
        {
            get { return _list[index]; }
            set { throw new NotSupportedException(); }
        }
        public void Add(I item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(I item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(I[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int Count => _list.Count;

        public bool IsReadOnly => true;

        public bool Remove(I item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<I> GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
