/*
 * Movable entry slot whose item must be a DrainReserve.
 */
namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class DrainReserveEntry : MovableEntry<DrainReserve>
    { }
}
