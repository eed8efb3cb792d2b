/*
 * Supplies a default cross slope; RoadStringConverter assigns the road width parameters to this
 * role.
 */
namespace DALSARIO.Road.Data.Entities.Horizontal
{
    public interface ICrossfallProvider
    {
        double DefaultCrossSlope { get; }
    }

}
