/*
 * Wraps an observable model list for a spreadsheet-style input grid. The two mapped variants build
 * a view-model collection from the model list through a factory delegate and expose it as Items,
 * next to a selection, a highlighter, an update helper and an action monitor. The plain variant
 * exposes the model list itself. Add and Remove return null unless a subclass overrides them.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Renderers.Highlighting;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Library.ActionsManager;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Mvvm.Delegating;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.SpreadInput
{

    public abstract class CollectionVM<M, VM> : ObservableObject, ICollectionVM 
    {
        private readonly IReadOnlyObservableCollectionMapping<VM> _mapping;
        public UpdateHelperVM UpdateHelper { get; }
        public IActionMonitor ActionMonitor { get; }
        
        /// <summary>
        /// The vm delegate turns each model item into its view model; the mapping is built before
        /// Items is announced, so bindings that read Items on that notification see the mapped
        /// collection.
        /// </summary>
        protected CollectionVM(IObservableList<M> items, Func<M, VM> vm, ISelection<M> selection, IHighlighter<M> highlighter, UpdateHelperVM updateHelper, IActionMonitor actionMonitor)
        {
            ActionMonitor = actionMonitor;
            UpdateHelper = updateHelper;
            Highlighter = highlighter;
            _mapping = ObservableCollectionMapping.Create(items, vm);
            RaisePropertyChanged(nameof(Items));
            Selection = selection;
            RaisePropertyChanged(nameof(Selection));
        }
        public virtual ICommand Add { get => default; }
        public virtual ICommand Remove { get => default; }
        
        public ReadOnlyObservableCollection<VM> Items => _mapping?.Collection;
        public ISelection<M> Selection { get; set; }
        public IHighlighter<M> Highlighter { get; }
    }

    public class CollectionVM<M> : ObservableObject, ICollectionVM
    {
        public IActionMonitor ActionMonitor { get; }

        /// <summary>
        /// Without a monitor, a fresh ActionMonitor over its own ActionManager is created for this
        /// collection alone.
        /// </summary>
        public CollectionVM(IObservableList<M> items) : this(items, new ActionMonitor(new ActionManager())) { }

        public CollectionVM(IObservableList<M> items, IActionMonitor actionMonitor)
        {
            ActionMonitor = actionMonitor;
            Items = items;
            RaisePropertyChanged(nameof(Items));
        }
        public virtual ICommand Add { get => default; }
        public virtual ICommand Remove { get => default; }

        public IObservableList<M> Items { get; }
        
    }

    /// <summary>
    /// Works like the abstract mapped variant, but TC must also support batch updates, and CreateEx
    /// yields an ObservableCollectionEx as Items.
    /// </summary>
    public class CollectionVMEx<M, VM, TC> : ObservableObject, ICollectionVMEx<M, VM>
        where TC : IObservableList<M>, IBatchUpdateCollection<M>
    {
        private readonly IObservableCollectionMappingEx<VM> _mapping;
        public UpdateHelperVM UpdateHelper { get; }
        public IActionMonitor ActionMonitor { get; }
        public CollectionVMEx(TC items, Func<M, VM> vm, ISelection<M> selection, IHighlighter<M> highlighter, UpdateHelperVM updateHelper, IActionMonitor actionMonitor)
        {
            ActionMonitor = actionMonitor;
            UpdateHelper = updateHelper;
            Highlighter = highlighter;
            _mapping = ObservableCollectionMapping.CreateEx(items, vm);
            RaisePropertyChanged(nameof(Items));
            Selection = selection;
            RaisePropertyChanged(nameof(Selection));
        }
        public virtual ICommand Add { get => default; }
        public virtual ICommand Remove { get => default; }

        public ObservableCollectionEx<VM> Items => _mapping?.Collection;
        public ISelection<M> Selection { get; set; }
        public IHighlighter<M> Highlighter { get; }
    }


}
