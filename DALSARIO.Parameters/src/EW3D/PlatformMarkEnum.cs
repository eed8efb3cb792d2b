/*
 * Two ways to set a platform mark: UserDefined (0) or FollowIndex (1).
 */
namespace DALSARIO.Parameters.EW3D
{
    public enum PlatformMarkEnum { UserDefined, FollowIndex }
}
