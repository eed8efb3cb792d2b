using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DALSARIO.Library.Mvvm.DataStructures
{
    /// <summary>
    /// A dictionary that reports each added, replaced or removed entry, as a key/value pair, through
    /// CollectionChanged; Clear reports a reset.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public TValue this[TKey key]
        {
            // A missing key throws KeyNotFoundException.
            get => _items[key];
            set
            {
                // An existing key raises Replace with the new and old pairs; a new key goes
                // through Add and raises Add.
                if (_items.TryGetValue(key, out var old))
                {
                    _items[key] = value;
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                        new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, old)));
                }
                else
                {
                    Add(key, value);
                }
            }
        }

        /// <summary>
        /// Live read-only views of the inner dictionary.
        /// </summary>
        public ICollection<TKey> Keys => _items.Keys;

        public ICollection<TValue> Values => _items.Values;

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value)
        {
            // A duplicate or null key throws here, before any event is raised.
            _items.Add(key, value);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                new KeyValuePair<TKey, TValue>(key, value)));
        }

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        public bool Remove(TKey key)
        {
            // A missing key returns false without raising anything.
            if (!_items.TryGetValue(key, out var old))
            {
                return false;
            }

            _items.Remove(key);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                new KeyValuePair<TKey, TValue>(key, old)));
            return true;
        }

        /// <summary>
        /// Removes only when both key and value match, the value by its default equality.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

        public void Clear()
        {
            // Reset carries no items, so listeners must read the dictionary again; it is raised
            // even when the dictionary was already empty.
            _items.Clear();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool ContainsKey(TKey key) => _items.ContainsKey(key);

        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).Contains(item);

        public bool TryGetValue(TKey key, out TValue value) => _items.TryGetValue(key, out value);

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) =>
            ((ICollection<KeyValuePair<TKey, TValue>>)_items).CopyTo(array, arrayIndex);

        /// <summary>
        /// As with Dictionary, changing the contents while enumerating throws on the next step.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged?.Invoke(this, args);
            // Raised after every change, including Replace, where Count stays the same.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
        }
    }
}
