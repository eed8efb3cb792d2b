/*
 * Turns the generic data-grid view model into a parameter page that edits a collection of models.
 * Load wraps each model in a row view model through VMCreator and subscribes to row property
 * changes and to collection changes; both set IsDirty. Save writes rows back only when that flag
 * is set. SetToDefaults sets the flag before loading, so a later Save replaces the stored data
 * with the defaults even if nothing is edited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.VM.Controls.DataGrid;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public abstract class DataGridVM<M, VM> : DALSARIO.MiTS.Common.VM.Controls.DataGrid.DataGridVM<M, VM>, IParameterContent
        where VM : DALSARIO.MiTS.Common.VM.Controls.DataGrid.ViewModel<M>
        where M : IMESSerializable, new()
    {
        public bool PrepareCommit() => true;
        public void SetToDefaults()
        {
            IsDirty = true;
            Load(LoadDefaultValues());
        }

        [NotNull]
        protected virtual ObservableCollectionEx<M> LoadDefaultValues() => new ObservableCollectionEx<M>();

        public void Load([NotNull] IEnumerable<M> data)
        {
            // ItemSource is replaced rather than refilled, so the change notification has to be
            // raised by hand for bound views to pick up the new collection.
            ItemSource = new ObservableCollection<VM>(data.Select(dat => VMCreator(dat)));
            RaisePropertyChanged("ItemSource");
            foreach (VM vm in ItemSource)
                ((INotifyPropertyChanged)(object)vm).PropertyChanged += new PropertyChangedEventHandler(OnDirty);
            ((INotifyCollectionChanged)ItemSource).CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionChanged);
        }

        protected virtual void SyncNewItem(VM newItem)
        {
        }

        protected virtual void SyncRemoveItem(VM removedItem)
        {
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // NewItems or OldItems is null for actions that carry no such items, such as Reset, so
            // an empty list is iterated instead.
            foreach (VM newItem in e.NewItems?.Cast<VM>() ?? new List<VM>())
                SyncNewItem(newItem);
            foreach (VM removedItem in e.OldItems?.Cast<VM>() ?? new List<VM>())
                SyncRemoveItem(removedItem);
            OnDirty(sender, e);
        }

        protected bool IsDirty { get; set; }

        private void OnDirty([NotNull] object sender, EventArgs e) => IsDirty = true;

        /// <summary>
        /// Rebuilds data in the grid's current row order. Each row commits its edits first. If an
        /// element already in data equals the row's model, that existing element is kept; otherwise
        /// the row's own model is added. SingleOrDefault throws if two elements of data equal the
        /// same model.
        /// </summary>
        public void Save([NotNull] ObservableCollectionEx<M> data)
        {
            if (!IsDirty)
                return;
            List<M> mList = new List<M>();
            foreach (VM item in ItemSource)
            {
                item.CommitChanges();
                M m = data.SingleOrDefault<M>(t => object.Equals(t, item.Data));
                if (m != null)
                    mList.Add(m);
                else
                    mList.Add(item.Data);
            }
            // Clearing and refilling drops every original element whose row no longer exists in
            // the grid.
            data.Clear();
            data.AddRange(mList);
        }
    }
}
