using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    /// <summary>
    ///     view model that can add corners on the shape
    /// </summary>
    public interface AddCornerVM
    {
        /// <summary>
        ///     target shape
        /// </summary>
        PolygonD Shape { get; }

        /// <summary>
        ///     add corner to the shape
        /// </summary>
        /// <param name="index">index that the point should be added</param>
        /// <param name="point">point that is added to the shape</param>
        void AddCorner(int index, PointD point);
    }
}
