/*
 * Keeps drawing figures in step with an observable list of model items. For each source item the
 * derived class builds a figure group (TE). That group is stored in EntityMap and its box is
 * folded into a bounding-box union that feeds the view model's zoom helper. Collection changes
 * arrive only while a document is attached, because the Document setter hooks and unhooks the
 * list's CollectionChanged handler. Item property changes go to the abstract OnEntityChanged, and
 * Update rebuilds chosen items by removing and re-adding their figures. Regen rebuilds everything
 * from the source list and then zooms to the union.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Logs;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;


namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public abstract class EntityRendererBase<T,TE, VM> : RendererBase<VM>, IEntityRenderer
            where T : INotifyPropertyChanged
            where TE : IRendererEntities
            where VM : EntityRendererVM<T>
    {
        /// <summary>
        /// Figure groups keyed by model item. Dictionary.Add throws on a duplicate key, so an
        /// item's figures must be removed before they are added again, which is what Update does.
        /// </summary>
        internal Dictionary<T, TE> EntityMap { get; } = new Dictionary<T, TE>();
        /// <summary>
        /// Items whose PropertyChanged handler is attached; RemoveAll walks this set, not
        /// EntityMap, to unhook them.
        /// </summary>
        private readonly ISet<T> _entities = new HashSet<T>();
        private readonly IObservableList<T> _source;
        /// <summary>
        /// When true, RemoveAll clears every figure at once through RemoveAllEntities; when false
        /// it removes only the figures of this renderer's own items, one item at a time.
        /// </summary>
        public bool OwnsOrderIndex { get; set; } = true;
        #region BoundingBox

        /// <summary>
        /// Per-item bounding boxes; its Bounds union is passed to ZoomHelper after each batch of
        /// adds or removes.
        /// </summary>
        private readonly BoundingBoxUnion _bounds = new BoundingBoxUnion();
        #endregion

        protected EntityRendererBase(VM viewModel) : base(viewModel)
        {
            _source = viewModel.Entities;
        }

        protected void OnRegenRequested(object sender, EventArgs e)
        {
            // Marshals to the UI thread if needed, rebuilds and zooms, then calls ZoomPrevious on
            // the document after that zoom.
            BeginInvokeIfRequired(() =>
            {
                Regen();
                Document?.ZoomPrevious();
            });
        }


        public override void Detach()
        {
            RemoveAll();
            base.Detach();
        }

        protected TE GetEntities(T key)
        {
            return EntityMap[key];
        }

        protected gPoint CreateGPoint(PointD point)
        {
            return CreateGPoint((Point3D)point);
        }

        protected gPoint CreateGPoint(Point3D point)
        {
            // Model coordinates are first converted to drawing units with the view model's scale,
            // then turned into a VectorDraw point.
            Point3D point2 = ViewModel.Scale.Model2Drawing(point);
            return GeometryConvert.ToGPoint(point2);
        }

        public override vdDocument Document
        {
            get { return base.Document; }
            set
            {
                // Unhooks from the list before the document is swapped and hooks again after it,
                // so the handler is attached once while a document is set and not at all while it
                // is null.
                if (Document != null)
                    _source.CollectionChanged -= OnCollectionChanged;
                base.Document = value;
                if (Document != null)
                    _source.CollectionChanged += OnCollectionChanged;
            }
        }

        protected override double GetTextHeight(vdFigure vdFigure, TextProperties layer)
        {
            return ViewModel.Scale.TextHeightMMToDrawing(layer.Height);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InvokeIfRequired(() =>
            {
                if (Document == null) return;
                // Reset carries no item lists, so the figures are rebuilt from the whole source
                // list.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    RemoveAll();
                    AddItems(_source);
                    return;
                }
                // When a removal leaves the source empty, a full clear replaces item-by-item
                // removal. A Replace carries both OldItems and NewItems and so runs through both
                // branches.
                if (e.OldItems != null)
                    if (!_source.Any())
                        RemoveAll();
                    else
                        DoRemoveItems(e.OldItems.Cast<T>());
                if (e.NewItems != null)
                    AddItems(e.NewItems.Cast<T>());
            });
            Document?.RequestRedraw();
        }

        protected bool IsEntityPresent(T item)
        {
            return EntityMap.ContainsKey(item);
        }

        private void AddItems(IEnumerable<T> items)
        {
            // Each item is tracked and subscribed first, then the derived class builds figures for
            // the whole batch. Callers check Document for null before calling, since the final
            // redraw dereferences it.
            foreach (var item in items)
                AddItem(item);
            AddEntities(items);
            Document.RequestRedraw();
        }

        protected virtual void AddItem(T item)
        {
            _entities.Add(item);
            AddPropertyChangedListener(item);
        }

        protected virtual void AddPropertyChangedListener(T item)
            => item.PropertyChanged += OnMyEntityChanged;

        protected void AddEntities(IEnumerable<KeyValuePair<T, TE>> figures)
        {
            try
            {
                // Figures go into the drawing as one batch before the map and bounds are updated.
                // Any failure is logged and rethrown.
                if (figures == null || !figures.Any()) return;
                AddEntities(figures.SelectMany(p => p.Value.Figures).ToArray<vdFigure>());
                foreach (var kvp in figures)
                {
                    EntityMap.Add(kvp.Key, kvp.Value);
                    _bounds.Set(kvp.Key, kvp.Value.GetBoundingBox());
                }
                ViewModel.ZoomHelper.Set(this, _bounds.Bounds);
                Document?.RequestRedraw();
            }
            catch (Exception e)
            {
                Log(e);
                throw;
            }
        }

        protected void RemoveAll()
        {
            try
            {
                if (OwnsOrderIndex)
                {
                    // Iterates a copy because RemoveItem deletes from _entities during the loop.
                    foreach (var item in _entities.ToArray())
                        RemoveItem(item);
                    RemoveAllEntities();
                    EntityMap.Clear();
                    _bounds.Clear();
                    // Bounds is empty at this point, so the zoom helper is reset for this
                    // renderer.
                    ViewModel.ZoomHelper.Set(this, _bounds.Bounds);
                }
                else {
                    DoRemoveItems(_entities.ToArray());
                }
            }
            catch (Exception e)
            {
                Log(e);
                throw;
            }
        }

        private void DoRemoveItems(IEnumerable<T> items)
        {
            foreach (var item in items)
                RemoveItem(item);
            RemoveEntities(items);
        }

        protected virtual void RemoveItem(T item)
        {
            _entities.Remove(item);
            item.PropertyChanged -= OnMyEntityChanged;
        }

        protected void RemoveEntities(IEnumerable<T> items)
        {
            try
            {
                foreach (var item in items)
                {
                    // Items without figures are skipped, so removing an unknown or already removed
                    // item does nothing.
                    if (EntityMap.ContainsKey(item))
                    {
                        RemoveSingleEntity(item);
                    }
                }
                ViewModel.ZoomHelper.Set(this, _bounds.Bounds);
                Document?.RequestRedraw();
            }
            catch (Exception e)
            {
                Log(e);
                throw;
            }
        }

        private void RemoveSingleEntity(T item)
        {
            // The item's figures leave the drawing first; the bounds entry is dropped only if the
            // map entry existed.
            RemoveEntities(EntityMap[item].Figures.ToArray<vdFigure>());
            if (EntityMap.Remove(item))
            {
                _bounds.Remove(item);
            }
        }

        protected bool Log(Exception e)
        {
            ViewModel.Logger.Error("Entity Rendering", e);
            return true;
        }

        protected void Update(T item)
        {
            Update(item.Yield());
        }

        protected void Update(IEnumerable<T> item)
        {
            // Only items that currently have figures are rebuilt: of three items where one was
            // never drawn, two are removed and re-added. ToList fixes the filtered set.
            // RemoveEntities empties those map entries, so a lazy Where would yield nothing when
            // AddEntities reads it.
            var items = item.Where(it => EntityMap.ContainsKey(it)).ToList();
            RemoveEntities(items);
            AddEntities(items);
        }

        private void OnMyEntityChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property changes are ignored while no document is attached.
            if (Document != null)
                OnEntityChanged(sender, e);
        }

        protected override void Regen()
        {
            // Rebuilds from the source list, then zooms to the union of all item bounds.
            RegenWithoutZoom();
            Document?.Zoom(ViewModel.ZoomHelper);
        }

        protected void InvokeRegen()
        {
            // Same sequence as OnRegenRequested, for derived classes to trigger directly.
            BeginInvokeIfRequired(() =>
            {
                Regen();
                Document?.ZoomPrevious();
            });
        }

        protected void RegenWithoutZoom()
        {
            RemoveAll();
            // RemoveAll runs even without a document so that listeners are dropped; figures are
            // rebuilt only when a document is attached.
            if (Document == null) return;
            AddItems(_source);
        }

        protected System.Collections.Generic.IEnumerable<TE> AllEntities {
            get { return EntityMap.Values; }
        }

        protected abstract void AddEntities(IEnumerable<T> item);

        protected abstract void OnEntityChanged(object sender, PropertyChangedEventArgs e);
    }
}
