/*
 * Base view model for background renderers. It passes the wrapped background data's file, load
 * state, visibility, origin and on-top flag straight through as properties. ShowOnTop decides draw
 * order: OrderIndex is 1 when on top and -1 otherwise. It is set in the constructor and recomputed
 * whenever a ShowOnTop change notification reaches OnMyPropertyChanged.
 */
using System.ComponentModel;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
    public abstract class BackgroundRenderVM<T>
        : RendererVMBase, IBackgroundRenderVM
        where T : class, Data.IBackgroundData
    {
        public T Data
        {
            get;
        }

        protected BackgroundRenderVM(T data, RenderCollection collection)
            : base(collection)
        {
            Data = data;
            // Order is fixed from the data before any notification is raised, so a renderer starts
            // in the right place.
            SetOrderIndex();
            RaisePropertyChanged(nameof(Data));
        }

        [Delegator(nameof(Data), nameof(Data.File))]
        public string File
        {
            get => Data.File;
        }

        [Delegator(nameof(Data),nameof(Data.IsLoaded))]
        public bool IsTracingLoaded
        {
            get => Data.IsLoaded;
        }

        [Delegator(nameof(Data), nameof(Data.ShowTracing))]
        public bool ShowTracing
        {
            get => Data.ShowTracing;
            set => Data.ShowTracing = value;
        }

        /// <summary>
        /// Renderers kept below the content ask to be inserted at the front, in line with their
        /// OrderIndex of -1.
        /// </summary>
        public override bool ShouldInsertAtFront()
        {
            return !ShowOnTop;
        }

        [Delegator(nameof(Data), nameof(Data.ShowOnTop))]
        public bool ShowOnTop
        {
            get => Data.ShowOnTop;
            set => Data.ShowOnTop = value;
        }   
        
        [Delegator(nameof(Data),nameof(Data.Origin))]
        public PointD Origin
        {
            get => Data.Origin;
        }

        private void SetOrderIndex()
        {
            OrderIndex = ShowOnTop
                ? 1
                : -1;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // The base handler runs first, then the draw order is refreshed.
            base.OnMyPropertyChanged(sender, args);

            // Only a notification named ShowOnTop updates the order; other property names leave
            // OrderIndex as it was.
            if (args.PropertyName == nameof(ShowOnTop))
            {
                SetOrderIndex();
            }
        }
    }
}
