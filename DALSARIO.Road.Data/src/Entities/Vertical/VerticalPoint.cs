/*
 * A vertical alignment point, with X holding the chainage and Y the elevation.
 */
namespace DALSARIO.Road.Data.Entities.Vertical
{
    public class VerticalPoint : Point
    {
        public VerticalPoint()
            : base()
        {
        }

        public VerticalPoint(double chainage, double elevation)
        {
            X = chainage;
            Y = elevation;
        }
    }
}
