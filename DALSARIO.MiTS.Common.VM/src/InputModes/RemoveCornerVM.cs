using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    /// <summary>
    /// ViewModel that provides a function of removing a corner from a polygon
    /// </summary>
    public interface RemoveCornerVM
    {
        /// <summary>
        /// polygon associated with this ViewModel
        /// </summary>
        PolygonD Shape { get; }

        /// <summary>
        /// remove a corner at index
        /// </summary>
        /// <param name="index">index of the corner that should be removed</param>
        void RemoveCorner(int index);

        /// <summary>
        /// index for the current corner selected in the target shape
        /// </summary>
        int SelectedCornerIndex { get; set; }
    }
}
