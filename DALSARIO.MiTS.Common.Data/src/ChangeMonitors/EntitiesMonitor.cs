/*
 * Watches an observable list and its items, raising NetworkChanged when items are added, removed
 * or reset, or when an item changes a property the subclass deems relevant. A handler is attached
 * to each item as it enters the list and detached as it leaves, with _watched tracking those
 * items. BatchUpdate suppresses notifications while its action runs and then raises one
 * notification, even if the action throws.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Library.Mvvm.DataStructures;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.MiTS.Common.Data.ChangeMonitors
{
    public abstract class EntitiesMonitor<T> : IUpdating
        where T : INotifyPropertyChanged
    {
        public IObservableList<T> AllEntities { get; }
        // The items that have the handler attached, so a reset, which lists no old items, can
        // still detach it.
        private readonly List<T> _watched = new List<T>();
        /// <summary>
        /// Items already in the list are attached here; items added later are attached in
        /// OnEntitiesChanged.
        /// </summary>
        protected EntitiesMonitor(IObservableList<T> entities)
        {
            AllEntities = entities;
            AllEntities.CollectionChanged += OnEntitiesChanged;

            foreach (var entity in AllEntities)
            {
                entity.PropertyChanged += OnEntityChanged;
                _watched.Add(entity);
            }
        }

        private void OnEntityChanged(object sender, PropertyChangedEventArgs e)
        {
            if (RelevantProperty(sender, e))
            {
                DoNotify(EventArgs.Empty);
            }
        }

        /// <summary>
        /// A Replace lists both old and new items, so the old item is detached and the new one
        /// attached. Every collection change notifies, whatever RelevantProperty says.
        /// </summary>
        private void OnEntitiesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (T obj in e.OldItems.Cast<T>())
                {
                    obj.PropertyChanged -= OnEntityChanged;
                    _watched.Remove(obj);
                }
            }

            if (e.NewItems != null)
            {
                foreach (T obj in e.NewItems.Cast<T>())
                {
                    obj.PropertyChanged += OnEntityChanged;
                    _watched.Add(obj);
                }
            }

            // A reset, such as a Clear, lists no items: every watched item is detached and the
            // items now in the list are attached again.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                _watched.ForEach(obj => obj.PropertyChanged -= OnEntityChanged);
                _watched.Clear();
                foreach (var entity in AllEntities)
                {
                    entity.PropertyChanged += OnEntityChanged;
                    _watched.Add(entity);
                }
            }

            DoNotify(EventArgs.Empty);
        }

        protected abstract bool RelevantProperty(object sender, PropertyChangedEventArgs e);

        private void DoNotify(EventArgs e)
        {
            // Notifications raised during a batch are dropped, not queued; the batch's closing
            // DoNotify stands in for them.
            if (IsUpdating)
            {
                return;
            }
            NetworkChanged?.Invoke(this, e);
        }
        public void BatchUpdate(System.Action a)
        {
            BatchUpdate(a, EventArgs.Empty);
        }
        /// <summary>
        /// Restores the earlier flag rather than clearing it, so nested batches stay silent. When
        /// an inner batch ends, the flag goes back to true and its DoNotify is swallowed, leaving
        /// only the outermost batch to notify.
        /// </summary>
        public void BatchUpdate(System.Action a, EventArgs e)
        {
            var previousUpdating = IsUpdating;
            IsUpdating = true;

            try
            {
                a();
            }
            finally
            {
                IsUpdating = previousUpdating;
                DoNotify(e);
            }
        }

        public bool IsUpdating { get; private set; }

        public event EventHandler NetworkChanged;
    }
}
