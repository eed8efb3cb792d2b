/*
 * Enumerates the grid data point positions Intersection and Center.
 */
namespace DALSARIO.EW3D.EWReport
{
    public enum GridDataPoint
    {
        Intersection,
        Center
    }
}
