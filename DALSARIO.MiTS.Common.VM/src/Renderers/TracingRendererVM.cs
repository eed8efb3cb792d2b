/*
 * Background renderer view model for tracing data. It maps the data's layers to LayerVM items for
 * the layer list and relays the data's display settings (monochrome, color, native font, scale
 * unit) and its zoom region. It draws no layers of its own, since Layers is empty. A CheckAll
 * change on the data's layer collection is raised again as this object's CheckAll, and two
 * instances are equal when they wrap the same data object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.Measurements;
using LayerCollection =  DALSARIO.MiTS.Common.Data.Layers.LayerCollection;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
    public class TracingRendererVM : BackgroundRenderVM<ITracingData>
    {
        #region Fields

        /// <summary>
        /// Used only to create progress monitors in GetProgressMonitor.
        /// </summary>
        private readonly BackgroundTasksManager _manager;

        private IObservableCollectionMapping<LayerVM> _layersMapping;

        #endregion
        
        public ZoomHelper ZoomHelper { get; }
        public bool IsUnitFUL { get; }

        public MessageBoxService MsgBoxService { get; }

        public bool ShowMissingExternalFilesMessage { get; set; } = false;

        public TracingRendererVM(ITracingData data, MessageBoxService msgBoxService, RenderCollection renderers,
            ZoomHelper helper, BackgroundTasksManager manager, bool isUnitFul = true)
            : base(data, renderers)
        {
            IsUnitFUL = isUnitFul;
            _manager = manager;
            ZoomHelper = helper;
            MsgBoxService = msgBoxService;
            // The cast requires Data.Layers to be an ObservableCollection<Layer> at runtime, or
            // construction throws an InvalidCastException. The mapping creates a LayerVM for each
            // layer and maps back to the layer through LayerVM.Layer.
            _layersMapping = ObservableCollectionMapping.Create(
                ObservableCollectionWrapper.Wrap<Layer>((ObservableCollection<Layer>)Data.Layers),
                l => new LayerVM(l), v => (Layer)v.Layer);
            // TracingLayers returns an empty collection until the mapping exists, so this tells
            // bindings to read it again.
            RaisePropertyChanged("TracingLayers");
            // This is a weak subscription through PropertyChangedEventManager, filtered to
            // CheckAll, so the data's layer collection does not keep this view model alive.
            PropertyChangedEventManager.AddHandler(Data.Layers, OnCheckAllChanged, "CheckAll");
        }

        public override bool Equals(object obj)
        {
            var rend = obj as TracingRendererVM;
            // Equality compares Data by reference, and GetHashCode uses Data's hash to match.
            return rend != null && rend.Data == Data;
        }

        public override int GetHashCode()
        {
            return Data.GetHashCode();
        }

        public LayerCollection CurrentLayers
        {
            get { return Get<LayerCollection>("CurrentLayers"); }
            set { Set(value, "CurrentLayers"); }
        }

        private void OnCheckAllChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes the event to this object's own property-change handling before raising
            // CheckAll again.
            OnMyPropertyChanged(sender, e);
            if (e.PropertyName == "CheckAll")
            {
                RaisePropertyChanged("CheckAll");
            }
        }

        #region LayerManagement VM

        public object LoadingMonitor
        {
            // Always returns null; FinishLoading raises a change so that bindings read it again.
            get { return null; }
        }

        public void FinishLoading()
        {
            RaisePropertyChanged("LoadingMonitor");
        }
        #endregion

        #region Data Passing Elements

        /// <summary>
        /// Is still Updating the Layers
        /// </summary>
        public bool IsUpdating
        {
            get { return Data.Layers.IsUpdating; }
        }

        [Delegator("Data", "Monochrome")]
        public bool Monochrome
        {
            get { return Data.Monochrome; }
            set { Data.Monochrome = value; }
        }
        
        [Delegator("Data", "UseNativeFont")]
        public bool UseNativeFont
        {
            get { return Data.UseNativeFont; }
            set { Data.UseNativeFont = value; }
        }

        [Delegator("Data", "MonochromeColor")]
        public System.Windows.Media.Color MonochromeColor
        {
            get { return Data.MonochromeColor; }
            set { Data.MonochromeColor = value; }   
        }

        [Delegator("Data", "ScaleUnit")]
        public Unit ScaleUnit
        {
            get { return Data.ScaleUnit; }
        }

        [Delegator("CurrentLayers", "CheckAll")]
        public bool? CheckAll
        {
            // Reads CurrentLayers rather than Data.Layers, so CurrentLayers must be set before
            // this property is read.
            get { return CurrentLayers.CheckAll; }
        }

        public ObservableCollection<LayerVM> TracingLayers
        {
            get { return _layersMapping == null ? new ObservableCollection<LayerVM>() : _layersMapping.Collection; }
        }


        #endregion

        #region Tracing

        public override IEnumerable<ILayer> Layers
        {
            get { 
                // Yields no layers, so this renderer contributes no entity layers.
                yield break;
            }
        }

        public RectangleD TracingRegion
        {
            get
            {
                return Data.ZoomRegion;
            }
            set
            {
                Data.ZoomRegion = value;
            }
        }

        public RectangleD ZoomRegion
        {
            // Rebuilds the region from its bottom-left and top-right corners; with Left 0, Right
            // 10, Bottom 0 and Top 5, it spans (0,0) to (10,5).
            get { return new RectangleD(new PointD(TracingRegion.Left, TracingRegion.Bottom), new PointD(TracingRegion.Right, TracingRegion.Top)); }
        }
        #endregion

        #region Public Methods

        public void Unload()
        {
            Data.Unload();
        }
        #endregion

        public LoadTracingProgress GetProgressMonitor()
        {
            // Each call creates a new monitor on the shared manager.
            return new LoadTracingProgress(_manager);
        }
    }
}
