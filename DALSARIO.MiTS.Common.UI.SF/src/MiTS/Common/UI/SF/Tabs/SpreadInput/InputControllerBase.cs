/*
 * Extends the generic spread input controller with the model type, linking a model selection to
 * grid rows and passing double clicks to a highlighter. The two public constructors gather the
 * view model's selection, highlighter, items, action monitor and update helper into nested Params
 * objects and pass them down. Only the CollectionVM constructor wraps its item list. The selection
 * mapping is created in the constructor and disposed after the base controller.
 */
using Microsoft.Win32;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.Renderers.Highlighting;
using DALSARIO.MiTS.Common.VM.SpreadInput;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    public abstract class InputControllerBase<VM, M> : InputControllerBase<VM> where VM : IViewModel<M>
    {
        private readonly SelectionMapping<M> _selectionMapping;

        private readonly IHighlighter<M> _highlighter;



        protected InputControllerBase(CollectionVM<M, VM> vm) :
            this(new Params(vm.Selection, vm.Highlighter, new InputControllerBase<VM>.Params(vm.Items.Wrap(), vm.ActionMonitor, vm.UpdateHelper)))
        {
        }

        protected InputControllerBase(ICollectionVMEx<M, VM> vm) :
            this(new Params(vm.Selection, vm.Highlighter, new InputControllerBase<VM>.Params(vm.Items, vm.ActionMonitor, vm.UpdateHelper)))
        {
        }

        protected InputControllerBase(Params param) : base(param)
        {
            // The first lambda turns selected models into rows: it finds their view models in the
            // entity list, then locates those in the sorted entities with the header offset added.
            // The second lambda goes back by subtracting HeaderRows before indexing the
            // controller.
            _selectionMapping = new SelectionMapping<M>(this, param.Selection, 
                o => new IndexHelper<VM>(this, () => _sortedEntities).GetIndices(GetViewModels(param.Entities, o)),
                i => this[i - HeaderRows].Model);
            _highlighter = param.Highligher;
        }

        /// <summary>
        /// Returns view models in collection order, not input order. Models absent from the
        /// collection are skipped.
        /// </summary>
        private static List<VM> GetViewModels(IList<VM> collection, IEnumerable<M> items)
        {
            List<VM> viewModels = new List<VM>();

            HashSet<M> modelsToGet = new HashSet<M>(items);

            foreach (var item in collection)
            {
                if (modelsToGet.Remove(item.Model))
                {
                    viewModels.Add(item);

                    if (modelsToGet.Count == 0)
                    {
                        break;
                    }
                }
            }

            return viewModels;
        }


        public override void OnDoubleClick(int row, int col)
        {
            // Nothing happens when no highlighter was supplied.
            _highlighter?.Highlight(this[row].Model);
        }

        public override void Dispose()
        {
            base.Dispose();

            _selectionMapping.Dispose();
        }

        protected new class Params : InputControllerBase<VM>.Params
        {
            public ISelection<M> Selection { get; }
            public IHighlighter<M> Highligher { get; }

            public Params(ISelection<M> selection, IHighlighter<M> highlighter, InputControllerBase<VM>.Params param) : base(param)
            {
                Selection = selection;
                Highligher = highlighter;
            }
        }
    }
}
