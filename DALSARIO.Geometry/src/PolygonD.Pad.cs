namespace DALSARIO.Geometry
{
    public partial class PolygonD
    {
        /// <summary>
        /// Expand or compress a polygon: every edge moves outward by thickness (inward when it is
        /// negative), and the result is counter-clockwise. Concave corners are not handled.
        /// </summary>
        public PolygonD Pad(double thickness)
        {
            // Resize offsets each edge to its right, which is outward on a counter-clockwise loop.
            return ReturnCounterClockWise().Resize(thickness, false);
        }
    }
}
