/*
 * Base for per-format import options. It bundles the tracing data, the origin selection, the
 * drawing scale and a layer selection. LayersVM stays null until SetLayersVM is called.
 */
using System.Windows;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    public abstract class TracingOptionVM : ObservableObject, ITracingOptionVM
    {
        public TracingData Data { get; }

        public OriginSelectionVM OriginSelectionVM { get; }
        public PlaneDrawingScaleVM DrawingScale { get; }
        public LayerSelectionVM LayersVM { get; private set; }


        public TracingOptionVM(TracingData tracingData, OriginSelectionVM originVM, PlaneDrawingScaleVM drawingScaleVM)
        {
            Data = tracingData;
            OriginSelectionVM = originVM;
            RaisePropertyChanged(nameof(OriginSelectionVM));
            DrawingScale = drawingScaleVM;
        }

        /// <summary>
        /// Each call replaces LayersVM with a new selection built from CreateClone of the data's
        /// layers. When disableAll is true, every layer is unchecked before the change is
        /// announced.
        /// </summary>
        public void SetLayersVM(bool disableAll = false)
        {
            LayersVM = new LayerSelectionVM(Data.Layers.CreateClone());
            
            if (disableAll)
            {
                LayersVM.CheckAll = false;
            }
            RaisePropertyChanged(nameof(LayersVM));
        }
    }
}
