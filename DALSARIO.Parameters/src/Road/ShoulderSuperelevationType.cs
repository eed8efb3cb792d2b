/*
 * Shoulder superelevation is either fixed (0) or follows the carriageway (1).
 */
namespace DALSARIO.Parameters.Road
{
    public enum ShoulderSuperelevationType { Fixed = 0, FollowCarriageway } ;
}
