/*
 * Gives each parent item a child renderer of its own and draws nothing itself. AddItem asks the
 * parent view model for a child view model, turns it into an IEntityRenderer through the supplied
 * value converter, and attaches the child to the same document. Children are kept per item in
 * _children and detached when their item is removed or when this renderer is detached.
 */
using DALSARIO.MiTS.Common.VM.Renderers;
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Windows.Data;
using System.Globalization;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class CompositeEntityRenderer<TP, TC> : EntityRenderer<TP, IRendererEntities, CompositeEntityRendererVM<TP, TC>>
        where TP: INotifyPropertyChanged
        where TC: INotifyPropertyChanged
    {
        private readonly IValueConverter _converter;
        private readonly Dictionary<TP, IEntityRenderer> _children = new();
        public CompositeEntityRenderer(CompositeEntityRendererVM<TP, TC> vm, IValueConverter converter) : base(vm)
        {
            _converter = converter;
        }

        protected override void AddItem(TP item)
        {
            base.AddItem(item);

            var vm = ViewModel.CreateChild(item);
            var child = _converter.Convert(vm, typeof(IEntityRenderer), null!, CultureInfo.CurrentCulture) as IEntityRenderer;

            // A view model the converter cannot map gives no child, and the item is not tracked,
            // so RemoveItem skips it later.
            if (child == null)
                return;

            child.OwnsOrderIndex = false;
            child.Document = Document;
            // Skipped when no document is set yet.
            Document?.ZoomPrevious();
            // Add throws if the same item is added twice.
            _children.Add(item, child);
        }

        protected override void RemoveItem(TP item)
        {
            base.RemoveItem(item);

            if (_children.ContainsKey(item))
            {
                _children[item].Detach();
                _children.Remove(item);
            }
        }

        public override void Detach()
        {
            base.Detach();

            foreach (var child in _children)
                child.Value.Detach();
        }

        protected override IRendererEntities CreateFigures(TP item)
        {
            // The parent draws nothing; its figures come only from the children.
            return new EmptyEntities();
        }

        protected override void OnEntityChanged(object? sender, PropertyChangedEventArgs e)
        {
        }

        public class EmptyEntities : IRendererEntities
        {
            public IEnumerable<VectorDraw.Professional.vdPrimaries.vdFigure> Figures
            {
                get
                {
                    yield break;
                }
            }
        }

    }
}
