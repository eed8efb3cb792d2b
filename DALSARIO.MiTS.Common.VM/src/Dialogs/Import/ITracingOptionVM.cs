/*
 * Groups the drawing scale, layer selection and origin selection view models for tracing import
 * options, with a call that sets up layers, optionally all disabled.
 */
namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    public interface ITracingOptionVM
    {
        PlaneDrawingScaleVM DrawingScale { get; }

        LayerSelectionVM LayersVM { get; }

        OriginSelectionVM OriginSelectionVM { get; }

        void SetLayersVM(bool disableAll = false);
    }
}
