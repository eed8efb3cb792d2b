/*
 * Returns the height of a given lane at ch.
 */
using DALSARIO.Road.Data.Entities.RoadWidth;

namespace DALSARIO.Road.Engine.Geometry
{
    public interface IHeightGetter
    {
        double GetHeight(double ch, RoadOffsetItem lane);
    }
}
