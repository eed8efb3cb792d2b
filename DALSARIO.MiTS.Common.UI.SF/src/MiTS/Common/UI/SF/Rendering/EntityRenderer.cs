/*
 * Synchronous counterpart of the async renderer: AddEntities builds every item's figures on the
 * calling thread and passes them to the base as item-figure pairs.
 */
using DALSARIO.MiTS.Common.VM.Renderers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public abstract class EntityRenderer<T, TE, VM> : EntityRendererBase<T, TE, VM> 
        where T : INotifyPropertyChanged
        where TE: IRendererEntities
        where VM: EntityRendererVM<T>
    {
        protected abstract TE CreateFigures(T item);

        protected EntityRenderer(VM viewModel) : base(viewModel)
        {
        }

        protected override void AddEntities(IEnumerable<T> items)
        {
            try
            {
                // ToArray finishes all figures first, so one failing item adds none of the batch;
                // the error is logged and rethrown.
                AddEntities(items.Select(i => new KeyValuePair<T, TE>(i, CreateFigures(i))).ToArray());
            }
            catch (System.Exception e)
            {
                Log(e);

                throw;
            }
        }

    }
}
