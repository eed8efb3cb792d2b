/*
 * Adapts lists that raise change events to IObservableList. The Wrap extensions build an
 * ObservableCollectionWrapper that forwards every list member, mutators included, to the source
 * and re-raises its change events. WrapEnumerable builds the snapshot-based
 * EnumerableCollectionWrapper for sources that are only enumerable. Event subscription goes
 * through WPF's CollectionChangedEventManager, so the source's event does not keep the wrapper
 * alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;

namespace DALSARIO.Library.Mvvm.DataStructures
{
    public static class ObservableCollectionWrapper
    {
        public static IObservableList<I> Wrap<T, I>(this T collection) where T : IList<I>, INotifyCollectionChanged
        {
            return new ObservableCollectionWrapper<T, I>(collection);
        }

        public static IObservableList<T> Wrap<T>(this ObservableCollection<T> collection)
        {
            return collection.Wrap<ObservableCollection<T>, T>();
        }

        public static IObservableList<T> Wrap<T>(this ReadOnlyObservableCollection<T> collection)
        {
            return collection.Wrap<ReadOnlyObservableCollection<T>, T>();
        }

        public static IObservableList<I> WrapEnumerable<T, I>(this T collection) where T : IEnumerable<I>, INotifyCollectionChanged
        {
            return new EnumerableCollectionWrapper<T, I>(collection);
        }
    }

    public class ObservableCollectionWrapper<T, I> : IObservableList<I>, IWeakEventListener where T : IList<I>, INotifyCollectionChanged
    {
        readonly T _collection;

        public ObservableCollectionWrapper(T collection)
        {
            this._collection = collection;
            CollectionChangedEventManager.AddListener(collection, this);
        }

        public void Add(I value)
        {
            _collection.Add(value);
        }

        public void Clear()
        {
            _collection.Clear();
        }

        public bool Contains(I value)
        {
            return _collection.Contains(value);
        }

        public int IndexOf(I value)
        {
            return _collection.IndexOf(value);
        }

        public void Insert(int index, I value)
        {
            _collection.Insert(index, value);
        }

        public bool IsReadOnly
        {
            // Read-only state follows the source, so a wrapped ReadOnlyObservableCollection
            // reports true.
            get { return _collection.IsReadOnly; }
        }

        public bool Remove(I value)
        {
            return _collection.Remove(value);
        }

        public void RemoveAt(int index)
        {
            _collection.RemoveAt(index);
        }

        public I this[int index]
        {
            get { return _collection[index]; }
            set { _collection[index] = value; }
        }

        public void CopyTo(I[] array, int index)
        {
            _collection.CopyTo(array, index);
        }

        public int Count => _collection.Count;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // The source's args are passed unchanged, with indices relative to the source; only
            // the sender changes to the wrapper.
            CollectionChanged?.Invoke(this, (NotifyCollectionChangedEventArgs)e);
            return true;
        }

        public IEnumerator<I> GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
