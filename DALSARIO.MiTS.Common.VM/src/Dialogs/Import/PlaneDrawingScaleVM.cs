/*
 * Observable unit choices for a drawing: the plane variant holds the XY unit, and the 3D variant
 * adds a separate Z unit.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    public class PlaneDrawingScaleVM : ObservableObject
    {
        public Unit XYScaleUnit
        {
            get => Get<Unit>();
            set => Set(value);
        }
    }

    public class ThreeDDrawingScaleVM : PlaneDrawingScaleVM
    {
        public Unit ZScaleUnit
        {
            get => Get<Unit>();
            set => Set(value);
        }
    }
}
