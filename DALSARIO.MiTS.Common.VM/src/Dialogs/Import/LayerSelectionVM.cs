/*
 * Layer picker for an import dialog. It maps each layer of the given LayerCollection to an
 * ImportLayerVM through an observable mapping, so AllLayers follows changes to the collection.
 * Layers narrows that list with a case-insensitive substring filter on the layer name. CheckAll
 * reads and writes the collection's tri-state flag, and the collection's CheckAll notifications
 * are re-raised as this object's own.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    public class LayerSelectionVM : ObservableObject
    {
        public LayerCollection Data { get; }

        private IReadOnlyObservableCollectionMapping<ImportLayerVM> _layerMapping;
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ImportLayerVM> AllLayers
        {
            // Falls back to a new empty read-only collection whenever _layerMapping is null.
            get { return _layerMapping == null ? new System.Collections.ObjectModel.ReadOnlyObservableCollection<ImportLayerVM>(new System.Collections.ObjectModel.ObservableCollection<ImportLayerVM>()) : _layerMapping.Collection; }
        }

        public LayerSelectionVM(LayerCollection collection)
        {
            Data = collection;
            _layerMapping = ObservableCollectionMapping.Create(ObservableCollectionWrapper.Wrap(collection), (l) => new ImportLayerVM(l));

            // PropertyChangedEventManager is a weak event manager, so the collection does not keep
            // this view model alive, and only CheckAll changes are forwarded.
            PropertyChangedEventManager.AddHandler(collection, OnCheckAllChanged, "CheckAll");

            RaisePropertyChanged("AllLayers");
        }

        private void OnCheckAllChanged(object sender, PropertyChangedEventArgs e)
        {
            OnMyPropertyChanged(sender, e);
        }

        public string Filter
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public ICommand ClearFilter
        {
            // Clearing sets Filter to null, which Layers treats like an empty filter and so
            // returns all layers.
            get { return new SimpleCommand(() => Filter = null); }
        }

        [Delegator(nameof(Filter))]
        [Delegator(nameof(AllLayers), "**items**")]
        public System.Collections.Generic.IEnumerable<ImportLayerVM> Layers
        {
            get
            {
                if (string.IsNullOrEmpty(Filter))
                    return AllLayers;
                // Both sides are lower-cased, so the filter "ab" matches a layer named "LabEl".
                return AllLayers.Where((l) => l.Name.ToLower().Contains(Filter.ToLower()));
            }
        }

        [Delegator(nameof(AllLayers), "**items**", nameof(ImportLayerVM.IsImported))]
        public bool? CheckAll
        {
            get { return Data.CheckAll; }
            set { Data.CheckAll = value; }
        }
    }
}
