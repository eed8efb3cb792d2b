using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Networks.Data;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static class NetworkGroupExtension
    {
        /// <summary>
        /// A pipe belongs to a network group when its running network has the group's running
        /// network name (exact, case-sensitive); a pipe without a running network belongs to none.
        /// </summary>
        public static bool IsSameNetworkGroup(this IEdge edge, INetworkGroupInfo networkGroupInfo)
        {
            return string.Equals(edge.RunningNetwork?.Name, networkGroupInfo.DALSARIORunningNetwork);
        }
    }
}
