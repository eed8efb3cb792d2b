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
        /// An editable collection holding constructor(item) for each item of source: changes of
        /// source show in the collection, and items added to or removed from the collection are
        /// added to or removed from source as reverse(view model). Cancel ends both.
        /// </summary>
        public static IObservableCollectionMapping<VM> Create<T, VM>(IObservableList<T> source, Func<T, VM> constructor, Func<VM, T> reverse)
        {
            // Edits on either side flow to the other until Cancel is called on the returned
            // mapping.
            return new TwoWayMapping<T, VM>(source, constructor, reverse);
        }

        /// <summary>
        /// As Create, into an ObservableCollectionEx.
        /// </summary>
        public static IObservableCollectionMappingEx<VM> CreateEx<T, VM>(IObservableList<T> source, Func<T, VM> constructor)
        {
            var collection = new ObservableCollectionEx<VM>();
            foreach (var item in source)
                collection.Add(constructor(item));
            // The collection follows source from here on. A reset of source rebuilds it with new
            // view models from constructor over every item.
            source.CollectionChanged += (s, e) => Mirror(e, collection, o => constructor((T)o), () => source.Select(constructor));
            return new ExMapping<VM>(collection);
        }

        /// <summary>
        /// Applies a change of one list to the other, converting each item.
        /// </summary>
        private static void Mirror<TTarget>(NotifyCollectionChangedEventArgs e, IList<TTarget> target, Func<object, TTarget> convert, Func<IEnumerable<TTarget>> all)
        {
            // Items are converted one by one. A view model that crosses over is always a new
            // object, never the one on the other side.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < e.NewItems.Count; i++)
                        target.Insert(e.NewStartingIndex + i, convert(e.NewItems[i]));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Each RemoveAt shifts the later items down, so the same index is removed
                    // OldItems.Count times. For example, 3 items at index 2 means index 2 is
                    // removed three times.
                    for (int i = 0; i < e.OldItems.Count; i++)
                        target.RemoveAt(e.OldStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    for (int i = 0; i < e.NewItems.Count; i++)
                        target[e.NewStartingIndex + i] = convert(e.NewItems[i]);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // The item is read before removal and then inserted at NewStartingIndex, which
                    // counts positions after the removal.
                    var moved = target[e.OldStartingIndex];
                    target.RemoveAt(e.OldStartingIndex);
                    target.Insert(e.NewStartingIndex, moved);
                    break;
                default:
                    // A reset carries no items, so the target is emptied and refilled from all().
                    target.Clear();
                    foreach (var item in all())
                        target.Add(item);
                    break;
            }
        }

        private class ExMapping<VM> : IObservableCollectionMappingEx<VM>
        {
            public ExMapping(ObservableCollectionEx<VM> collection)
            {
                Collection = collection;
            }

            public ObservableCollectionEx<VM> Collection { get; }
        }

        private class TwoWayMapping<T, VM> : IObservableCollectionMapping<VM>
        {
            private readonly IObservableList<T> _source;
            private readonly Func<T, VM> _constructor;
            private readonly Func<VM, T> _reverse;
            /// <summary>
            /// This flag is shared by both handlers and is true while one side is being changed
            /// from the other. The target's own change event then returns at once instead of
            /// bouncing back.
            /// </summary>
            private bool _mirroring;

            public TwoWayMapping(IObservableList<T> source, Func<T, VM> constructor, Func<VM, T> reverse)
            {
                _source = source;
                _constructor = constructor;
                _reverse = reverse;
                // The collection is filled before the handlers are attached, so the initial fill
                // does not flow back into source.
                Collection = new ObservableCollection<VM>(source.Select(constructor));
                _source.CollectionChanged += OnSourceChanged;
                Collection.CollectionChanged += OnCollectionChanged;
            }

            public ObservableCollection<VM> Collection { get; }

            /// <summary>
            /// After this call neither side follows the other. Both keep the items they hold.
            /// </summary>
            public void Cancel()
            {
                _source.CollectionChanged -= OnSourceChanged;
                Collection.CollectionChanged -= OnCollectionChanged;
            }

            private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                if (_mirroring) return;
                // The finally block clears the flag even when constructor or reverse throws. If
                // the flag stayed set, every later change on both sides would be ignored.
                _mirroring = true;
                try { Mirror(e, Collection, o => _constructor((T)o), () => _source.Select(_constructor).ToList()); }
                finally { _mirroring = false; }
            }

            private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                if (_mirroring) return;
                _mirroring = true;
                try { Mirror(e, _source, o => _reverse((VM)o), () => Collection.Select(_reverse).ToList()); }
                finally { _mirroring = false; }
            }
        }
    }
}
