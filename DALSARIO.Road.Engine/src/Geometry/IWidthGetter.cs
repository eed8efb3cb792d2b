/*
 * Returns a lane's width on a given road side at ch.
 */
using DALSARIO.Road.Data.Entities.RoadWidth;

namespace DALSARIO.Road.Engine.Geometry
{
    public interface IWidthGetter
    {
        Width GetWidth(RoadOffsetsSide side, RoadOffsetItem lane, double ch);
    }
}
