/*
 * A line segment of the vertical alignment that adds nothing to its base.
 */
namespace DALSARIO.Road.Data.Entities.Vertical
{
    public class VerticalLine : Line<VerticalPoint, VerticalLine, VerticalCurve>
    {
        public VerticalLine()
        {
        }
    }
}
